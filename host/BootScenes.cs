// The first scene (intro video), "Async Scene Loader" and "Main Menu" (what the menu's code needs besides the
// panels MenuGui builds), and the objects that live through every scene from the menu on.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Customization;
using Gameplay;
using LannoRen.Functionality;
using LannoRen.Functionality.Customization;
using LannoRen.Layout;
using Torvivio.Controller;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using A = RewiredConsts.Action;
using Object = UnityEngine.Object;

namespace DriftHost
{
	public static class BootScenes
	{
		// The services the menu makes once; they survive every later scene (DontDestroyOnLoad), so the main menu
		// loaded again after a race finds them and makes no second copy.
		static GameObject services;

		public static void Register()
		{
			FreshStart();
			EngineHost.RegisterScene("Intro", BuildIntro);
			EngineHost.RegisterScene(ScenesController.asyncSceneLoader, BuildLoader);
			EngineHost.RegisterScene(ScenesController.mainMenuScene, BuildMainMenu);
		}

		/// <summary>
		/// The game's static state as a new process has it (tests start the game again in one process).
		/// </summary>
		static void FreshStart()
		{
			GameplayController.players.Clear();
			GameplayController.inGamePlay = false;
			GameplayController.OnPlayerAdded = x => { };
			PlayersControllerProxy.OnPlayerAdded = x => { };
			PlayersControllerProxy.OnPlayerRemoved = x => { };
			ScenesController.isGameLoading = true;
			AsyncSceneLoader.progress = 0f;
			SRDebug.Instance.HideDebugPanel();
			typeof(RewiredInputAssign).GetField("_initialized", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
		}

		static void BuildIntro()
		{
			var loader = SceneKit.Create<GameLoader>("Game Loader");
			Transform canvas = Canvas("Intro Canvas");
			var screen = SceneKit.Create<RawImage>("Movie Screen", canvas);
			screen.gameObject.SetActive(false);
			var video = SceneKit.Create("Intro Video", canvas, typeof(AudioSource), typeof(StandaloneVideoPlayer)).GetComponent<StandaloneVideoPlayer>();
			video.gameLoader = loader;
			video.placeHolder = screen;
			video.movie = new MovieTexture { name = "intro", duration = 3f, audioClip = Clip("intro", 3f) };
			var skip = SceneKit.Create<ExtButton>("Skip", canvas);
			skip.gameObject.AddComponent<SkipVideoButton>();
			loader.skipButton = Binding(skip, loader, "Skip");
		}

		static void BuildLoader()
		{
			SceneKit.Create<AsyncSceneLoader>("Async Scene Loader");
			SceneKit.Create("Loading Bar", Canvas("Loading Canvas"), typeof(Image), typeof(LoadingBar));
		}

		static void BuildMainMenu()
		{
			if (services == null)
				services = BuildServices();

			var root = SceneKit.Create<RootPreAwake>("Main Menu");
			var players = SceneKit.Create("Players", root.transform, typeof(MenuPlayerBinder), typeof(LoadingPlayerScreen));
			var binder = players.GetComponent<MenuPlayerBinder>();
			var loadingScreen = players.GetComponent<LoadingPlayerScreen>();
			root.Interfaces = new List<IPreAwake> { binder, loadingScreen };
			binder.customizationRootPositions = CarPositions(root.transform);

			// The menu GUI goes beside the binder, which points its root at the main player and finds the garage
			// panel among its siblings.
			MenuGui.Build();
			MainMenuGUIRoot gui = Object.FindObjectOfType<MainMenuGUIRoot>();
			LeaderboardRows.Fill(gui.transform);
			Transform canvas = gui.GetComponentInChildren<Canvas>(true).transform;
			Garage.Build(canvas);
			loadingScreen.LoadingPlayerPanel = MenuKit.UiPanel<Panel>("Loading Player", canvas);
			var notice = MenuKit.UiPanel<Scripts._UI.Joystick.UnsupportedJoystickPanel>("Unsupported Joystick", canvas);
			notice.localizationRoot = gui.GetComponent<AILocalization.LocalizationRoot>();
			SceneKit.Set(notice, "m_UnsupportedText", SceneKit.Create<AILocalization.LocalizedText>("Text", notice.transform));
			SceneKit.Create<Scripts._UI.Joystick.UnknownJoystick>("Joystick Check", root.transform).UnsupportedPanel = notice;
		}

		/// <summary>Made once, kept through every scene: the menu's singletons and services.</summary>
		static GameObject BuildServices()
		{
			var go = new GameObject("Game Services", typeof(SteamManager), typeof(Rewired.InputManager), typeof(RewiredLayouts));
			Object.DontDestroyOnLoad(go);
			Transform t = go.transform;
			JoystickMaps(go.GetComponent<Rewired.InputManager>().userData);

			var assets = SceneKit.Create<GlobalAssets>("Global Assets", t);
			assets.levelsManager = GameData.LevelsManager;
			assets.gamePadFactory = GamePads(assets.transform);
			assets.wheel = SceneKit.Create<WheelProxy>("Wheel Proxy", assets.transform);
			// The legends' asset, refilled by RewiredLayouts from the input manager's joystick maps.
			assets.xBoxSteeringLayouts = ScriptableObject.CreateInstance<XBoxSteeringLayouts>();
			RacePrefabs.Fill(assets);
			assets.playerCustomizationRoot = Garage.CustomizationRoot();
			SceneKit.Create<GameplayBalance>("Gameplay Balance", t);
			var scenes = SceneKit.Create<ScenesController>("Scenes Controller", t);
			SceneKit.Create("Ground Materials", SceneKit.Create("Gfx", scenes.transform).transform);

			var ghosts = SceneKit.Create("Ghost Controller", t, typeof(PHPBinding), typeof(GhostController)).GetComponent<GhostController>();
			var php = Environment.GetEnvironmentVariable("PHP_STANDIN_URL");
			if (!string.IsNullOrEmpty(php)) ghosts.GetComponent<PHPBinding>().ServerAddresses.Add(php);
			SceneKit.Set(ghosts, "Player", SceneKit.Create<GhostData>("Ghost Player", ghosts.transform));
			SceneKit.Set(ghosts, "Recorder", SceneKit.Create<GhostData>("Ghost Recorder", ghosts.transform));

			var achievements = SceneKit.Create("Achievements", t, typeof(SteamAchievements), typeof(AchievementStatsProxy));
			achievements.GetComponent<AchievementStatsProxy>().steamAchievements = achievements.GetComponent<SteamAchievements>();
			var boards = SceneKit.Create("Leaderboards", t, typeof(SteamLeaderboards), typeof(XboxDataPlatformAndLiveServices), typeof(LeaderboardsProxy));
			boards.GetComponent<LeaderboardsProxy>().steamLeaderboards = boards.GetComponent<SteamLeaderboards>();
			boards.GetComponent<LeaderboardsProxy>().xboxLeaderboards = boards.GetComponent<XboxDataPlatformAndLiveServices>();

			var players = SceneKit.Create("Players Controller", t, typeof(SteamPlayersController), typeof(EditorPlayersController), typeof(PlayersControllerProxy));
			var avatars = Enumerable.Range(0, 4).Select(i => new Texture2D(64, 64) { name = "avatar " + i }).ToList();
			SceneKit.Set(players.GetComponent<SteamPlayersController>(), "SteamPlayerAvatars", avatars);
			SceneKit.Set(players.GetComponent<EditorPlayersController>(), "EditorPlayerAvatars", avatars);
			SceneKit.Set(players.GetComponent<EditorPlayersController>(), "EditorPlayerUrls", Enumerable.Range(0, 4).Select(i => "file:///avatars/player" + i + ".png").ToList());
			var proxy = players.GetComponent<PlayersControllerProxy>();
			SceneKit.Set(proxy, "_steamPlayersController", players.GetComponent<SteamPlayersController>());
			SceneKit.Set(proxy, "_editorPlayersController", players.GetComponent<EditorPlayersController>());

			// MusicPlayer is internal to the game's assembly.
			Type musicType = typeof(GameplayBalance).Assembly.GetType("MusicPlayer");
			var music = SceneKit.Create("Music", t, typeof(AudioSource), musicType);
			Component musicPlayer = music.GetComponent(musicType);
			SceneKit.Set(musicPlayer, "m_audioSource", music.GetComponent<AudioSource>());
			SceneKit.Set(musicPlayer, "m_gameplaySongs", new List<AudioClip> { Clip("Song A", 6f), Clip("Song B", 5f), Clip("Song C", 4f) });

			var sounds = SceneKit.Create<GUISoundController>("GUI Sounds", t);
			foreach (string tag in new[] { "open panel", "user open panel", "back", "toggle" })
				sounds.GUISounds.Add(new GUISound { tag = tag, audioClip = Clip(tag, 0.2f) });
			return go;
		}

		/// <summary>Pads 0-3 with the game's Rewired action ids.</summary>
		static GamePadFactory GamePads(Transform parent)
		{
			var factory = SceneKit.Create<GamePadFactory>("GamePad Factory", parent);
			var pads = new GamePad[4];
			for (int i = 0; i < pads.Length; i++)
			{
				GamePad pad = pads[i] = SceneKit.Create<GamePad>("GamePad " + i, factory.transform);
				pad.OwnerID = i;
				pad.gamePadFactory = factory;
				pad.LogInput = false;
				pad.TimeShift = RewiredConsts.Action.Time_Shift;
				pad.AutomaticGear = RewiredConsts.Action.Automatic_Gear;
				pad.GearDown = RewiredConsts.Action.Gear_Down;
				pad.GearUp = RewiredConsts.Action.Gear_Up;
				pad.HandBrake = RewiredConsts.Action.HandBreak;
				pad.Throttle = RewiredConsts.Action.Throttle;
				pad.Clutch = RewiredConsts.Action.Clutch;
				pad.Brake = RewiredConsts.Action.Brake;
				pad.Steer = RewiredConsts.Action.Steer;
				pad.CameraHorizontal = pad.CameraUIHorizontal = RewiredConsts.Action.CameraHorizontal;
				pad.CameraVertical = pad.CameraUIVertical = RewiredConsts.Action.CameraVertical;
				pad.PauseButton = RewiredConsts.Action.Start_Button;
				pad.HelpButton = RewiredConsts.Action.Help_Button;
				pad.CustomizeCar = RewiredConsts.Action.UISwitch;
				pad.ZoomIn = RewiredConsts.Action.UIZoomIn;
				pad.ZoomOut = RewiredConsts.Action.UIZoomOut;
			}
			SceneKit.Set(factory, "gamePads", pads);
			return factory;
		}

		/// <summary>
		/// The input manager's joystick maps the button legends come from: the Vehicle category's (6) of each joystick
		/// layout and the GeneralPad category's (7), for the gamepad and racing wheel templates, their actions in the
		/// order of the controls (the legend slots).
		/// </summary>
		static void JoystickMaps(Rewired.Data.UserData data)
		{
			Guid pad = Rewired.RewiredHost.DualAnalogGamepadTemplate, wheel = Rewired.RewiredHost.RacingWheelTemplate;
			int vehicle = RewiredConsts.Category.Vehicle, general = RewiredConsts.Category.GeneralPad;
			int standard = RewiredConsts.Layout.Joystick.Default, custom = RewiredConsts.Layout.Joystick.Custom;
			data.joystickMaps.Add(Map(vehicle, pad, standard, A.HandBreak, A.Clutch, A.Gear_Down, A.Gear_Up, A.Time_Shift, A.CameraVertical, A.Brake, A.Throttle, A.Steer, A.CameraHorizontal));
			data.joystickMaps.Add(Map(vehicle, pad, custom, A.HandBreak, A.Clutch, A.Time_Shift, A.CameraVertical, A.Gear_Down, A.Gear_Up, A.Brake, A.Throttle, A.Steer, A.CameraHorizontal));
			data.joystickMaps.Add(Map(vehicle, wheel, standard, A.HandBreak, A.Clutch, A.Time_Shift, A.CameraVertical, A.Gear_Down, A.Gear_Up, A.Brake, A.Throttle, A.Steer, A.Automatic_Gear));
			data.joystickMaps.Add(Map(vehicle, wheel, custom, A.Clutch, A.HandBreak, A.Time_Shift, A.CameraVertical, A.Gear_Down, A.Gear_Up, A.Brake, A.Throttle, A.Steer, A.Automatic_Gear));
			data.joystickMaps.Add(Map(general, pad, standard, A.Back_Button, A.Start_Button));
			data.joystickMaps.Add(Map(general, wheel, standard, A.Back_Button, A.Start_Button));
		}

		static Rewired.Data.Mapping.ControllerMap_Editor Map(int category, Guid template, int layout, params int[] actions)
		{
			return new Rewired.Data.Mapping.ControllerMap_Editor(category, template, layout, actions);
		}

		/// <summary>The menu's spots for the players' garage cars: a main one and one per player.</summary>
		static CustomizationRootPositions CarPositions(Transform parent)
		{
			var positions = SceneKit.Create<CustomizationRootPositions>("Car Positions", parent);
			SceneKit.Set(positions, "m_MainPosition", SceneKit.Create("Main", positions.transform).transform);
			var spots = new Transform[4];
			for (int i = 0; i < spots.Length; i++)
			{
				spots[i] = SceneKit.Create("Player " + i, positions.transform).transform;
				spots[i].localPosition = new Vector3(4f * i - 6f, 0f, 0f);
			}
			SceneKit.Set(positions, "m_PlayerPositions", spots);
			return positions;
		}

		static Transform Canvas(string name)
		{
			return SceneKit.Create(name, null, typeof(RectTransform), typeof(Canvas)).transform;
		}

		static AudioClip Clip(string name, float seconds)
		{
			return AudioClip.Create(name, (int)(seconds * 44100), 2, 44100, false);
		}

		/// <summary>
		/// A button bound as the scene's data binds it: its SmartExtButton calls the owner's [SmartEventBinding] method.
		/// </summary>
		static SmartExtButton Binding(ExtButton button, MonoBehaviour owner, string method)
		{
			var binding = new SmartExtButton { extButton = button };
			binding.smartEvent.AddListener((UnityEngine.Events.UnityAction)Delegate.CreateDelegate(typeof(UnityEngine.Events.UnityAction), owner, method));
			return binding;
		}

		// ---- What the host's commands reach of these scenes (called from Commands) ----

		/// <summary>
		/// `option NAME [VALUE]`: uses an entry of the open debug panel (SROptions): calls a command, sets or reads a
		/// switch; `option` alone lists them. False when the words are not this command.
		/// </summary>
		public static bool Run(string[] words, TextWriter output)
		{
			if (Garage.Run(words, output))
				return true;
			if (words[0] != "option")
				return false;
			try
			{
				Option(words, output);
			}
			catch (TargetInvocationException e)
			{
				// As the panel would: the option's exception is logged and the game goes on.
				output.WriteLine("option " + words[1] + " failed: " + e.InnerException.GetType().Name + ": " + e.InnerException.Message);
			}
			EngineHost.Step(1);
			return true;
		}

		static void Option(string[] words, TextWriter output)
		{
			if (!SRDebug.Instance.IsDebugPanelVisible)
			{
				output.WriteLine("the debug panel is closed");
				return;
			}
			if (words.Length < 2)
			{
				foreach (MemberInfo member in typeof(SROptions).GetMembers(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly).Where(m => m is PropertyInfo || (m is MethodInfo && !((MethodInfo)m).IsSpecialName && ((MethodInfo)m).GetParameters().Length == 0 && m.Name != "OnPropertyChanged")))
					output.WriteLine("option " + member.Name);
				return;
			}
			PropertyInfo property = typeof(SROptions).GetProperty(words[1]);
			if (property != null)
			{
				if (words.Length > 2)
					property.SetValue(SROptions.Current, bool.Parse(words[2]));
				output.WriteLine("option " + property.Name + " = " + property.GetValue(SROptions.Current));
				return;
			}
			MethodInfo method = typeof(SROptions).GetMethod(words[1], Type.EmptyTypes);
			if (method == null)
				output.WriteLine("no option " + words[1]);
			else
				method.Invoke(SROptions.Current, null);
		}

		/// <summary>Prints what these scenes show outside the menu panels: the loader's progress, the local players, the debug panel.</summary>
		public static void Show(TextWriter output)
		{
			if (SceneManager.GetActiveScene().name == ScenesController.asyncSceneLoader)
				output.WriteLine("loading: " + AsyncSceneLoader.progress.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture));
			foreach (Gameplay.Player player in GameplayController.players)
				output.WriteLine("player " + player.playerId + ": " + player.profile.GameDisplayName + ", cash " + player.cash.value + ", reputation " + player.reputation.value
					+ (player.joystickID != null ? ", joystick " + player.joystickID : "") + (player.input != null && player.input.HasWheel ? ", wheel" : ""));
			if (SRDebug.Instance.IsDebugPanelVisible)
				output.WriteLine("debug panel: open");
		}
	}
}
