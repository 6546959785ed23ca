/*
 * Builds one SeasonPanel per season for the chosen career mode and shows only the selected one.
 * Navigation works on two levels. Travel first moves through entries inside the current season
 * panel, and at either end it switches to the neighbouring season. Switch activates the panel at
 * selectionID and deactivates the rest. The backward and forward indicators show whether a further
 * step is possible. Panels are created lazily, either by PreAwake or by the first read of
 * seasonPanels.
 */
using LannoRen.Layout;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using UnityEngine.Events;
using LannoRen.AiTweens;

namespace LannoRen.Functionality
{
    public class CareerModePanel : PlayerPanel, IPreAwake
    {
        /// <summary>
        /// Chooses which season source PreAwake reads, or whether it builds the single Freestyle
        /// panel.
        /// </summary>
        public Gameplay.CareerMode careerMode;
        public SeasonPanel seasonPanelPrefab;

        [NonSerialized]
        private List<SeasonPanel> _seasonPanels;
        public List<SeasonPanel> seasonPanels
        {
            get
            {
                if (this._seasonPanels == null)
                {
                    // PreAwake assigns _seasonPanels before it reads seasonPanels, so this getter
                    // does not recurse.
                    PreAwake();
                }
                return _seasonPanels;
            }
        }

        /// <summary>
        /// Index into seasonPanels. The selected panel keeps its own separate entry index.
        /// </summary>
        private int selectionID;
        public SeasonPanel curretnSelectedPanel
        {
            get
            {
                // Indexes the list directly, so with no panels built this throws.
                return this.seasonPanels[selectionID];
            }
        }

        [SerializeField]
        private UiTween backward_indicator, forward_indicator;

        #region IPreAwake implementation

        public void PreAwake()
        {
            if (this._seasonPanels == null)
            {
                this._seasonPanels = new List<SeasonPanel>();
            }

            // Panels are appended to the list and never cleared, so each call adds a further full
            // set.
            switch (this.careerMode)
            {
                case Gameplay.CareerMode.CircuitDrift:
                    List<Gameplay.Season> seasons = Gameplay.LevelsManager.instance.zoneSeasonManager.GetPureSeasons(false);

                    foreach (var s in seasons)
                    {
                        SeasonPanel temp = InstantiateSeasonPanel();
                        temp.Init(s);
                        seasonPanels.Add(temp);
                    }
                    break;
                case Gameplay.CareerMode.Tracks:
                    List<Gameplay.Season> trackSeasons = Gameplay.LevelsManager.instance.trackSeasonManager.GetPureSeasons(false);

                    foreach (var s in trackSeasons)
                    {
                        SeasonPanel temp = InstantiateSeasonPanel();
                        temp.Init(s);
                        seasonPanels.Add(temp);
                    }
                    break;
                case Gameplay.CareerMode.Freestyle:
                    var freestylePanel = InstantiateSeasonPanel();
                    // Freestyle has no season list and gets exactly one panel.
                    freestylePanel.InitForFrystyle();
                    seasonPanels.Add(freestylePanel);
                    break;
                default:
                    break;
            }
        }

        #endregion

        SeasonPanel InstantiateSeasonPanel()
        {
            // The panel is parented with worldPositionStays false, and the prefab's rect values
            // are then copied, so each copy sits where the prefab was laid out.
            SeasonPanel temp = Instantiate(seasonPanelPrefab.gameObject).GetComponent<SeasonPanel>();
            temp.transform.SetParent(this.transform, false);
            temp.GetComponent<RectTransform>().localPosition = seasonPanelPrefab.GetComponent<RectTransform>().localPosition;
            temp.GetComponent<RectTransform>().anchoredPosition = seasonPanelPrefab.GetComponent<RectTransform>().anchoredPosition;
            temp.GetComponent<RectTransform>().sizeDelta = seasonPanelPrefab.GetComponent<RectTransform>().sizeDelta;
            temp.GetComponent<RectTransform>().localScale = seasonPanelPrefab.GetComponent<RectTransform>().localScale;
            return temp;
        }

        /// <summary>
        /// Every panel is visited, so only the one at selectionID stays active. Indicators refresh
        /// afterwards.
        /// </summary>
        private void Switch()
        {
            SeasonPanel currentSelection = null;
            int counter = 0;
            foreach (var panel in seasonPanels)
            {
                if (counter == selectionID)
                {
                    currentSelection = panel;
                    panel.Activate(false);
                }
                else
                {
                    panel.Deactivate(false);
                }
                counter++;
            }
            UpdateIndicators();
        }

        void UpdateIndicators(bool instant = false)
        {
            // Backward is hidden only on the first entry of the first season, and forward only on
            // the last entry of the last season. Example: season 0, entry 2 shows backward.
            backward_indicator.Toggle(
                this.selectionID != 0 || this.curretnSelectedPanel.selectionID != 0, instant);

            forward_indicator.Toggle(
                this.selectionID != this.seasonPanels.Count - 1 ||
                !(this.curretnSelectedPanel.selectionID == this.curretnSelectedPanel.count - 1), instant);
        }

        [SmartEventBinding]
        public void TravelForward()
        {
            // Input is ignored while this panel is not activated.
            if (!IsActivated)
            {
                return;
            }
            Travel(true);
        }

        [SmartEventBinding]
        public void TravelBackward()
        {
            if (!IsActivated)
            {
                return;
            }
            Travel(false);
        }

        /// <summary>
        /// Entry movement goes to the current season panel. Season changes happen only at its first
        /// or last entry.
        /// </summary>
        public void Travel(bool forward)
        {
            if (forward)
            {
                if (this.curretnSelectedPanel.selectionID == this.curretnSelectedPanel.count - 1)
                {
                    if (this.selectionID == this.seasonPanels.Count - 1)
                    {
                        // At the very end nothing changes, and this return also skips the
                        // indicator refresh.
                        return;
                    }

                    this.selectionID++;
                    Switch();
                }
                else
                {
                    this.curretnSelectedPanel.Travel(forward);
                }
            }
            else
            {
                if (this.curretnSelectedPanel.selectionID == 0)
                {
                    if (this.selectionID > 0)
                    {
                        this.selectionID--;
                        Switch();
                    }
                }
                else
                {
                    this.curretnSelectedPanel.Travel(forward);
                }
            }
            UpdateIndicators();
        }

        public void GoToBegining()
        {
            // Only the season index is reset here.
            this.selectionID = 0;
            Switch();
        }

        protected override void OnActivate(bool instant = true)
        {
            base.OnActivate(instant);
            // Reapplies which season panel is visible each time this panel is activated.
            Switch();
        }

        protected override void OnDeactivate(bool instant = true)
        {
            base.OnDeactivate(instant);
            foreach (SeasonPanel panel in seasonPanels)
            {
                // Hides every season panel, including the selected one.
                panel.SetActive(false, false);
            }
        }
    }
}
