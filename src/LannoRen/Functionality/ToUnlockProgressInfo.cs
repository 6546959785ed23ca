/*
 * Shows the player's current reputation against the level's reputationToUnlock, as a slider ratio
 * and an "x/y" text, refreshed when level is set or a player arrives.
 */
using LannoRen.Layout;
using UnityEngine;
using UnityEngine.UI;

namespace LannoRen.Functionality
{
	public class ToUnlockProgressInfo : PlayerPanel
	{
		[SerializeField]
		[Header("Reputation Stats")]
		private Text m_ReputationText;
		[SerializeField]
		private SimpleSlider m_Slider;

		private Gameplay.Level m_level;

		public ToUnlockProgressInfo()
		{
		}

		public Gameplay.Level level
		{
			set
			{
				m_level = value;
				OnLevelSet();
			}
		}

		/// <summary>
		/// Like the sibling panels it does nothing until player and level are both set.
		/// </summary>
		private void OnLevelSet()
		{
			if (player == null || m_level == null)
			{
				return;
			}
			// Example: reputation 120 and reputationToUnlock 400 give a slider of 0.3 and the text
			// "120/400".
			m_Slider.value = (float)player.reputation.value / (float)m_level.reputationToUnlock;
			m_ReputationText.text = (player.reputation.value.ToString() + "/" + m_level.reputationToUnlock);
		}

		protected override void OnPlayerSet()
		{
			base.OnPlayerSet();
			OnLevelSet();
		}
	}
}
