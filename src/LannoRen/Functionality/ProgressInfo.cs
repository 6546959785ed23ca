/*
 * Shows the player's best reputation and rewarded cash for the assigned level, refreshed when
 * level is set or a player arrives; both must be present.
 */
using LannoRen.Layout;
using UnityEngine;
using UnityEngine.UI;

namespace LannoRen.Functionality
{
	public class ProgressInfo : PlayerPanel
	{
		[Header("Reputation Stats")]
		[SerializeField]
		private Text m_ReputationText;
		[SerializeField]
		private SimpleSlider m_ReputationSlider;

		[Header("Cash Stats")]
		[SerializeField]
		private Text m_Cash;
		[SerializeField]
		private SimpleSlider m_CashSlider;

		[Header("Bonus Cash")]
		[SerializeField]
		private Text m_BonushCash;

		private Gameplay.Level m_level;

		public ProgressInfo()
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

		private void OnLevelSet()
		{
			if (player != null && m_level != null)
			{
				var stats = m_level.GetStats(player);
				// Reputation is shown against a fixed 300: a best of 150 reads "150/300" with the
				// slider at 0.5.
				m_ReputationText.text = "" + stats.bestEntry.reputation + "/" + 300;
				m_ReputationSlider.value = stats.bestEntry.reputation / 300f;
				m_Cash.text = "" + stats.TotalCashRewarded() + "/" + m_level.TotalCachToGain();
				// The float cast avoids integer division: 40 of 160 gives 0.25 instead of 0.
				m_CashSlider.value = stats.TotalCashRewarded() / (float)m_level.TotalCachToGain();
				m_BonushCash.text = stats.TotalCashRewarded().ToString();
			}
		}

		protected override void OnPlayerSet()
		{
			base.OnPlayerSet();
			OnLevelSet();
		}
	}
}
