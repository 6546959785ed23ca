/*
 * Shows up to four localized help-line labels (submit, reset, switch, cancel), chosen from the
 * aliased panels that the owner of the GUI root currently holds. PreAwake hides all four labels
 * and subscribes to the global panel activation and deactivation events. Those events, a Translate
 * call, or any update before the first full pass rebuild the labels through Join. Join looks up
 * each aliased panel in the help-line collection, and Setup translates each chosen key and shows
 * or hides its label. Nothing is rebuilt until Translate has stored a language.
 */
using LannoRen.Layout;
using AILocalization;
using UnityEngine;

namespace LannoRen.Functionality
{
    public class HelpLinePanel : PlayerPanel, IPreAwake, ITranslate
    {
        public LocalizationLayoutSettingsCollection localizationLayoutSettings;
        public LocalizationRoot localizationRoot;
        public HelpLineCollection helpLineCollection;

        [SerializeField] private LocalizedText m_SubmitMessage;
        [SerializeField] private LocalizedText m_ResetMessage;
        [SerializeField] private LocalizedText m_SwitchMessage;
        [SerializeField] private LocalizedText m_CancelMessage;

        [System.NonSerialized] private Panel currentPanel;
        [System.NonSerialized] private bool awaked;

        private bool firstJoin;
        private string language = string.Empty;

        public void PreAwake()
        {
            m_SubmitMessage.transform.parent.gameObject.SetActive(false);
            m_ResetMessage.transform.parent.gameObject.SetActive(false);
            m_SwitchMessage.transform.parent.gameObject.SetActive(false);
            m_CancelMessage.transform.parent.gameObject.SetActive(false);

            // Removing the handlers before adding them keeps a repeated PreAwake call from
            // registering them twice.
            Layout.Panel.OnPanelActivated -= this.OnPanelActivatedCalled;
            Layout.Panel.OnPanelDeactivated -= this.OnPanelDeactivatedCalled;
            Layout.Panel.OnPanelActivated += this.OnPanelActivatedCalled;
            Layout.Panel.OnPanelDeactivated += this.OnPanelDeactivatedCalled;
            // Records that the handlers were added, so OnDestroy removes them only after PreAwake
            // has run.
            awaked = true;
            overrideBlock = false;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (awaked)
            {
                Layout.Panel.OnPanelActivated -= this.OnPanelActivatedCalled;
                Layout.Panel.OnPanelDeactivated -= this.OnPanelDeactivatedCalled;
            }
        }

        /// <summary>
        /// Only panels with a non-empty alias trigger a rebuild; other panels leave the labels as
        /// they are.
        /// </summary>
        private void OnPanelActivatedCalled(Layout.Panel panel)
        {
            if (!string.IsNullOrEmpty(panel.alias))
            {
                this.Join();
            }
        }

        private void OnPanelDeactivatedCalled(Layout.Panel panel)
        {
            if (!string.IsNullOrEmpty(panel.alias))
            {
                this.Join();
            }
        }

        protected override void OnPlayerSet()
        {
            base.OnPlayerSet();
        }

        public void Translate(LocalizationController controller)
        {
            // Join returns early while this is empty, so no label is built before the first
            // translation.
            this.language = controller.language;
            this.Join();
        }

        private void Join()
        {
            if (string.IsNullOrEmpty(this.language))
            {
                return;
            }
            // When this guard returns, firstJoin stays false, so OnUpdate keeps retrying Join each
            // frame.
            if (!Application.isPlaying || this.guiRoot == null || this.guiRoot.owner == null)
            {
                return;
            }

            // Set before the labels are built; it marks that one pass got past both guards and
            // stops the OnUpdate retries.
            this.firstJoin = true;
            string submitMessage = string.Empty;
            string resetMessage = string.Empty;
            string switchMessage = string.Empty;
            string cancelMessage = string.Empty;

            // Panels are visited in list order, and a later panel overrides earlier ones per slot.
            // For example, if panel A gives submit "x", panel B gives "null" and panel C gives an
            // empty value, submit ends empty: B clears it and C leaves it alone.
            foreach (var panel in this.guiRoot.owner.aliasedPanels)
            {
                ButtonHelpMessages message = this.helpLineCollection.helps.Find(x => x.alias == panel.alias);
                if (!string.IsNullOrEmpty(message.submitMessage))
                {
                    if (message.submitMessage == "null")
                    {
                        submitMessage = string.Empty;
                    }
                    else
                    {
                        submitMessage = message.submitMessage;
                    }
                }

                if (!string.IsNullOrEmpty(message.resetMessage))
                {
                    if (message.resetMessage == "null")
                    {
                        resetMessage = string.Empty;
                    }
                    else if (Gameplay.GameplayModeManager.gameplayMode == Gameplay.GameplayMode.Multiplayer && message.resetMessage == "restart")
                    {
                        resetMessage = string.Empty;
                    }
                    else
                    {
                        resetMessage = message.resetMessage;
                    }
                }

                if (!string.IsNullOrEmpty(message.switchMessage))
                {
                    // A switch key of "ghost" is cleared in the Freestyle and CircuitDrift career
                    // modes.
                    if (message.switchMessage == "ghost" && (Gameplay.CareerModeManager.careerMode == Gameplay.CareerMode.Freestyle || Gameplay.CareerModeManager.careerMode == Gameplay.CareerMode.CircuitDrift))
                    {
                        switchMessage = string.Empty;
                    }
                    else if(message.switchMessage == "null")
                    {
                        switchMessage = string.Empty;
                    }
                    else
                    {
                        switchMessage = message.switchMessage;
                    }
                }

                if (!string.IsNullOrEmpty(message.cancelMessage))
                {
                    if (message.cancelMessage == "null")
                    {
                        cancelMessage = string.Empty;
                    }
                    else
                    {
                        cancelMessage = message.cancelMessage;
                    }
                }
            }

            this.Setup(this.m_SubmitMessage, submitMessage);
            this.Setup(this.m_ResetMessage, resetMessage);
            this.Setup(this.m_SwitchMessage, switchMessage);
            this.Setup(this.m_CancelMessage, cancelMessage);
        }

        /// <summary>
        /// An empty message hides the label's parent. Otherwise the key is lowercased, translated
        /// and uppercased, then ReCapitalization runs and the parent is shown.
        /// </summary>
        private void Setup(LocalizedText text, string message)
        {
            if (string.IsNullOrEmpty(message))
            {
                text.gameObject.transform.parent.gameObject.SetActive(false);
                return;
            }

            text.text = this.localizationRoot.Translate(message.ToLower()).ToUpper();
            text.ReCapitalization();
            text.gameObject.transform.parent.gameObject.SetActive(true);
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();
            // Retries each update until Join has run past its guards once.
            if (!this.firstJoin)
            {
                this.Join();
            }
        }
    }
}
