/*
 * Defines the per-player object and the static GameplayController, which owns the list of local
 * players and drives each run. A Player bundles car, camera, HUD, stats, states, profile, input
 * and settings. Its constructor builds stats, states, the car, the cash and reputation resources,
 * and Settings, which loads at once. GameplayController creates or replaces players by id and
 * moves each playing player through start or restart, warm-up, the mode-specific state after
 * warm-up, pause and resume, and race end. SavePreffsToStorage sends each saved profile's
 * serialized prefs to storage.
 */
using System.Collections.Generic;
using UnityStandardAssets.Cameras;
using UnityEngine;
using Torvivio.Controller;
using UnityEngine.SceneManagement;
using Torvivio.Patterns;
using LannoRen.Functionality;
using Gameplay.Resources.Utilities;
using Customization;
using Gameplay;
using Customization.Car;
using System;
using AIUnityTools;

///<summary>
///This is a Big GOD class it holds all information about one player, this is wanted because gameplay won't change that frequently.
///For example we wont have a gameplay with squares 2v2,  3v3 it's just not worth the effort.
///</summary>

namespace Gameplay
{
    public class Player : PlayerCore
    {
        public int playerId;
        public PlayerCar playerCar;
        public PlayerCamera playerCamera;

        public HUDController playerUI;

        public GameplayStats stats;
        public GameplayStates states;
        public PlayerProfile profile;

        public int? joystickID;

        public GamePad input;

        public WheelProxy xboxWheelInput;

        public CustomizationRoot customizationRoot;
        /// <summary>
        /// Searches customizationRoot and its children for an active CarCustomization on every
        /// read. Returns null when no root is spawned or no match is found.
        /// </summary>
        public CarCustomization carCustomizationInstance
        {
            get
            {
                if (customizationRoot != null)
                {
                    CarCustomization cc = customizationRoot.GetComponentInChildren<CarCustomization>(false);
                    return cc;
                }
                return null;
            }
        }

        public void SpawnCustomizationRoot()
        {
            // Runs only outside gameplay, only for player ids 0 to 3, and never in the scene with
            // build index 0.
            if (!GameplayController.inGamePlay && playerId < 4)
            {
                if (SceneManager.GetActiveScene().buildIndex != 0)
                {
                    // Presets load before instantiation. The player is assigned before
                    // inventory.Load and customizationRoot.Load, so the root already has its owner
                    // while loading.
                    Singleton<PlayersControllerProxy>.Instance.LoadPresets(playerId);

                    customizationRoot = GameObject.Instantiate<CustomizationRoot>(SingletonBehaviour<GlobalAssets>.instance.playerCustomizationRoot);
                    customizationRoot.player = this;

                    this.inventory.Load();
                    customizationRoot.Load();
                }
            }

        }

        public void RemoveCustomizationRoot()
        {
            if (customizationRoot != null)
            {
                // Destroys the root's whole GameObject. The field keeps the reference, which
                // Unity's overloaded null comparison treats as null once destruction completes.
                GameObject.Destroy(customizationRoot.gameObject);
            }
        }

        public Settings settings;
        public string currentCarID;
        public string currentCarLevelID;
        public int currentEngineHP;

        public bool inGame;

        private PointsCollector m_pointsCollector;

        public PointsCollector pointsCollector
        {
            get
            {
                return m_pointsCollector;
            }
            set
            {
                // Assigning a collector immediately calls Setup(this) on it, while assigning null
                // only clears the field.
                m_pointsCollector = value; if (m_pointsCollector != null) { m_pointsCollector.Setup(this); };
            }
        }

        public Player(int playerId)
        {
            this.playerId = playerId;
            joystickID = null;

            states = new GameplayStates();
            profile = new PlayerProfile() { IsEmpty = true };
            stats = new GameplayStats();


            playerCar = new PlayerCar(this);
            stats.player = this;
            cash = new IntResource(this, "cash", true, 1500);
            reputation = new IntResource(this, "reputation", false, 0);
            inventory.resources.Add(cash);
            inventory.resources.Add(reputation);

            // Constructed last because the Settings constructor calls Load immediately. Load reads
            // playerId and preffsController and, for player 0, may set the language.
            settings = new Settings(this);
        }

        //PUBLIC ACCESORS

        public IntResource cash;
        public IntResource reputation;

        //METHODS

