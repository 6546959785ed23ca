/*
 * Lists the entries of the current customization traveler as rows and highlights the current one.
 * PreAwake collects every child SocketRow, inactive ones included, and numbers them in hierarchy
 * order. OnControllerSet names and shows one row per traveler entry, hides the rest and records
 * which row is current, and OnUpdate keeps that row's highlight on. Row clicks come back through
 * externSelectByID, and row text needs a language from Translate first.
 */
namespace LannoRen.Functionality.Customization
{
    using AILocalization;
    using global::Customization;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;

    public class SocketList : PlayerPanel, IPreAwake, ITranslate
    {
        public Localization localization;
        [NonSerialized]
        private List<SocketRow> socketRows = new List<SocketRow>();
        /// <summary>
        /// Set by the owning panel. Rows call it with their id when clicked and skip the call while
        /// it is null.
        /// </summary>
        public Action<int> externSelectByID;
        /// <summary>
        /// -1 means no row is highlighted, and OnUpdate then does nothing.
        /// </summary>
        private int socketHilightId = -1;
        /// <summary>
        /// Empty until Translate runs; both OnControllerSet overloads do nothing while it is empty.
        /// </summary>
        private string language = string.Empty;

        public void PreAwake()
        {
            base.transform.GetComponentsInChildren<SocketRow>(true, this.socketRows);
            int index = 0;
            foreach (SocketRow row in this.socketRows)
            {
                row.host = this;
                // The id is the position in socketRows, which is also the index into the
                // traveler's list used by OnControllerSet.
                row.id = index;
                index++;
            }
        }

        protected override void OnActivate(bool instant = true)
        {
            base.OnActivate(instant);
        }

        protected override void OnDeactivate(bool instant = true)
        {
            base.OnDeactivate(instant);
        }

        /// <summary>
        /// Row i shows traveler entry i, translated from its lowercased alias. Rows beyond the list
        /// are hidden, and entries beyond the row count get no row. The highlight is on only for
        /// the entry equal to traveler.current. For example, 5 rows and 3 entries with current at
        /// index 1 shows rows 0–2, highlights row 1 and hides rows 3 and 4.
        /// </summary>
        public void OnControllerSet(object obj, CustomizationTraveler<SelectionController_MaterialItem> traveler)
        {
            if (!string.IsNullOrEmpty(this.language))
            {
                TranslationCollection collection = this.localization.FindTranslationCollection(this.language);
                if (collection != null)
                {
                    List<SelectionController_MaterialItem> list = traveler.getList();
                    this.socketHilightId = -1;
                    for (int i = 0; i < this.socketRows.Count; i++)
                    {
                        if (i < this.socketRows.Count)
                        {
                            if (i < list.Count)
                            {
                                this.socketRows[i].displayName = collection.Translate(list[i].alias.ToLower());
                                this.socketRows[i].gameObject.SetActive(true);
                                bool isCurrent = traveler.current == list[i];
                                this.socketRows[i].tween_onHilighted.Toggle(isCurrent, false);
                                if (isCurrent)
                                {
                                    // socketHilightId is reset before the loop and set here
                                    // only for the current row.
                                    this.socketHilightId = i;
                                }
                            }
                            else
                            {
                                this.socketRows[i].gameObject.SetActive(false);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same steps as the material overload, for mono-item travelers.
        /// </summary>
        public void OnControllerSet(object obj, CustomizationTraveler<SelectionController_MonoItem> traveler)
        {
            if (!string.IsNullOrEmpty(this.language))
            {
                TranslationCollection collection = this.localization.FindTranslationCollection(this.language);
                if (collection != null)
                {
                    List<SelectionController_MonoItem> list = traveler.getList();
                    this.socketHilightId = -1;
                    for (int i = 0; i < this.socketRows.Count; i++)
                    {
                        if (i < this.socketRows.Count)
                        {
                            if (i < list.Count)
                            {
                                this.socketRows[i].displayName = collection.Translate(list[i].alias.ToLower());
                                this.socketRows[i].gameObject.SetActive(true);
                                bool isCurrent = traveler.current == list[i];
                                this.socketRows[i].tween_onHilighted.Toggle(isCurrent, false);
                                if (isCurrent)
                                {
                                    this.socketHilightId = i;
                                }
                            }
                            else
                            {
                                this.socketRows[i].gameObject.SetActive(false);
                            }
                        }
                    }
                }
            }
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();
            // While the current row's tween reports a last played direction other than 0, it is
            // toggled on again every frame.
            if ((this.socketHilightId != -1) && (this.socketRows[this.socketHilightId].tween_onHilighted.lastPlayedDirection != 0))
            {
                this.socketRows[this.socketHilightId].tween_onHilighted.Toggle(true, false);
            }
        }

        /// <summary>
        /// Only stores the language. Rows keep their old text until the next OnControllerSet.
        /// </summary>
        public void Translate(LocalizationController controller)
        {
            this.language = controller.language;
        }
    }
}
