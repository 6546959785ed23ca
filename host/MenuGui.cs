// The main menu's GUI root and the panels a user opens: main menu, play lobby with the career browser (MenuLobby),
// settings with its sub-panels (MenuSettings), the debug popup, the resources and players widgets, hints.
using System.Collections.Generic;
using AILocalization;
using LannoRen.Functionality;
using LannoRen.Layout;
using Rewired.Integration.UnityUI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Action = RewiredConsts.Action;
using static DriftHost.MenuKit;

namespace DriftHost
{
	public static class MenuGui
	{
		/// <summary>Called by the "Main Menu" builder after the scene's non-GUI objects exist.</summary>
		public static void Build()
		{
			// The GUI sits beside the MenuPlayerBinder, which points the root at the main player and looks for the
			// garage panel among its siblings.
			var binder = Object.FindObjectOfType<MenuPlayerBinder>();
			MakeEffects();
			var root = new GameObject("Main Menu GUI", typeof(MainMenuGUIRoot), typeof(LocalizationController), typeof(RewiredUIInput));
			if (binder != null && binder.transform.parent != null)
				root.transform.SetParent(binder.transform.parent, false);
			var guiRoot = root.GetComponent<MainMenuGUIRoot>();
			if (binder != null)
				binder.mainMenuGUIRoot = guiRoot;
			var localization = root.GetComponent<LocalizationController>();
			localization.localization = GameData.Localization;

			EventSystem(root.transform);
			var canvas = UiRect("Canvas", root.transform, 1920f, 1080f);
			canvas.gameObject.AddComponent<Canvas>();
			canvas.gameObject.AddComponent<CanvasScaler>();
			canvas.gameObject.AddComponent<GraphicRaycaster>();

			// The first panel to wake makes the GUI's controller, which opens the main panels at once: a panel without
			// child panels, so that no child schedule is running while it does.
			Resources(canvas);
			Players(canvas);
			var mainMenu = UiPanel<Panel>("MainMenu", canvas, true, PanelType.MainPanel);
			var lobby = MenuLobby.Build(canvas, localization);
			var settings = MenuSettings.Build(canvas);

			var buttons = UiToolbar("MainButtons", mainMenu.transform, Action.UIVertical_Up, Action.UIVertical_Down);
			Smart(UiToolbarButton("Play", buttons, "play"), mainMenu, Open(lobby));
			Smart(UiToolbarButton("Settings", buttons, "settings"), mainMenu, Open(settings));
			var debugButton = Smart(UiToolbarButton("Debug", buttons, "Debug"), mainMenu);
			Bind(debugButton.smartEvent, guiRoot, "OpenDebugHandler");
			var debug = DebugPopup(canvas, debugButton);
			Binding(UiToolbarButton("Exit", buttons, "exit"), mainMenu, guiRoot, "Exit");

			// The cheats are bindings of the root itself; it keeps their entries in its own hidden list.
			var rootButtons = SceneKit.Get<List<SmartExtButton>>(guiRoot, "buttons");
			rootButtons.Add(Binding(UiButton("AddCash", debug.transform, "+50000 cash"), null, guiRoot, "AddCach"));
			rootButtons.Add(Binding(UiButton("AddReputation", debug.transform, "+500 reputation"), null, guiRoot, "AddReputation"));

			// A random hint shows half a second after the main menu opens.
			var hints = Hints("MenuHints", mainMenu.transform, localization);
			Shows(mainMenu, hints, 0.5f);
		}

		static void EventSystem(Transform parent)
		{
			var system = new GameObject("EventSystem", typeof(EventSystem), typeof(StandaloneInputModule), typeof(TouchInputModule),
				typeof(StandaloneMultiTouchInputModule), typeof(RewiredStandaloneInputModule), typeof(EventSystemType));
			system.transform.SetParent(parent, false);
			system.GetComponent<EventSystemType>().type = EventSystemType.Type.Mouse;
		}

		/// <summary>Player 0's name, avatar, cash and reputation; stays while other panels open.</summary>
		static void Resources(Transform canvas)
		{
			var panel = UiPanel<ResourcesPanel>("Resources", canvas, true, PanelType.MainPanel);
			panel.reactToNeighborhood = false;
			var playerRect = UiRect("Player", panel.transform);
			SceneKit.Set(panel, "m_playerRect", playerRect.gameObject);
			SceneKit.Set(panel, "m_PlayerName", UiText("PlayerName", playerRect));
			SceneKit.Set(panel, "m_Avatar", UiWidget<Image>("Avatar", playerRect));
			SceneKit.Set(panel, "m_CashText", UiText("Cash", panel.transform));
			SceneKit.Set(panel, "m_RepuationText", UiText("Reputation", panel.transform));
		}

		/// <summary>The local players in the lobby: four rows and a headline.</summary>
		static void Players(Transform canvas)
		{
			var panel = UiPanel<LobbyPanel>("Players", canvas, true, PanelType.MainPanel);
			panel.reactToNeighborhood = false;
			panel.localization = GameData.Localization;
			SceneKit.Set(panel, "m_headline", UiLabel("PlayersHeadline", panel.transform));
			panel.rows = new LobbyPanel.LobbyPanelRowComponents[4];
			for (int i = 0; i < 4; i++)
			{
				var row = UiRect("Row" + (i + 1), panel.transform);
				panel.rows[i] = new LobbyPanel.LobbyPanelRowComponents
				{
					name = UiText("Player" + (i + 1), row),
					avatar = UiWidget<Image>("Avatar" + (i + 1), row),
					indicator = UiText("You" + (i + 1), row, "<").gameObject
				};
			}
		}

		public static HintsPanel Hints(string name, Transform parent, LocalizationRoot localization)
		{
			var hints = UiPanel<HintsPanel>(name, parent);
			hints.localizationRoot = localization;
			SceneKit.Set(hints, "m_HintText", UiLabel(name + "Text", hints.transform));
			hints.HintsText = new List<string>
			{
				"Press start on another controller to join",
				"Hold the handbrake to start a drift",
				"Stay close to the driving line to score more points",
				"Longer drifts earn more points"
			};
			return hints;
		}
	}
}