        /// <summary>
        /// Removes all the delegates so  weallways start vith clear delagates.
        /// </summary>
        public void ClearDelegates()
        {
            // Reset to empty lambdas rather than null because the GameplayStates setters invoke
            // their callbacks without null checks, so a null there would throw on the next state
            // change.
            states.onActivationChanged = (x) => { };
            states.onGameplayStateChanged = (x) => { };
            states.onLifeStateChanged = (x) => { };
            stats.onNewLastTrackPointScore = (x) => { };
            states.callSummaryGUI = () => { };
            cash.onModify = null;
            reputation.onModify = null;
        }

        public void ClearXboxProfile()
        {
            profile = new PlayerProfile() { IsEmpty = true };
        }

        internal string GetCarCustomization()
        {
            // The shared customizationPreffsController is cleared first so earlier data is
            // dropped. customizationRoot must already be spawned, or the Save call throws.
            customizationPreffsController.Clear();
            customizationRoot.Save(customizationPreffsController);
            return customizationPreffsController.SerializeToString();
        }

        override public string key
        {
            get
            {
                // Derived from profile.ID, so ClearXboxProfile, which installs a fresh empty
                // profile, changes the key.
                return profile.ID.ToString();
            }
        }
    }

    public class GameplayController
    {
        public static List<Player> players = new List<Player>();
        public static System.Action<Player> OnPlayerAdded = (x) => { };
        public static int numOfPlayersInMenu = 0;
        public static bool inGamePlay = false;

        public static int numberOfGameplayPlayers  //How many people are playing now Splitscreen/Model.
        {
            get
            {
                // Outside splitscreen this is 1 whatever the list size. In splitscreen it is the
                // player count capped at 4, so 6 players give 4 and 2 players give 2.
                int gameplayers = 1;
                if (GameplayModeManager.gameplayMode == GameplayMode.Splitscreen)
                {
                    gameplayers = Mathf.Min(players.Count, 4);
                }
                return gameplayers;
            }
        }

        public static int numberOfInGamePlayers //How many people are playing now,
        {
            get
            {
                // Counts players with inGame set. Unlike numberOfGameplayPlayers, it ignores the
                // mode and has no cap.
                int inGamePlayers = 0;
                foreach (var player in GameplayController.players)
                {
                    if (player.inGame)
                    {
                        inGamePlayers = inGamePlayers + 1;
                    }
                }
                return inGamePlayers;
            }
        }

        //Used for local players manging (controller.players) if player exists than gets him and then reasigns his controller and so on etc.
        public static Player GetNewPlayer(int playerId)
        {
            // Removes every existing entry with this id first, so after the call the list holds
            // exactly one player with that id.
            List<Player> copy = players.FindAll(
                x => x.playerId == playerId //Get player with give id.
                );
            foreach (Player c in copy)
            {
                players.Remove(c);
            }
            Player newPlayer = new Player(playerId);
            // OnPlayerAdded fires before input is assigned and before the player is in the list,
            // so handlers see input as null.
            OnPlayerAdded(newPlayer);
            if (newPlayer.playerId < 4)
            {
                // Only ids 0 to 3 get a gamepad. Higher ids are still added to the list but keep a
                // null input.
                newPlayer.input = SingletonBehaviour<GlobalAssets>.instance.gamePadFactory.GetGamePad(playerId);
                newPlayer.input.ForceAwake();
                newPlayer.input.HasWheel = RewiredTemplates.IsDefaultJoystickAttached(newPlayer.playerId, RewiredTemplateType.RacingWheel);
            }
            else
            {
                Debux.Log("TOO MANY PLAYERS FOR GAMEPLADS");
            }
            players.Add(newPlayer);

            return newPlayer;
        }

        //USED: for hooking local players, creating new player at first encounter and getting him then.
        public static Player MapPlayer(int playerId)
        {
            Player player = players.Find(
                x => x.playerId == playerId //Get player with give id.
                );
            // Only id 0 is created on demand. Any other missing id logs and returns null, so
            // callers must check; mainPlayer never returns null.
            if (player == null && playerId == 0)
            {
                return GetNewPlayer(0);
            }

            if (player == null)
            {
                Debux.Log("WTF");
            }
            return player;
        }

        public static void RemovePlayer(Player player) //Rmoves player from controller, usefeul for removing for example players that has left.
        {
            players.Remove(player);
        }

