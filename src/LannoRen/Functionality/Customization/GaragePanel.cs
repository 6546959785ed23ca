/*
 * Drives the garage screen where one player at a time customizes their car. Activation maps player
 * 0 as the garage user, hides the other players' cars, loads that player's customization and
 * inventory and fills the car spec. While the presets list is open, any of the first four players
 * can press the customize button to take over the garage. Switching presets saves the current
 * customization before the switch and loads it after. Deactivation saves everything, drops the
 * subscriptions and remaps player 0.
 */
using AiDebug.Utilities;

namespace LannoRen.Functionality.Customization
{
    /// <summary>
    /// Relies on the base panel's player, which follows the player held by the parent main menu
    /// root.
    /// </summary>
    public class GaragePanel : LannoRen.Functionality.PlayerPanel, AILocalization.ITranslate
    {
        [UnityEngine.SerializeField]
        private LannoRen.Functionality.PresetsPanel m_PresetsPanel;
        private LannoRen.Functionality.MainMenuGUIRoot m_mainMenuGUIRoot;
        private RewiredUIInput m_rewiredUIInput;
        [UnityEngine.SerializeField]
        private LannoRen.Functionality.Customization.PerformacePanel performacePanel;
        [UnityEngine.SerializeField]
        private LannoRen.Layout.Panel mainMenuPanel;
        [System.NonSerialized]
        public LannoRen.Functionality.CustomizationRootPositions carPositions;
        [UnityEngine.SerializeField]
        private LannoRen.Functionality.Customization.CarSpecComponents carSpecComponents = new LannoRen.Functionality.Customization.CarSpecComponents();
        [System.NonSerialized]
        private string lastLanguageName = string.Empty;

        protected override void OnAwake()
        {
            base.OnAwake();
            // Both components must sit on parent objects, since MapPlayerInGarage writes to them
            // without a null check.
            this.m_mainMenuGUIRoot = this.GetComponentInParent<LannoRen.Functionality.MainMenuGUIRoot>();
            this.m_rewiredUIInput = this.GetComponentInParent<RewiredUIInput>();
            // Leaving the performance panel refills the spec, so any changes made there show up.
            this.performacePanel.onDeactivateCalled += (x => this.UpdateCarSpec());
        }

        protected override void OnActivate(bool instant = true)
        {
            base.OnActivate(instant);
            // Removing before adding keeps one handler per event when the panel is activated more
            // than once.
            this.m_PresetsPanel.OnPreChange -= this.OnPresetPreChange;
            this.m_PresetsPanel.OnPreChange += this.OnPresetPreChange;
            this.m_PresetsPanel.OnPostChange -= this.OnPresetPostChange;
            this.m_PresetsPanel.OnPostChange += this.OnPresetPostChange;
            SingletonBehaviour<XboxDataPlatformAndLiveServices>.instance.SetPresenceStringsForAll("InGarage");
            PlayersControllerProxy.OnPlayerAdded += this.HideOtherPlayersEvent;
            PlayersControllerProxy.OnPlayerRemoved += this.MapMainPlayerEvent;
            PlayersControllerProxy.OnPlayerRemoved += this.BackToMainMenu;
            // The garage always starts with player 0 in control of the menu and UI input.
            this.MapPlayerInGarage(0);
            this.HideOtherPlayers();
            if(this.player != null && this.player.customizationRoot != null)
            {
                this.player.customizationRoot.Load();
                this.player.inventory.Load();
            }
            this.UpdateCarSpec();
        }

        public void Translate(AILocalization.LocalizationController root)
        {
            // Kept so that UpdateCarSpec can refill the spec in the current language.
            this.lastLanguageName = root.language;
            if(this.player != null)
                this.carSpecComponents.Fill(this.player.carCustomizationInstance, this.lastLanguageName);
        }

        public void UpdateCarSpec()
        {
            if(this.player != null)
                this.carSpecComponents.Fill(this.player.carCustomizationInstance, this.lastLanguageName);
        }

