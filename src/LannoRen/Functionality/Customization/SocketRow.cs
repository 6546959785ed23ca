/*
 * One clickable entry in a SocketList. Setting its display name updates the text and layout, and
 * clicks forward the row's id to the host's externSelectByID.
 */
namespace LannoRen.Functionality.Customization
{
    using LannoRen.AiTweens;
    using LannoRen.Layout;
    using AILocalization;
    using System;
    using UnityEngine;
    using UnityEngine.UI;

    public class SocketRow : MonoBehaviour
    {
        public Tween tween_onHilighted;
        [NonSerialized]
        public SocketList host;
        [NonSerialized]
        public int id;
        private LocalizedText m_text;
        private string m_displayName;

        /// <summary>
        /// Needs host to be set, which SocketList.PreAwake does. The call is skipped while the
        /// callback is null.
        /// </summary>
        private void CallClick()
        {
            if (host.externSelectByID != null)
            {
                host.externSelectByID(id);
            }
        }

        public string displayName
        {
            get
            {
                return this.m_displayName;
            }
            set
            {
                // The text child is looked up once, inactive ones included.
                if (this.m_text == null)
                {
                    this.m_text = base.transform.GetComponentInChildren<LocalizedText>(true);
                }
                this.m_displayName = value;
                this.m_text.text = this.m_displayName.ToUpper();
                this.m_text.ReCapitalization();
                LayoutRebuilder.ForceRebuildLayoutImmediate(base.transform as RectTransform);
                ExtButton button = base.GetComponent<ExtButton>();
                if (button != null)
                {
                    // Removing CallClick before adding it leaves one listener however often the
                    // name is set.
                    button.onClick.RemoveListener(new UnityEngine.Events.UnityAction(this.CallClick));
                    button.onClick.AddListener(new UnityEngine.Events.UnityAction(this.CallClick));
                }
            }
        }
    }
}
