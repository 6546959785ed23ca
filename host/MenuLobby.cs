// The play lobby: game-mode toolbar, the career browser (a CareerModePanel per career mode whose season panels and
// level tiles the code makes from prefabs), the selected level's info and play panels, locked info, hints, tables.
using AILocalization;
using Gameplay;
using LannoRen.AiTweens;
using LannoRen.Functionality;
using LannoRen.Functionality.LeaderboardLayout;
using LannoRen.Layout;
using UnityEngine;
using UnityEngine.UI;
using Action = RewiredConsts.Action;
using static DriftHost.MenuKit;

namespace DriftHost
{
	public static class MenuLobby
	{
		public static PlayLobbyPanel Build(Transform canvas, LocalizationController localization)
		{
			var lobby = UiPanel<PlayLobbyPanel>("PlayLobby", canvas);
			var t = lobby.transform;

			// The game-mode toolbar shows with the lobby; the career browser follows 0.2 s later.
			var modes = UiPanel<Panel>("GameModes", t);
			SceneKit.Set(lobby, "panel_GameplayModeToolbar", modes);
			Shows(lobby, modes);
			var modeBar = UiToolbar("ModeButtons", modes.transform, Action.UIVertical_Up, Action.UIVertical_Down);

			var careers = UiPanel<Panel>("Careers", t);
			Shows(lobby, careers, 0.2f);
			var seasonPrefab = SeasonPrefab();
			var careerBar = UiToolbar("CareerButtons", careers.transform, Action.UIToggleLeft, Action.UIToggleRight);
			var circuit = Career("CircuitDriftLevels", careers, CareerMode.CircuitDrift, seasonPrefab);
			var tracks = Career("TracksLevels", careers, CareerMode.Tracks, seasonPrefab);
			var freestyle = Career("FreestyleLevels", careers, CareerMode.Freestyle, seasonPrefab);
			Closes(careers, circuit, tracks, freestyle);
			Tab(UiToolbarButton("CircuitDrift", careerBar, "circuit drift"), careers, circuit, lobby, "SwitchToCircuitDrift");
			Tab(UiToolbarButton("Tracks", careerBar, "tracks"), careers, tracks, lobby, "SwitchToTracks");
			Tab(UiToolbarButton("Freestyle", careerBar, "freestyle"), careers, freestyle, lobby, "SwitchToFreestyle");
			var previous = Smart(UiPadButton("Previous", careers.transform, Action.UIHorizontal_Left), careers);
			var next = Smart(UiPadButton("Next", careers.transform, Action.UIHorizontal_Right), careers);
			foreach (var career in new[] { circuit, tracks, freestyle })
			{
				Bind(previous.smartEvent, career, "TravelBackward");
				Bind(next.smartEvent, career, "TravelForward");
			}

			// Each playable sub-panel holds the panel its level tap opens (single player: another for freestyle).
			var single = UiPanel<SingleplayerPanel>("SinglePlayerInfo", t);
			var split = UiPanel<SplitscreenPanel>("SplitScreenInfo", t);
			var multi = UiPanel<GhostMultiplayerPanel>("MultiplayerInfo", t);
			SinglePlayer(single);
			single.playPanel = ReadyPanel("ReadyToRace", single);
			single.secondPlayPanel = ReadyPanel("ReadyToFreestyle", single);
			split.HintPanel = UiPanel<Panel>("SplitHint", split.transform);
			UiLabel("SplitHintText", split.HintPanel.transform, "press start on another controller to join");
			Shows(split, split.HintPanel);
			split.playPanel = ReadyPanel("ReadyToRace", split);
			Shows(split, split.playPanel, 0.1f);
			Multiplayer(multi);
			multi.playPanel = ReadyPanel("ReadyToRace", multi);
			// The single-player and split-screen tabs show their mode's panel (split screen: the join hint and, with
			// it, the start of the selected level).
			SceneKit.Set(lobby, "button_SingePlayer", Mode(modeBar, modes, lobby, "SinglePlayer", "SwitchToSinglePlayer", single));
			SceneKit.Set(lobby, "button_SplitScreen", Mode(modeBar, modes, lobby, "SplitScreen", "SwitchToSplitScreen", split));
			SceneKit.Set(lobby, "button_MultiPlayer", Mode(modeBar, modes, lobby, "Multiplayer", "SwitchToMultiplayer"));
			SceneKit.Set(lobby, "button_Leaderboards", Mode(modeBar, modes, lobby, "Leaderboards", "SwitchToLeaderboards"));
			SceneKit.Set(lobby, "button_Friends", Mode(modeBar, modes, lobby, "Friends", "SwitchToFriends"));
			SceneKit.Set(lobby, "panel_Singleplayer", single);
			SceneKit.Set(lobby, "panel_SplitScreen", split);
			SceneKit.Set(lobby, "panel_MultiPlayer", multi);

			var locked = UiPanel<ToUnlockProgressInfo>("LockedInfo", t);
			UiLabel("LockedTitle", locked.transform, "Reputation to unlock");
			SceneKit.Set(locked, "m_ReputationText", UiText("ReputationToUnlock", locked.transform));
			SceneKit.Set(locked, "m_Slider", Slider("UnlockBar", locked.transform));
			SceneKit.Set(lobby, "panel_LockedInfo", locked);
			SceneKit.Set(lobby, "panel_Hints", MenuGui.Hints("LobbyHints", t, localization));
			SceneKit.Set(lobby, "panel_Fade", UiPanel<Panel>("Fade", t));
			SceneKit.Set(lobby, "panel_LoadingLeaderboardsData", UiPanel<Panel>("LoadingTables", t));
			lobby.leaderboardsPanel_leaderboards = Table("GlobalTable", t, false);
			lobby.leaderboardsPanel_friends = Table("FriendsTable", t, true);
			Closes(lobby, single, split, multi, locked);

			// The ghost switch: the pad's UISwitch through its UIButtonInput, a click through its button; its tween
			// dims it while ghost mode is off.
			var ghost = UiRect("GhostSwitch", t).gameObject;
			var ghostTween = ShowTween(ghost);
			ghostTween.forwardEnable = false;
			ghostTween.backwardDisable = false;
			ghostTween.basicTween.simpleTween.minAlpha = 0.4f;
			ghost.AddComponent<UIButtonInput>().ClickActionID = Action.UISwitch;
			Binding(UiButton("Ghost", ghost.transform, "ghost"), lobby, lobby, "SwitchGhostToggle");
			SceneKit.Set(lobby, "tween_GhostSwitch", ghostTween);
			SceneKit.Set(lobby, "input_ghostSwitch", ghost.GetComponent<UIButtonInput>());

			Smart(UiButton("Back", t, "back"), lobby, GoBack());
			return lobby;
		}

