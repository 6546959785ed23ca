/*
 * Builds and navigates one LevelIconPanel per level, either for a given season or for freestyle
 * mode. Init and InitForFrystyle destroy existing icons and instantiate new ones from
 * levelIconPrefab. selectionID marks the chosen icon, and Switch shows only that icon and records
 * it. With keyboard input, each switch also taps the selected icon.
 */
using LannoRen.AiTweens;
using System;
using System.Collections.Generic;
using UnityEngine;


namespace LannoRen.Functionality
{
	public class SeasonPanel : PlayerPanel
	{
		private Gameplay.Season m_season;
		private bool m_isFreeStyle;
		[NonSerialized]
		public int selectionID;

		public LevelIconPanel levelIconPrefab;

		private LevelIconPanel lastPanelSelected;

		[NonSerialized]
		private List<LevelIconPanel> levelIconPanels = new List<LevelIconPanel>(3);

		public Gameplay.Season season
		{
			get
			{
				return m_season;
			}
			private set
			{
				m_season = value;
			}
		}

		public bool isFreeStyle
		{
			get
			{
				return m_isFreeStyle;
			}
			private set
			{
				m_isFreeStyle = value;
			}
		}

		public int count
		{
			get
			{
				return levelIconPanels.Count;
			}
		}

		private void Switch()
		{
			// If selectionID is outside the list, every icon is deactivated and lastPanelSelected
			// keeps its previous value.
			int i = 0;
			foreach (LevelIconPanel panel in levelIconPanels)
			{
				bool flag = i == selectionID;
				panel.SetActive(flag, false);
				if (flag)
				{
					lastPanelSelected = panel;
				}
				i++;
			}
			OnSwitch();
		}

		private void OnSwitch()
		{
			if (inputType == PlayerInputType.Keyboard && lastPanelSelected != null)
			{
				lastPanelSelected.OnLevelIconTap();
			}
		}

		/// <summary>
		/// A panel not in the list leaves selectionID unchanged and deactivates every icon.
		/// </summary>
		public void Switch(LevelIconPanel panel)
		{
			int i = 0;
			foreach (LevelIconPanel p in levelIconPanels)
			{
				if (p == panel)
				{
					selectionID = i;
					p.SetActive(true, false);
					lastPanelSelected = p;
				}
				else
				{
					p.SetActive(false, false);
				}
				i++;
			}
			OnSwitch();
		}

		protected override void OnActivate(bool instant = true)
		{
			base.OnActivate(instant);
			Switch();
		}

		protected override void OnDeactivate(bool instant = true)
		{
			base.OnDeactivate(instant);
			foreach (LevelIconPanel panel in levelIconPanels)
			{
				panel.Deactivate(instant);
			}
		}

		public void Travel(bool forward)
		{
			// Moves one step either way, then passes the index through FitInTab against the icon
			// list.
			selectionID = (selectionID + (forward ? 1 : -1)).FitInTab(levelIconPanels);
			this.Switch();
		}

		public void InitForFrystyle()
		{
			season = null;
			Clear();
			InitLevels(Gameplay.LevelsManager.instance.frystyleModeManager.pureLevels);
			isFreeStyle = true;
		}

		public void Init(Gameplay.Season _season)
		{
			season = _season;
			Clear();
			InitLevels(season.pureLevels);
			isFreeStyle = false;
		}

		private void Clear()
		{
			this.levelIconPanels.Clear();
			// Includes inactive children. Object.Destroy removes them only after the current
			// frame's update, so they briefly coexist with new icons, but the list holds only the
			// new ones.
			LevelIconPanel[] panels = this.GetComponentsInChildren<LevelIconPanel>(true);
			for(int i = 0; i < panels.Length; i++)
			{
				UnityEngine.Object.Destroy(panels[i].gameObject);
			}
		}

		private void InitLevels(List<Gameplay.Level> levels)
		{
			foreach (Gameplay.Level level in levels)
			{
				InstantiateLevel(level);
			}
		}

		private void InstantiateLevel(Gameplay.Level level)
		{
			LevelIconPanel levelIconPanel = UnityEngine.Object.Instantiate<GameObject>(levelIconPrefab.gameObject).GetComponent<LevelIconPanel>();
			UIOrgin origin = levelIconPanel.GetComponent<UIOrgin>();
			origin.disableTranslate = true;
			// Passing false keeps the prefab's local position, rotation and scale relative to the
			// panel instead of preserving world placement.
			levelIconPanel.transform.SetParent(base.transform, false);
			levelIconPanel.level = level;
			levelIconPanels.Add(levelIconPanel);
		}
	}
}