        public static Player mainPlayer //First in the arraybut also player with playerId = 0.
        {
            get
            {
                return MapPlayer(0);
            }
        }

        public static AutoCam autoCam
        {
            get
            {
                return SingletonBehaviour<AbstractTargetFollower>.instance as AutoCam;
            }
        }

        public static int numberOfGameplays
        {
            get
            {
                return PlayerPrefs.GetInt("n_of_gameplays", 0);
            }
            set
            {
                PlayerPrefs.SetInt("n_of_gameplays", value);
            }
        }

        public static void SavePreffsToStorage()
        {
            foreach (Gameplay.Player p in players)
            {
                // Skips empty and guest profiles. Every other player sends its whole serialized
                // preffsController to PlayersControllerProxy under profile.ID. The Settings.Save
                // calls only write into preffsController, so their values reach storage through
                // this method.
                if (!p.profile.IsEmpty && !p.profile.IsGuest)
                {
                    byte[] preffsStr = p.preffsController.Serialize();
                    Debux.Log("Saving data: " + preffsStr.Length + " for player " + p.playerId);
                    Singleton<PlayersControllerProxy>.Instance.Save(p.profile.ID, preffsStr);
                }

            }
        }

        static void OnRestartOrStartGame(Player player)
        {
            // These per-player steps run in a fixed order. Pause button subscriptions are dropped,
            // then the state becomes StartGame. The points collector is then fetched for this
            // player's car and set up through the property setter before Prepare uses it.
            numOfPlayersInMenu = 0;
            player.input.Buttons.PauseButton.AsObservable.UnsubscribeAll();
            player.states.gameplayState = GameplayState.StartGame;
            player.pointsCollector = SingletonBehaviour<GlobalAssets>.instance.TracksContainer.SetTarget(player.playerId, player.playerCar.gameObject.transform);
            // TimeController.state is static and shared, so each started or restarted player sets
            // it to NORMAL again.
            TimeController.state = TimeState.NORMAL;

            player.playerCar.SetupPosition(true);
            player.playerUI.ActivateHUD(false);
            player.playerCar.vehicleControler.UpdateInput();

            // Freestyle skips Prepare, but both branches enter warm-up. Warm-up replaces StartGame
            // with WarmUp, so onGameplayStateChanged fires twice per start.
            if (CareerModeManager.careerMode == CareerMode.Freestyle)
            {
                StartWarmUp(player);
            }
            else
            {
                player.pointsCollector.Prepare();
                StartWarmUp(player);
            }

            player.playerCar.vehicleControler.OnStartOrResetGameplay();
        }

        public static void StartGame(bool firstSinceSceneLoaded)
        {
            // The track is set up once, for the number of players flagged isCurrentlyPlaying,
            // before any of them is started.
            SetupTrack(players.FindAll(x => x.states.isCurrentlyPlaying).Count);

            if (firstSinceSceneLoaded)
            {
                // Counted only when firstSinceSceneLoaded is true, so calls with false leave the
                // PlayerPrefs counter unchanged.
                numberOfGameplays = numberOfGameplays + 1;
            }


            foreach (Player player in players)
            {
                if (player.states.isCurrentlyPlaying)
                {
                    OnRestartOrStartGame(player);
                }
            }
        }

        public static void Pause(Player sender)
        {
            TimeController.state = TimeState.PAUSE;
            foreach (Player player in players)
            {
                // Every player's current state is recorded, the sender's included, so Resume can
                // restore it. After that, only the other players whose state value is below 6 and
                // who are not InMenu switch to WaitingForPlayers.
                player.states.pausedState = player.states.gameplayState;
                if (player != sender && (int)player.states.gameplayState < 6 && player.states.gameplayState != GameplayState.InMenu)
                {
                    player.states.gameplayState = GameplayState.WaitingForPlayers;
                }
            }
        }

        public static void Resume()
        {
            TimeController.state = TimeState.NORMAL;
            foreach (Player player in players)
            {
                // Restores pausedState for every player whose state value is below 6, the sender
                // included, and saves that player's settings into preffsController.
                if ((int)player.states.gameplayState < 6)
                {
                    player.states.gameplayState = player.states.pausedState;
                    player.settings.Save();
                }
            }
        }

        static public void Restart()
        {
            // Unlike StartGame, this does not touch numberOfGameplays, and it saves each restarted
            // player's settings.
            SetupTrack(players.FindAll(x => x.states.isCurrentlyPlaying == true).Count);
            foreach (Player player in players)
            {
                if (player.states.isCurrentlyPlaying)
                {
                    OnRestartOrStartGame(player);
                    player.settings.Save();
                }
            }
        }

