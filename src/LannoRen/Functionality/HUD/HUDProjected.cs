/*
 * Keeps the projected HUD's checkpoint indicator tied to its player: it hands the player to the
 * indicator and moves the indicator to each new checkpoint from checkpointInfo.onNew.
 */
using Gameplay;
using UnityEngine;
using UnityEngine.UI;

namespace LannoRen.Functionality.HUD
{
	public class HUDProjected : PlayerPanel
	{
		public CheckpointIndicator m_checkpointIndicator;
		private Player m_subscribedPlayer;

		protected override void OnUpdate()
		{
			base.OnUpdate();
		}

		private void SetupCheckPointIndicator(CheckpointInfo info)
		{
			m_checkpointIndicator.SetPosition(info.position);
		}

		/// <summary>
		/// Unsubscribes the previous player first; the -= before += also stops double subscription
		/// when the same player is set again.
		/// </summary>
		protected override void OnPlayerSet()
		{
			base.OnPlayerSet();
			if (m_subscribedPlayer != null)
				m_subscribedPlayer.stats.checkpointInfo.onNew -= SetupCheckPointIndicator;
			m_subscribedPlayer = player;
			player.stats.checkpointInfo.onNew -= SetupCheckPointIndicator;
			player.stats.checkpointInfo.onNew += SetupCheckPointIndicator;
			m_checkpointIndicator.player = player;
		}

		void OnDestroy()
		{
			if (m_subscribedPlayer != null)
				m_subscribedPlayer.stats.checkpointInfo.onNew -= SetupCheckPointIndicator;
		}

		protected override void OnActivate(bool instant = true)
		{
			base.OnActivate(instant);
		}
    }
}
