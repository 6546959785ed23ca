// The gameplay GUI prefab (GlobalAssets.GUIRootForGameplayPrefab), one copy per player: HUDController on a canvas with
// its UI camera, the dashboard (HUDScreen with Tachometer, DriftLifeBar and live ranks), the checkpoint arrow
// (HUDProjected), the warm-up countdown, the pause menu (GameplayMenu) with the debug popup, the end-of-race panel
// (EndGamePanel with SummaryRanks and the bonus goals) and the overlays, their buttons bound as the prefab's data binds
// them.
using System;
using System.Reflection;
using LannoRen.AiTweens;
using LannoRen.Functionality;
using LannoRen.Functionality.HUD;
using LannoRen.Functionality.LeaderboardLayout;
using LannoRen.Layout;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace DriftHost
{
	public static class RaceHud
	{
		public static GameObject Build()
		{
			GameObject root = EngineHost.CreatePrefab("Gameplay GUI");
			root.AddComponent<RectTransform>();
			root.AddComponent<Canvas>();
			root.AddComponent<CanvasScaler>();
			root.AddComponent<RewiredUIInput>();
			root.AddComponent<AILocalization.LocalizationController>().localization = GameData.Localization;
			root.AddComponent<UIButtonInput>().ClickActionID = RewiredConsts.Action.UICancel;
			var hud = root.AddComponent<HUDController>();
			Transform t = root.transform;
			hud.UICamera = SceneKit.Create<Camera>("UI Camera", t);

			var screen = MenuKit.UiPanel<HUDScreen>("HUD Screen", t);
			Dashboard(screen);
			var projected = MenuKit.UiPanel<HUDProjected>("HUD Projected", t);
			projected.m_checkpointIndicator = CheckpointArrow(projected.transform);
			var warmUp = MenuKit.UiPanel<Panel>("Warm Up", t);
			SceneKit.Set(hud, "m_HudScreen", screen);
			SceneKit.Set(hud, "m_HudProjected", projected);
			SceneKit.Set(hud, "m_WarmUpPanel", warmUp);
			SceneKit.Set(hud, "m_WarmUpTimeText", MenuKit.UiText("Countdown", warmUp.transform));
			SceneKit.Set(hud, "m_RectForSteeringLayout", MenuKit.UiRect("Steering Layout", t));
			SceneKit.Set(hud, "m_HudRanks", Ranks(screen.transform));

			var pause = MenuKit.UiPanel<GameplayMenu>("Pause Menu", t);
			pause.blockBack = true; // only ActivateHUD's pad or wheel back resumes; a plain back would leave the race paused
			Button("Resume", pause, hud, "ResumeGameplay");
			Button("Restart", pause, hud, "RestartGameplay");
			Button("Exit", pause, hud, "ExitToMainMenu");
			// The debug popup is SRDebugger's panel, as in the menu.
			MenuKit.DebugPopup(t, Button("Debug", pause, hud, "OpenDebugHandler"));
			SceneKit.Set(hud, "m_GameplayMenu", pause);
			SceneKit.Set(hud, "m_CameraSettingsPanel", MenuKit.UiPanel<Panel>("Camera Settings", pause.transform));
			SceneKit.Set(hud, "m_WaitingForPlayers", MenuKit.UiPanel<Panel>("Waiting For Players", t));

			var end = EndGame(t, out SummaryRanks summary);
			SceneKit.Set(hud, "m_EndGamePanel", end);
			SceneKit.Set(hud, "m_SummaryRanks", summary);
			var blur = MenuKit.UiPanel<BluredPanel>("Blur", t);
			SceneKit.Set(hud, "m_BlurPanel", blur);
			SceneKit.Set(hud, "m_OverlayGray", MenuKit.UiWidget<Image>("Overlay", blur.transform));
			SceneKit.Set(hud, "m_ExitFadePanel", MenuKit.UiPanel<Panel>("Exit Fade", t));
			return root;
		}

		/// <summary>The HUDScreen's widgets: time, score, drift score, speed bonus, state, tachometer, drift life.</summary>
		static void Dashboard(HUDScreen screen)
		{
			Transform t = screen.transform;
			var top = MenuKit.UiRect("Top Bar", t).gameObject.AddComponent<HorizontalLayoutGroup>();
			screen.m_TopHorizontalLayout = top;
			var stats = MenuKit.UiPanel<Panel>("Top Stats", top.transform, true);
			SceneKit.Set(screen, "m_TopStatsPanel", stats);
			SceneKit.Set(screen, "m_scoreText", MenuKit.UiWidget<MonospaceText>("Score", stats.transform));
			SceneKit.Set(screen, "m_timeText", MenuKit.UiWidget<FloatMonospaceText>("Time Left", stats.transform));
			SceneKit.Set(screen, "m_Time_Bar_Fill", Filled("Time Bar", stats.transform));
			SceneKit.Set(screen, "m_Time_Bar_Background", Filled("Time Bar Background", stats.transform));
			Image warning = MenuKit.UiWidget<Image>("Time Warning", stats.transform);
			warning.gameObject.AddComponent<CanvasGroup>();
			SceneKit.Set(screen, "m_TimeWarning", warning);
			SceneKit.Set(screen, "m_WarningTween", Tween("Warning Flash", warning.transform));
			SceneKit.Set(screen, "m_WarningTimeColor", Color.red);
			SceneKit.Set(screen, "m_NormalTimeColor", Color.white);
			SceneKit.Set(screen, "m_trackSegmentScore", MenuKit.UiWidget<FloatMonospaceText>("Drift Score", t));
			Text pointScore = MenuKit.UiText("Track Point Score", t);
			SceneKit.Set(screen, "m_trackPointScoreText", pointScore);
			SceneKit.Set(screen, "m_trackPointScoreTween", Tween("Pop", pointScore.transform));
			SceneKit.Set(screen, "m_speedBonus", Filled("Speed Bonus", t));
			SceneKit.Set(screen, "gameplayStateText", MenuKit.UiText("Race State", t));
			var quality = new Gradient();
			quality.SetKeys(new[] { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.yellow, 1f) }, new[] { new GradientAlphaKey(1f, 0f) });
			SceneKit.Set(screen, "m_driftQualityColor", quality);
			SceneKit.Set(screen, "m_noobPointsColor", Color.red);

			var tachometer = MenuKit.UiRect("Tachometer", t).gameObject.AddComponent<Tachometer>();
			SceneKit.Set(tachometer, "m_fillStrip", Filled("Revs", tachometer.transform));
			SceneKit.Set(tachometer, "m_indicator", MenuKit.UiRect("Needle", tachometer.transform));
			SceneKit.Set(tachometer, "m_speedLocalizationText", MenuKit.UiText("Speed Unit", tachometer.transform));
			SceneKit.Set(tachometer, "m_gearText", MenuKit.UiText("Gear", tachometer.transform));
			SceneKit.Set(tachometer, "m_speedText", MenuKit.UiWidget<FloatMonospaceText>("Speed", tachometer.transform));

			var life = MenuKit.UiRect("Drift Life", t).gameObject.AddComponent<DriftLifeBar>();
			SceneKit.Set(life, "m_BalanceBar", MenuKit.UiWidget<Image>("Balance", life.transform).rectTransform);
			SceneKit.Set(life, "m_LifeBar", MenuKit.UiWidget<Image>("Life", life.transform).rectTransform);
			foreach (string message in new[] { "Iniciation", "Dying", "Recovering", "Life" })
				SceneKit.Set(life, "m_" + message + "Message", Tween(message, life.transform));
		}

		/// <summary>The arrow to the next checkpoint with the score against the target (CheckpointIndicator).</summary>
		static CheckpointIndicator CheckpointArrow(Transform parent)
		{
			var arrow = MenuKit.UiRect("Checkpoint Indicator", parent, 100f, 60f).gameObject.AddComponent<CheckpointIndicator>();
			SceneKit.Set(arrow, "_label", MenuKit.UiText("Checkpoint Score", arrow.transform));
			foreach (string side in new[] { "left", "right", "forward" })
				SceneKit.Set(arrow, "m_" + side + "Tween", Tween("Arrow " + side, arrow.transform));
			return arrow;
		}

		/// <summary>The live ranks of the dashboard: one row that GameplayRanksInfo copies per rank.</summary>
		static GameplayRanksInfo Ranks(Transform parent)
		{
			var ranks = MenuKit.UiRect("Ranks", parent).gameObject.AddComponent<GameplayRanksInfo>();
			var row = MenuKit.UiRect("Rank", ranks.transform).gameObject.AddComponent<GameplayRankInfo>();
			SceneKit.Set(row, "m_Place", MenuKit.UiText("Place", row.transform));
			SceneKit.Set(row, "m_StarBar", MenuKit.UiWidget<StarBar>("Stars", row.transform));
			SceneKit.Set(row, "m_ScoreValue", MenuKit.UiText("Rank Score", row.transform));
			SceneKit.Set(row, "m_Timer", MenuKit.UiWidget<FloatText>("Timer", row.transform));
			SceneKit.Set(row, "m_Status", MenuKit.UiText("Status", row.transform));
			row.gameObject.SetActive(false);
			ranks.singleRank = row;
			return ranks;
		}

		/// <summary>The end-of-race panel: the outcome title, the score, the ranking table, the bonus goals, the buttons.</summary>
		static EndGamePanel EndGame(Transform parent, out SummaryRanks summary)
		{
			var end = MenuKit.UiPanel<EndGamePanel>("End Game", parent);
			Transform t = end.transform;
			end.bonusEventsLocalization = GameData.Localization;
			SceneKit.Set(end, "m_EndOfLifePanel", Title("End Of Life", t, "OUT OF DRIFT"));
			SceneKit.Set(end, "m_EndOfTimePanel", Title("End Of Time", t, "TIME OUT"));
			SceneKit.Set(end, "m_SuccessPanel", Title("Success", t, "FINISHED"));
			Panel high = Title("High Score", t, "NEW HIGH SCORE");
			SceneKit.Set(end, "m_OnHighScorePanel", high);
			SceneKit.Set(end, "m_HighScoreText", MenuKit.UiText("High Score Value", high.transform));
			Panel score = Title("Score", t, "SCORE");
			SceneKit.Set(end, "m_ScorePanel", score);
			SceneKit.Set(end, "m_ScoreText", MenuKit.UiText("Score Value", score.transform));
			var ranks = MenuKit.UiPanel<Panel>("Results", t);
			SceneKit.Set(end, "m_RanksParentPanel", ranks);
			summary = MenuKit.UiRect("Summary Ranks", ranks.transform).gameObject.AddComponent<SummaryRanks>();
			var table = MenuKit.UiRect("Table", summary.transform).gameObject.AddComponent<Table>();
			table.useHead = false;
			table.rowPrefab = RowPrefab();
			table.dataFilter = new DataFilter { position = true, playerName = true, score = true, starbar = true };
			SceneKit.Set(summary, "_rankingTable", table);

			var bonus = MenuKit.UiPanel<Panel>("Bonus Goals", t);
			SceneKit.Set(end, "m_BonusEventsPanel", bonus);
			var labels = new AILocalization.LocalizedText[3];
			var values = new Text[3];
			var ticks = new Image[3];
			for (int i = 0; i < 3; i++)
			{
				labels[i] = MenuKit.UiLabel("Bonus Goal " + (i + 1), bonus.transform);
				values[i] = MenuKit.UiText("Bonus Cash " + (i + 1), bonus.transform);
				ticks[i] = MenuKit.UiWidget<Image>("Bonus Done " + (i + 1), bonus.transform);
			}
			SceneKit.Set(end, "bonusEvent_labels", labels);
			SceneKit.Set(end, "bonusEvent_values", values);
			SceneKit.Set(end, "EventsTick", ticks);
			SceneKit.Set(end, "SpritEventDone", Sprite("done"));
			SceneKit.Set(end, "SpritEventUnDone", Sprite("not done"));
			foreach (string anchor in new[] { "anchor_BonusEvent", "anchor_ScoreEventsDisabled", "anchor_ScoreEventsEnabled" })
				SceneKit.Set(end, anchor, MenuKit.UiRect(anchor, t));
			Text oneStar = MenuKit.UiText("One Star Needed", t, "Earn a star to score the bonus goals");
			oneStar.gameObject.SetActive(false);
			SceneKit.Set(end, "m_OneStarInfo", oneStar.rectTransform);
			Button("Restart", end, end, "CallRestart");
			Button("Exit", end, end, "CallExit");
			return end;
		}

		/// <summary>A row of the results table: place, name, score and stars (the other cells hidden by the filter).</summary>
		static Row RowPrefab()
		{
			GameObject prefab = EngineHost.CreatePrefab("Result Row");
			prefab.AddComponent<RectTransform>();
			var row = prefab.AddComponent<Row>();
			var cells = row.layoutElements;
			cells.position = Cell<Text>("Position", prefab.transform);
			cells.avatar = Cell<Image>("Avatar", prefab.transform);
			cells.playerName = Cell<Text>("Name", prefab.transform);
			cells.laps = Cell<Text>("Laps", prefab.transform);
			cells.time = Cell<FloatMonospaceText>("Time", prefab.transform);
			cells.engine = Cell<FloatMonospaceText>("Engine", prefab.transform);
			cells.score = Cell<Text>("Result Score", prefab.transform);
			cells.starBar = Cell<StarBar>("Result Stars", prefab.transform);
			return row;
		}

		static LayoutElement Cell<T>(string name, Transform parent) where T : Graphic
		{
			return MenuKit.UiWidget<T>(name, parent).gameObject.AddComponent<LayoutElement>();
		}

		static Panel Title(string name, Transform parent, string title)
		{
			var panel = MenuKit.UiPanel<Panel>(name, parent);
			MenuKit.UiText(name + " Title", panel.transform, title);
			return panel;
		}

		static Image Filled(string name, Transform parent)
		{
			return MenuKit.UiWidget<Image>(name, parent);
		}

		static UiTween Tween(string name, Transform parent)
		{
			return MenuKit.ShowTween(MenuKit.UiRect(name, parent).gameObject);
		}

		static Sprite Sprite(string name)
		{
			return UnityEngine.Sprite.Create(new Texture2D(8, 8) { name = name }, new Rect(0f, 0f, 8f, 8f), Vector2.zero);
		}

		/// <summary>
		/// A button of a panel whose click calls a [SmartEventBinding] method, bound persistently (a prefab's copies keep
		/// the binding, pointing at their own target).
		/// </summary>
		public static SmartExtButton Button(string name, Panel owner, Component target, string method)
		{
			ExtButton button = MenuKit.UiButton(name, owner.transform);
			MenuKit.UiText(name + " Label", button.transform, name.ToUpperInvariant());
			SmartExtButton smart = MenuKit.Smart(button, owner);
			MethodInfo info = null;
			for (Type type = target.GetType(); info == null; type = type.BaseType)
				info = type.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
			EngineHost.AddPersistentListener(smart.smartEvent, (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), target, info));
			return smart;
		}
	}
}