        protected override void OnDeactivate(bool instant = true)
        {
            base.OnDeactivate(instant);
            if(this.player != null)
            {
                // The customization root is saved into its preset before the presets are written
                // out, so the stored preset data matches what the player saw.
                if(this.player.customizationRoot != null)
                    this.player.customizationRoot.Save();
                // All players' presets are written out here, not just this player's.
                Singleton<PlayersControllerProxy>.Instance.SavePresets();
                this.player.inventory.Save();
                Gameplay.GameplayController.SavePreffsToStorage();
                Debux.Log("Saved in Garage".ToRichString(AiDebug.RichType.Bold, true, 0));
            }
            this.m_PresetsPanel.OnPreChange -= this.OnPresetPreChange;
            this.m_PresetsPanel.OnPostChange -= this.OnPresetPostChange;
            SingletonBehaviour<XboxDataPlatformAndLiveServices>.instance.SetPresenceStringsForAll("InMenu");
            PlayersControllerProxy.OnPlayerAdded -= this.HideOtherPlayersEvent;
            PlayersControllerProxy.OnPlayerRemoved -= this.MapMainPlayerEvent;
            PlayersControllerProxy.OnPlayerRemoved -= this.BackToMainMenu;
            // Control returns to player 0 even if another player took over the garage.
            this.MapPlayerInGarage(0);
            this.ShowOtherPlayers();
        }

        /// <summary>
        /// Runs before the preset changes, so the outgoing preset keeps the player's edits.
        /// </summary>
        private void OnPresetPreChange(int lastValue)
        {
            if(this.player != null && this.player.customizationRoot != null)
                this.player.customizationRoot.Save();
        }

        private void OnPresetPostChange(int newValue)
        {
            if(this.player != null)
            {
                // currentPreset must be set before Load, so that Load reads the newly chosen
                // preset.
                this.player.currentPreset = newValue;
                if(this.player.customizationRoot != null)
                    this.player.customizationRoot.Load();
                this.UpdateCarSpec();
            }
        }

        protected override void OnPlayerSet()
        {
            base.OnPlayerSet();
            // Keeps the presets list selection in step with the newly assigned player.
            if(this.player != null)
                this.m_PresetsPanel.preset = this.player.currentPreset;
            this.UpdateCarSpec();
        }

        private void HideOtherPlayersEvent(int i)
        {
            this.HideOtherPlayers();
        }

        private void MapMainPlayerEvent(int i)
        {
            this.MapMainPlayer();
        }

        /// <summary>
        /// Removing any player leaves the garage through two successive Back calls.
        /// </summary>
        private void BackToMainMenu(int id)
        {
            LannoRen.Layout.GUIController.Back(this);
            LannoRen.Layout.GUIController.Back(this);
        }

        private void HideOtherPlayers()
        {
            // Does nothing until carPositions is assigned, since it is not serialized.
            if(this.carPositions != null)
            {
                this.carPositions.SetCarsToMainPosition();
                foreach(var player in Gameplay.GameplayController.players)
                {
                    // Player 0 stays visible, along with any player whose customization root is
                    // null.
                    if(player.customizationRoot != null && player.playerId != 0)
                        player.customizationRoot.Hide();
                }
            }
        }

        private void ShowOtherPlayers()
        {
            if(this.carPositions != null)
            {
                // Hide followed by Show is run for every player who has a customization root,
                // including player 0.
                this.carPositions.UpdatePositions();
                foreach(var player in Gameplay.GameplayController.players)
                {
                    if(player.customizationRoot != null)
                    {
                        player.customizationRoot.Hide();
                        player.customizationRoot.Show();
                    }
                }
            }
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();
            // Takeover is only checked while the presets list is open, and only for the first four
            // players.
            if(this.m_PresetsPanel.IsActivated)
            {
                var max = UnityEngine.Mathf.Min(Gameplay.GameplayController.players.Count, 4);
                for(int i = 0; i < max; i++)
                {
                    var customizeKey = Gameplay.GameplayController.MapPlayer(i).input.Buttons.CustomizeCar.State;
                    // For example, with three players and player 0 in the garage, a press by
                    // player 2 hides player 0's car, shows player 2's car and gives them control.
                    // If players 1 and 2 press in the same frame, player 1 is mapped first and
                    // then player 2, so the higher index wins.
                    if(customizeKey && this.m_mainMenuGUIRoot.player.playerId != i)
                    {
                        Gameplay.GameplayController.MapPlayer(this.m_mainMenuGUIRoot.player.playerId).customizationRoot.Hide();
                        Gameplay.GameplayController.MapPlayer(i).customizationRoot.Show();
                        this.MapPlayerInGarage(i);
                    }
                }
            }
        }

        private void MapPlayerInGarage(int id = 0)
        {
            // The menu root and the UI input are updated together, so the visible player and menu
            // navigation stay matched.
            this.m_mainMenuGUIRoot.player = Gameplay.GameplayController.MapPlayer(id);
            this.m_rewiredUIInput.playerId = id;
        }

        private void MapMainPlayer()
        {
            this.MapPlayerInGarage(0);
            this.HideOtherPlayers();
        }

        [LannoRen.Layout.SmartEventBinding]
        private void SwitchPlayer()
        {
            UnityEngine.Debug.Log("Marek okoduje to");
        }
    }
}
