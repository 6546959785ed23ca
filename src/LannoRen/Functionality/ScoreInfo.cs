/*
 * Shows a level's three starsInfo.stars values, the player's best score and best star count as a
 * bar, refreshed on level assignment or player set. Each UI field is null-checked, so a layout may
 * leave any of them out.
 */
using LannoRen.Layout;
using UnityEngine;
using UnityEngine.UI;


namespace LannoRen.Functionality
{
	public class ScoreInfo : PlayerPanel
	{
		[Header("Stars 123")]
		[SerializeField]
		private Text m_Star_1;
		[SerializeField]
		private Text m_Star_2;
		[SerializeField]
		private Text m_Star_3;

		[SerializeField]
		[Header("Star bar")]
		private StarBar starBar;

		[SerializeField]
		[Header("Score")]
		private Text m_Score;

		private Gameplay.Level m_level;

		public ScoreInfo()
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
				if (m_Star_1 != null)
				{
					// Indexes 0 to 2 need starsInfo.stars to hold at least three entries.
					m_Star_1.text = m_level.starsInfo.stars [0].ToString();
				}
				if (m_Star_2 != null)
				{
					m_Star_2.text = m_level.starsInfo.stars [1].ToString();
				}
				if (m_Star_3 != null)
				{
					m_Star_3.text = m_level.starsInfo.stars [2].ToString();
				}
				if (m_Score != null)
				{
					m_Score.text = stats.bestEntry.score.ToString();
				}
				if (starBar != null)
				{
					// A best of 2 stars gives a ratio of 2/3, about 0.67.
					starBar.ratio = stats.bestEntry.star / 3f;
				}
			}
		}

		protected override void OnPlayerSet()
		{
			base.OnPlayerSet();
			OnLevelSet();
		}
	}
}