		static ExtButton Mode(Toolbar toolbar, Panel owner, PlayLobbyPanel lobby, string name, string method, Panel shown = null)
		{
			var button = UiToolbarButton(name, toolbar, name);
			Tab(button, owner, shown, lobby, method);
			return button;
		}

		/// <summary>The browser of one career mode, with the indicators of further levels before and after.</summary>
		static CareerModePanel Career(string name, Panel careers, CareerMode mode, SeasonPanel seasonPrefab)
		{
			var career = UiPanel<CareerModePanel>(name, careers.transform);
			career.careerMode = mode;
			career.seasonPanelPrefab = seasonPrefab;
			SceneKit.Set(career, "backward_indicator", Indicator("Earlier", career.transform, "<"));
			SceneKit.Set(career, "forward_indicator", Indicator("Later", career.transform, ">"));
			return career;
		}

		static UiTween Indicator(string name, Transform parent, string text)
		{
			var indicator = UiText(name, parent, text);
			var tween = ShowTween(indicator.gameObject);
			indicator.gameObject.SetActive(false);
			return tween;
		}

		/// <summary>The season panel prefab and its level tile prefab, as the career browser instantiates them.</summary>
		static SeasonPanel SeasonPrefab()
		{
			var season = UiPrefab<SeasonPanel>("Season");
			var tile = UiPrefab<LevelIconPanel>("LevelTile");
			var root = tile.transform;
			var background = tile.gameObject.AddComponent<ImageUVTransfer>();
			// The tile is revealed by a clip-and-offset effect while its tween plays.
			tile.tween.effects.effectToApply = revealEffect;
			SceneKit.Set(tile, "m_Background", background);
			SceneKit.Set(tile, "m_LevelTitle", UiText("LevelName", root));
			SceneKit.Set(tile, "m_ScoreText", UiText("Score", root));
			SceneKit.Set(tile, "m_StarBar", UiWidget<StarBar>("Stars", root));
			SceneKit.Set(tile, "m_OnLockedIcon", UiText("Locked", root, "LOCKED").rectTransform);
			SceneKit.Set(tile, "m_UnlockedColor", Color.white);
			SceneKit.Set(tile, "m_LockedColor", Color.grey);
			// The pad's submit taps the tile that is shown.
			var input = tile.gameObject.AddComponent<UIButtonInput>();
			input.ClickActionID = Action.UISubmit;
			SceneKit.Set(tile, "m_Input", input);
			season.levelIconPrefab = tile;
			return season;
		}

		/// <summary>The panel a level tap opens: its start button (selected for the pad) plays the level.</summary>
		static Panel ReadyPanel(string name, PlayLobbySubPlayablePanel owner)
		{
			var ready = UiPanel<Panel>(name, owner.transform);
			var start = UiButton("Start", ready.transform, "play");
			start.selectOnEnable = true;
			Binding(start, ready, owner, "Play");
			return ready;
		}