        static void SetupTrack(int playerCount)
        {
            SingletonBehaviour<GlobalAssets>.instance.TracksContainer.SetTrack(SingletonBehaviour<GlobalAssets>.instance.levelsManager.currentLevel.TrackPath, playerCount);

        }

        ///Player have ended the play. 
        static void OnRaceEnd(Player player)
        {
            // Turning timeShift off also clears TimeController.timeShiftValue and fires
            // onActivationChanged.
            player.states.timeShift = false;
            player.playerCar.vehicleControler.OnEndGameplay();
            player.settings.Save();
        }

        //Player have ended gameplay time passes (0 points toal for drift), or dans finishes.
        public static void EndGame(Player player)
        {
            if (GameplayModeManager.gameplayMode != GameplayMode.Splitscreen)
            {
                // In splitscreen the camera focus is left alone. autoCam is the
                // AbstractTargetFollower singleton cast to AutoCam, so it is null when that
                // singleton is another follower type.
                autoCam.pauseFocus = true;
            }
            OnRaceEnd(player);
        }

        //Beggining the warmep phase.
        public static void StartWarmUp(Player player)
        {
            player.playerCar.vpWarmUp.WarmUp();
            player.states.isWarmaping = true;
            player.playerCar.vehicleControler.warmUp = true;
            // Because the state is set last, onGameplayStateChanged listeners already see
            // isWarmaping and the controller's warmUp flag as true.
            player.states.gameplayState = GameplayState.WarmUp;
            XboxDataPlatformAndLiveServices.instance.SetPlayerPresenceString((int)player.profile.ID, player.profile.UID, "WaitingForRace");
        }

        public static void OnEndOfLife(Player player)
        {
            // pointsCollector must be set here, as it is after OnRestartOrStartGame. The state
            // changes before lifeState, so onGameplayStateChanged runs before onLifeStateChanged.
            player.states.gameplayState = GameplayState.EndOfLife;
            player.states.lifeState = LifeState.NoLife;
            player.pointsCollector.OnFinish();
        }

        static public void OnAlmostEndWarmap(Player player) //Delay display of start lights...
        {
            if (player.pointsCollector != null)
            {
                player.pointsCollector.OnHalfEndWarmap();
            }
        }

        static public void OnEndWarmap(Player player)
        {
            player.states.isWarmaping = false;
            player.playerCar.vehicleControler.warmUp = false;
            XboxDataPlatformAndLiveServices.instance.SetPlayerPresenceString((int)player.profile.ID, player.profile.UID, "InGame");


            // Freestyle skipped Prepare at start, so it also skips the collector's OnEndWarmap.
            if (CareerModeManager.careerMode != CareerMode.Freestyle)
            {
                player.pointsCollector.OnEndWarmap();
            }

            // Chooses by the current level's careerMode, not by the CareerModeManager.careerMode
            // used elsewhere. Circuit and Freestyle modes move to InGame and set every player's
            // lifeState to NoLife. Track modes move to Inication and set every player to
            // Iniciation, firing each player's onLifeStateChanged. Tournament modes leave
            // gameplayState and lifeState as they were.
            switch (LevelsManager.instance.currentLevel.careerMode)
            {
                case CareerMode.CircuitDrift:
                case CareerMode.CircuitDriftTutorial:
                    player.states.gameplayState = GameplayState.InGame;
                    foreach (var relatedPlayer in GameplayController.players)
                    {
                        relatedPlayer.states.lifeState = LifeState.NoLife;
                    }
                    break;
                case CareerMode.Freestyle:
                    player.states.gameplayState = GameplayState.InGame;
                    foreach (var relatedPlayer in GameplayController.players)
                    {
                        relatedPlayer.states.lifeState = LifeState.NoLife;
                    }
                    break;
                case CareerMode.Tracks:
                case CareerMode.TracksTutorial:
                    player.states.gameplayState = GameplayState.Inication;
                    foreach (var relatedPlayer in GameplayController.players)
                    {
                        relatedPlayer.states.lifeState = LifeState.Iniciation;
                    }
                    break;
                case CareerMode.Tournament:
                case CareerMode.TournamentTutorial:
                    break;
            }
        }
    }
}
