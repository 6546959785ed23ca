/*
 * Shows the player's cash, reputation, display name and avatar. While the panel is active,
 * SetCashText and SetReputationText are subscribed to the player's cash and reputation onModify
 * events, so the texts track changes. Deactivation, or disposal of the player, removes them.
 */
using UnityEngine;

namespace LannoRen.Functionality
{
	public class ResourcesPanel : PlayerPanel
	{
		[Header("Resources")]
		[SerializeField]
		private UnityEngine.UI.Text m_CashText;
		[SerializeField]
		private UnityEngine.UI.Text m_RepuationText;

		[Header("Player")]
		[SerializeField]
		private UnityEngine.UI.Text m_PlayerName;
		[SerializeField]
		private UnityEngine.UI.Image m_Avatar;

		[SerializeField]
		private GameObject m_playerRect;

		public ResourcesPanel()
		{
		}

		/// <summary>
		/// Replaces the base hook, so the base input-change call does not run here. It subscribes
		/// only when already activated; otherwise OnActivate does it.
		/// </summary>
		protected override void OnPlayerSet()
		{
			SetCashText();
			SetReputationText();
			SetPlayerAvatar();
			if (IsActivated)
			{
				player.cash.onModify -= SetCashText;
				player.cash.onModify += SetCashText;
				player.reputation.onModify -= SetReputationText;
				player.reputation.onModify += SetReputationText;
			}
		}

		protected override void OnPlayerDispose(Gameplay.Player oldPlayer)
		{
			oldPlayer.cash.onModify -= SetCashText;
			oldPlayer.reputation.onModify -= SetReputationText;
		}

		private void SetPlayerAvatar()
		{
            m_PlayerName.text = player.profile.GameDisplayName;
            m_Avatar.sprite = player.profile.PlayerPicture.CreateSpriteFromTexture();
		}

		private void SetCashText()
		{
			m_CashText.text = player.cash.value.ToString();
		}

		private void SetReputationText()
		{
			m_RepuationText.text = player.reputation.value.ToString();
		}

		protected override void OnActivate(bool instant = true)
		{
			base.OnActivate(instant);
			SetCashText();
			SetReputationText();
			// Unsubscribing first keeps one subscription when both OnPlayerSet and OnActivate run;
			// player must already be set here.
			player.cash.onModify -= SetCashText;
			player.cash.onModify += SetCashText;
			player.reputation.onModify -= SetReputationText;
			player.reputation.onModify += SetReputationText;
		}


		protected override void OnDeactivate(bool instant = true)
		{
			base.OnDeactivate(instant);
			player.cash.onModify -= SetCashText;
			player.reputation.onModify -= SetReputationText;
		}
	}
}
