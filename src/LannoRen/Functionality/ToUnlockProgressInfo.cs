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
		/// Unlike the sibling panels there is no null check; player and level must both be set
		/// before this runs.
		/// </summary>
		private void OnLevelSet()
		{
			// 50 reputation against 200 to unlock gives a slider of 0.25 and the text "50/200".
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