		static void SinglePlayer(SingleplayerPanel single)
		{
			var t = single.transform;
			single.bonusEventsLocalization = GameData.Localization;
			var career = UiRect("CareerInfo", t).gameObject;
			single.objectOnNoFreeStyle = career;
			single.objectOnFreeStyle = UiLabel("FreestyleInfo", t, "freestyle").gameObject;

			var score = UiPanel<ScoreInfo>("ScoreInfo", career.transform);
			SceneKit.Set(score, "m_Star_1", UiText("OneStarScore", score.transform));
			SceneKit.Set(score, "m_Star_2", UiText("TwoStarsScore", score.transform));
			SceneKit.Set(score, "m_Star_3", UiText("ThreeStarsScore", score.transform));
			SceneKit.Set(score, "starBar", UiWidget<StarBar>("BestStars", score.transform));
			SceneKit.Set(score, "m_Score", UiText("BestScore", score.transform));
			single.scoreInfo = score;

			var progress = UiPanel<ProgressInfo>("ProgressInfo", career.transform);
			SceneKit.Set(progress, "m_ReputationText", UiText("ReputationEarned", progress.transform));
			SceneKit.Set(progress, "m_ReputationSlider", Slider("ReputationBar", progress.transform));
			SceneKit.Set(progress, "m_Cash", UiText("CashEarned", progress.transform));
			SceneKit.Set(progress, "m_CashSlider", Slider("CashBar", progress.transform));
			SceneKit.Set(progress, "m_BonushCash", UiText("BonusCashEarned", progress.transform));
			single.progressInfo = progress;
			Shows(single, score);
			Shows(single, progress, 0.1f);

			var bonus = UiRect("BonusEvents", career.transform).gameObject;
			var labels = new LocalizedText[3];
			var values = new Text[3];
			for (int i = 0; i < 3; i++)
			{
				labels[i] = UiLabel("BonusEvent" + (i + 1), bonus.transform);
				values[i] = UiText("BonusReward" + (i + 1), bonus.transform);
			}
			SceneKit.Set(single, "play_BonusEventsAvailable", bonus);
			SceneKit.Set(single, "play_BonusEventsNotAvailable", UiLabel("NoBonusEvents", career.transform, "Bonus events locked").gameObject);
			SceneKit.Set(single, "bonusEvent_labels", labels);
			SceneKit.Set(single, "bonusEvent_values", values);
		}

		static void Multiplayer(GhostMultiplayerPanel multi)
		{
			var t = multi.transform;
			SceneKit.Set(multi, "m_PlayerStars", UiWidget<StarBar>("PlayerStars", t));
			SceneKit.Set(multi, "m_PlayerScore", UiText("PlayerScore", t));
			SceneKit.Set(multi, "m_PlayerName", UiText("PlayerName", t));
			SceneKit.Set(multi, "m_PlayerAvatar", UiWidget<Image>("PlayerAvatar", t));
			SceneKit.Set(multi, "m_OponentStars", UiWidget<StarBar>("RivalStars", t));
			SceneKit.Set(multi, "m_OponentScore", UiText("RivalScore", t));
			SceneKit.Set(multi, "m_OponentName", UiText("RivalName", t));
			SceneKit.Set(multi, "m_OponentAvatar", UiWidget<Image>("RivalAvatar", t));
			var found = UiPanel<Panel>("RivalFound", t);
			var searching = UiPanel<Panel>("SearchingRival", t);
			var none = UiPanel<Panel>("NoRival", t);
			// A search's answer closes its searching panel (GhostMultiplayerPanel.OnLoaded, which would, has no caller).
			found.customChildPanels.Add(new ChildPanel(searching) { invert = true, deactivate = false });
			none.customChildPanels.Add(new ChildPanel(searching) { invert = true, deactivate = false });
			SceneKit.Set(multi, "m_PanelOnLoaded", found);
			SceneKit.Set(multi, "m_PanelOnLoading", searching);
			SceneKit.Set(multi, "m_PanelOnFaild", none);
			SceneKit.Set(multi, "m_LockedPanel", UiPanel<Panel>("RivalLocked", t));
		}

		/// <summary>A leaderboard table panel (its rows come with the leaderboards).</summary>
		static LeaderboardsPanel Table(string name, Transform parent, bool friends)
		{
			var panel = UiPanel<LeaderboardsPanel>(name, parent);
			SceneKit.Set(panel, "isFriendsPanel", friends);
			var table = UiRect("Table", panel.transform).gameObject.AddComponent<Table>();
			table.useHead = false;
			table.useMeRow = false;
			table.rowPrefab = EngineHost.CreatePrefab("Row").AddComponent<Row>();
			panel.table = table;
			panel.tablePanel = UiPanel<Panel>("Rows", panel.transform);
			panel.loadingAdditionalDataPanel = UiPanel<Panel>("LoadingRows", panel.transform);
			panel.connectionFaildPanel = UiPanel<Panel>("ConnectionFailed", panel.transform);
			return panel;
		}

		/// <summary>A slider and the number it writes.</summary>
		public static SimpleSlider Slider(string name, Transform parent)
		{
			var slider = UiWidget<SimpleSlider>(name, parent);
			var value = UiRect(name + "Value", slider.transform).gameObject.AddComponent<FloatText>();
			SceneKit.Set(value, "m_separator", '.');
			SceneKit.Set(value, "m_decimalPlaces", 2);
			slider.floatText = value;
			return slider;
		}
	}
}
