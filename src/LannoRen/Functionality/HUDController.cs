/*
 * Drives one player's in-game HUD and the panels around it: pause menu, waiting panel, end-game
 * summary, blur overlay and warm-up countdown. Static setup methods store the players and fill
 * GameplayRanksInfo, then fire static delegates that every instance subscribes to in Awake, so
 * each rebuilds its rank widgets. OnPlayerSet hooks the player's state events; state changes,
 * PauseGameplay and ResumeGameplay switch between HUD and menu, while a counter in
 * GameplayController decides when play resumes. The static exitProcess flag, set by
 * ExitToMainMenu, makes pause, resume, restart and exit return early.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LannoRen.Layout;
using LannoRen.Functionality.HUD;
using Gameplay;
using AiDebug.Utilities;

namespace LannoRen.Functionality
{
	public class HUDController : PlayerGUIRoot
	{
		/// <summary>
		/// Replaced by each Setup* call; _levelScores holds the level's starsInfo.stars and is set
		/// only by SetupSinglePlayer.
		/// </summary>
		private static List<Player> _players;
		private static int[] _levelScores;

		[Header("HUD")]
		[SerializeField]
		private HUDProjected m_HudProjected;
		[SerializeField]
		private HUDScreen m_HudScreen;
		[SerializeField]
		private Panel m_WarmUpPanel;
		[SerializeField]
		private Text m_WarmUpTimeText;
		[SerializeField]
		private Transform m_RectForSteeringLayout;

		[Header("Ranks")]
		[SerializeField]
		private GameplayRanksInfo m_HudRanks;
		[SerializeField]
		private SummaryRanks m_SummaryRanks;

		[Header("Pause Submenus")]
		[SerializeField]
		private GameplayMenu m_GameplayMenu;
		[SerializeField]
		private Panel m_WaitingForPlayers;

		[Header("End Game")]
		[SerializeField]
		private EndGamePanel m_EndGamePanel;

		[Header("Settings")]
		[SerializeField]
		private SettingsPanel m_SettingsPanel;
		[SerializeField]
		private Panel m_CameraSettingsPanel;

		[Header("Blur Panel")]
		[SerializeField]
		private Panel m_BlurPanel;
		[SerializeField]
		private Image m_OverlayGray;
		
		[Header("Misc panels")]
		[SerializeField]
		private Panel m_ExitFadePanel;

		[SerializeField]
		[Header("Colors")]
		Color overlayGrayColor;
		[SerializeField]
		Color overlayCameraSettingsColor;

		[Header("Camera")]
		public Camera UICamera;

		[SerializeField]
		private ShowHideElement[] restartButtons;

		/// <summary>
		/// Set to -1 on pause and summary; LateUpdate adds real time until it reaches 10, and
		/// RestartGameplay acts only once it is positive, about one real second later.
		/// </summary>
		private float inputDelay;

		private Action<int> exitToMenuHandler = delegate(int x)	{
			
		};

		/// <summary>
		/// Starting as non-null delegates lets them be invoked with no subscribers; ExitGame's own
		/// body clears the global TracksContainer before the handlers added in Awake.
		/// </summary>
		static Action ExitGame = delegate
		{
			SingletonBehaviour<GlobalAssets>.instance.TracksContainer.Clean();
		};

		static Action<int, int, bool> RankChanged = delegate (int playerId, int score, bool isGhost) {

		};

		static Action<List<Player>> MultiPlayerSet = delegate(List<Player> players)	{
		};

		static Action<Player, int, int[], bool> SinglePlayerSet = delegate(Player player, int topScore, int[] levelScores, bool useGhost) {
		};

		static Action<Player, BoardUser> BoardPlayerSet = delegate(Player player, BoardUser boardUser) {
		};

		private static int _reportedPlayers = 0;

        /// <summary>
        /// Only updates GameplayRanksInfo; widgets pick the change up through BindData in
        /// LateUpdate.
        /// </summary>
        public static void ReportPlayerProgress(int playerId, int score, bool isGhost)
		{
			GameplayRanksInfo.ReportScore(playerId, score, isGhost);
		}

		/// <summary>
		/// Each Setup* method fills GameplayRanksInfo before firing its delegate, because the
		/// handlers read GameplayRanksInfo.Data.
		/// </summary>
		public static void SetupMultiPlayer(List<Player> players)
		{
			_players = players;

			GameplayRanksInfo.SetupMultiRanks(players);

			MultiPlayerSet(_players);
		}

		/// <summary>
		/// Ranks use the player's best recorded score on this level and the level's star scores.
		/// </summary>
		public static void SetupSinglePlayer(Player player, Level level, bool useGhost)
		{
			_players = new List<Player>();
			_players.Add(player);

			_levelScores = level.starsInfo.stars;

			GameplayRanksInfo.SetupSingleRanks(player, level.GetStats(player).bestEntry.score, _levelScores);
			SinglePlayerSet(player, level.GetStats(player).bestEntry.score, _levelScores, useGhost);
		}

		public static void SetupBoardPlayer(Player player, BoardUser boardUser)
		{
			_players = new List<Player>();
			_players.Add(player);

			GameplayRanksInfo.SetupBoardGameRanks(player, boardUser);
			BoardPlayerSet(player, boardUser);
		}

		/// <summary>
		/// True when the UI camera's viewport is full width and half height, e.g. a top or bottom
		/// screen half; Start and ActivateHUD size the layout from it.
		/// </summary>
		private bool isHorizontal
		{
			get
			{
				var r = UICamera.rect;
				return Mathf.Approximately(r.width, 1) && Mathf.Approximately(r.height, 0.5f);
			}
		}

		public CheckpointIndicator checkpointIndicator
		{
			get
			{
				return m_HudProjected.m_checkpointIndicator;
			}
		}

		/// <summary>
		/// Points the Rewired UI input at this player; each -= before += keeps a repeated call from
		/// doubling the handlers.
		/// </summary>
		protected override void OnPlayerSet()
		{
			base.OnPlayerSet();

			var rewirePad = GetComponent<RewiredUIInput>();
			if (rewirePad == null)
				Debux.LogError("There is no RewireUIInput component attached to Gameplay GUI root");
			rewirePad.playerId = player.playerId;

			player.states.onGameplayStateChanged -= OnGameplayStateChanged;
			player.states.onGameplayStateChanged += OnGameplayStateChanged;

			player.states.callSummaryGUI -= OnSummaryGUI;
			player.states.callSummaryGUI += OnSummaryGUI;

			m_EndGamePanel.UICamera = UICamera;
		}

		/// <summary>
		/// Blocks the pad for 0.5 s of unscaled time and resets inputDelay so restart waits about a
		/// second. It hides HUD and pause menu without opening the menu, then shows the end-game
		/// panel with back blocked.
		/// </summary>
		private void OnSummaryGUI()
		{
			inputDelay = -1f;
			player.input.DisablePad();
			this.AInvokeUnscaled(delegate {
				player.input.EnablePad();
			}, 0.5f);

			DeactivateHUD(false, false);
			m_GameplayMenu.Deactivate(false);

			m_EndGamePanel.Activate(false);
			m_EndGamePanel.blockBack = true;

			UpdateSummaryRanks();
		}

		/// <summary>
		/// Running states show the HUD and hide summary and waiting panels; InMenu only hides the
		/// waiting panel, the menu having been opened by PauseGameplay; WaitingForPlayers hides the
		/// HUD without the menu. End states change nothing here, the summary arriving through
		/// OnSummaryGUI.
		/// </summary>
		private void OnGameplayStateChanged(GameplayStates state)
		{
			switch (state.gameplayState)
			{
				case GameplayState.StartGame:
				case GameplayState.WarmUp:
				case GameplayState.Inication:
				case GameplayState.InGame:
					{
						m_EndGamePanel.Deactivate(false);
						m_WaitingForPlayers.Deactivate(false);
						m_WaitingForPlayers.blockBack = false;
						ActivateHUD(false);
					}break;
				case GameplayState.InMenu:
					{
						m_WaitingForPlayers.Deactivate(false);
						m_WaitingForPlayers.blockBack = false;
					}break;
				case GameplayState.WaitingForPlayers:
					{
						DeactivateHUD(false, false);
						m_WaitingForPlayers.Activate(false);
						m_WaitingForPlayers.blockBack = true;
					}break;
				case GameplayState.EndOfLife:
				case GameplayState.EndOfTime:
				case GameplayState.Success:
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Subscriptions happen only in play mode, the same guard OnDestroy uses, so every += has
		/// its -=.
		/// </summary>
		protected override void Awake()
		{
			if (Application.isPlaying)
			{
				ExitGame += ExitGameHandler;
				RankChanged += RankChangedHandler;
				MultiPlayerSet += MultiPlayerSetHandler;
				SinglePlayerSet += SinglePlayerSetHandler;
				BoardPlayerSet += BoardPlayerSetHandler;

				m_EndGamePanel.EndGameExit += ExitToMainMenu;
				m_EndGamePanel.RestartGame += RestartGameplay;
			}

			base.Awake();
		}

		protected override void Start()
		{
			base.Start();

			// Restart buttons are blocked in multiplayer, where RestartGameplay also does nothing.
			foreach (var element in restartButtons)
			{
				element.blockAnyway = GameplayModeManager.gameplayMode == GameplayMode.Multiplayer;
			}


			if (Application.isPlaying)
			{
				var cs = GetComponentInChildren<CanvasScaler>(true);
				// A half-height viewport gets a square 1280 by 1280 reference resolution and
				// steering at 0.8 scale; otherwise more than one player gives 0.6, and a lone
				// full-screen player keeps the defaults.
				if (isHorizontal)
				{
					cs.referenceResolution = new Vector2(1280, 1280);
					Debux.Log("Change reference resoultion");
					m_RectForSteeringLayout.localScale = Vector3.one * 0.8f;

				}
				else if (GameplayController.players.Count > 1) {
					m_RectForSteeringLayout.localScale = Vector3.one * 0.6f;	
				}

				Debux.Log("Freze layout");
				FreezeLayout();
			}

		}
		
		/// <summary>
		/// Layout groups, inactive ones included, are collected now and disabled inside the
		/// delegate passed to AInvokeSkipFrame; once disabled they stop rearranging children, so
		/// the layout stays as last computed.
		/// </summary>
		void FreezeLayout(Transform parent) {
			var horizontalComp = parent.GetComponentsInChildren<HorizontalLayoutGroup>(true);
			var verticalComp = parent.GetComponentsInChildren<VerticalLayoutGroup>(true);

			this.AInvokeSkipFrame(delegate {
				foreach (var call in horizontalComp)
				{
					call.enabled = false;
				}
				foreach (var call in verticalComp)
				{
					call.enabled = false;
				}
			});
		}

		/// <summary>
		/// Runs after Start has set scale and reference resolution.
		/// </summary>
		void FreezeLayout() {
			FreezeLayout(m_HudScreen.transform);
			FreezeLayout(m_HudProjected.transform);
		}

		private void OnDestroy()
		{
			if (Application.isPlaying)	
			{
				ExitGame -= ExitGameHandler;
				RankChanged -= RankChangedHandler;
				MultiPlayerSet -= MultiPlayerSetHandler;
				SinglePlayerSet -= SinglePlayerSetHandler;
				BoardPlayerSet -= BoardPlayerSetHandler;
			}
		}

		/// <summary>
		/// Stopping a pending WiatForOpen before starting another keeps one open in flight; both
		/// calls name the coroutine by string, which must match the method name.
		/// </summary>
		[SmartEventBinding]
		private void OpenDebugHandler()
		{

			StopCoroutine("WiatForOpen");
			StartCoroutine("WiatForOpen");
		}

		/// <summary>
		/// Capped at the number of in-game players, so a repeated call cannot push the shared count
		/// higher.
		/// </summary>
		private void OnGamePlayMenuActive() {
			player.states.gameplayState = GameplayState.InMenu;

			if (GameplayController.numOfPlayersInMenu < GameplayController.numberOfInGamePlayers)
				GameplayController.numOfPlayersInMenu += 1;
		}

		/// <summary>
		/// Never drops below 0. Example: two players paused, one resumes, the count goes 2 to 1,
		/// and that player is set to WaitingForPlayers; only when it reaches 0 does the game
		/// resume.
		/// </summary>
		private void OnGamePlayMenuDeactive() {
			if (GameplayController.numOfPlayersInMenu > 0)
				GameplayController.numOfPlayersInMenu -= 1;
			
			if (GameplayController.numOfPlayersInMenu == 0)
				GameplayController.Resume();
			else
				m_player.states.gameplayState = GameplayState.WaitingForPlayers;
		}
		
		/// <summary>
		/// Waits two end-of-frame points before opening the SRDebugger panel.
		/// </summary>
		private IEnumerator WiatForOpen()
		{
			yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame();
			SRDebug.Instance.ShowDebugPanel(true);
		}

		/// <summary>
		/// In the vertical layout the indicator's offset is the top layout's height plus 15, e.g.
		/// 80 gives 95; horizontal uses 0. With a joystick or wheel the UI button resumes play;
		/// otherwise it does nothing. Freestyle career mode hides the projected HUD.
		/// </summary>
		public void ActivateHUD(bool instant = false)
		{
			if (isHorizontal)
			{
				m_HudScreen.horizontal = true;
				m_HudProjected.m_checkpointIndicator.yOffset = 0;

			}
			else
			{
				m_HudScreen.horizontal = false;
				m_HudProjected.m_checkpointIndicator.yOffset = m_HudScreen.m_TopHorizontalLayout.GetComponent<RectTransform>().rect.height + 15;
			}

			if (player.input.HasJoystick || player.input.HasWheel)
			{
				GetComponent<UIButtonInput>().onGetButtonDown = ResumeGameplay;
			}
			else
			{
				GetComponent<UIButtonInput>().onGetButtonDown = delegate {};
			}

			player.input.Buttons.PauseButton.AsObservable.Subscribe(this.PauseGameplay);
			m_HudScreen.Activate(instant);
			m_HudProjected.SetActive(CareerModeManager.careerMode != CareerMode.Freestyle, false);


			m_GameplayMenu.Deactivate(instant);
			m_WaitingForPlayers.Deactivate(instant);
		}

		/// <summary>
		/// Passing false for gameplayMenuActivation, as OnSummaryGUI and the waiting state do,
		/// skips the menu and leaves the pause-button subscription in place.
		/// </summary>
		public void DeactivateHUD(bool instant = false, bool gameplayMenuActivation = true)
		{
			m_HudScreen.Deactivate(instant);
			m_HudProjected.Deactivate(instant);
			if (gameplayMenuActivation)
			{
				GUIController.OpenPanel(m_GameplayMenu, null, false, true);
				LayoutRebuilder.ForceRebuildLayoutImmediate(m_GameplayMenu.transform as RectTransform);

				player.input.Buttons.PauseButton.AsObservable.Unsubscribe(this.PauseGameplay);
			}
		}

		public void ExternPause()
		{
			PauseGameplay(true);
		}

		/// <summary>
		/// Acts only while gameplay runs and no exit is under way; time is paused only from the
		/// normal state.
		/// </summary>
		private void PauseGameplay(bool activated)
		{
			if (!exitProcess && player.states.inRunningGameplay)
			{
				DeactivateHUD(false);
				if (TimeController.state == TimeState.NORMAL)
				{
					GameplayController.Pause(player);
				}
				OnGamePlayMenuActive();
				inputDelay = -1f;
			}
		}

		/// <summary>
		/// Needs a paused, not-over game; after showing the HUD, counting the player out of the
		/// menu may resume everyone.
		/// </summary>
		[SmartEventBinding]
		public void ResumeGameplay()
		{
			if (!exitProcess && !player.states.inRunningGameplay && !player.states.IsGameOver)
			{
				ActivateHUD();
				OnGamePlayMenuDeactive();
			}
		}

        /// <summary>
        /// A request while gameplay is still running is only logged.
        /// </summary>
        [SmartEventBinding]
        public void RestartGameplay()
        {
			if (exitProcess)
				return;
	        
			// in delay for prevent restart during andim. return or success.

			if (inputDelay > 0)
			{
	            if (GameplayModeManager.gameplayMode != GameplayMode.Multiplayer)
	            {
	                Debux.Log("Restart".ToRichString(2, true, 0));
	                if (!player.states.inRunningGameplay)
	                {
	                    GameplayController.Restart();
	                }
	                else
	                {
	                    Debux.Log(("state == " + player.states.gameplayState).ToRichString(1, true, 0));
	                }
	            }
			}
			

        }

		public void ExitFade()
		{
			m_ExitFadePanel.Activate(false);
		}

		[SmartEventBinding]
		public void ExitToMainMenu()
		{
			if (exitProcess)
				return;
			// Set before anything else so repeated calls, and pause, resume and restart in every
			// instance, return early.
			exitProcess = true;
			GameplayController.inGamePlay = false;

			SingletonBehaviour<GlobalAssets>.instance.gamePadFactory.FreezeAllPads();

			Debux.Log("Exit To Main Menu".ToRichString(2, true, 0));
			// The loop variable hides the player property, so every player in
			// GameplayController.players is marked out of game and faded, not only this
			// instance's.
			foreach (var player in GameplayController.players)
			{
				player.inGame = false;

				if (player.playerUI != null)
				{
					player.playerUI.ExitFade();
				}
			}

			// Clears tracks, then runs each subscribed instance's ExitGameHandler.
			ExitGame();
			
			TimeController.state = TimeState.NORMAL;

			// Main menu loads and pads unfreeze only after 0.25 s of unscaled time.
			this.AInvokeUnscaled(delegate {
				SingletonBehaviour<ScenesController>.instance.PureLoadMainMenuScene();
				SingletonBehaviour<GlobalAssets>.instance.gamePadFactory.UnfreezePads();
			}, delay: 0.25f);
		}

		/// <summary>
		/// A player without a points collector is skipped.
		/// </summary>
		private void ExitGameHandler()
		{
			if (player.pointsCollector != null)
				player.pointsCollector.Stop();
		}

		/// <summary>
		/// Rebinds the rank widgets every frame and keeps summary ranks current while the game is
		/// over.
		/// </summary>
		void LateUpdate()
		{
			if (Application.isPlaying)
			{
				m_HudRanks.BindData();

				if (m_player != null && m_player.states.IsGameOver)
				{
				 	m_SummaryRanks.UpdateData(GameplayRanksInfo.Data);
				}

				if (inputDelay < 10f)
				{
					inputDelay += GlobalTimer.realDeltaTime;
				}
			}
		}

		private void RankChangedHandler(int playerId, int score, bool isGhost)
		{
			m_HudRanks.BindData();

			if (m_player.states.IsGameOver)
			{
				m_SummaryRanks.UpdateData(GameplayRanksInfo.Data);
			}
		}

		/// <summary>
		/// Each setup handler rebuilds both rank widgets from GameplayRanksInfo.Data, filled by the
		/// static setup before it fired.
		/// </summary>
		private void MultiPlayerSetHandler(List<Player> players)
		{
			m_HudRanks.SetupMulti(GameplayRanksInfo.Data);
			m_SummaryRanks.SetupMulti(GameplayRanksInfo.Data);
		}

		private void SinglePlayerSetHandler(Player player, int topScore, int[] scores, bool useGohost)
		{
			m_HudRanks.SetupSingle(GameplayRanksInfo.Data);
			m_SummaryRanks.SetupSingle(GameplayRanksInfo.Data);
		}

		private void BoardPlayerSetHandler(Player player, BoardUser oponent)
		{
			m_HudRanks.SetupBoard(GameplayRanksInfo.Data);
			m_SummaryRanks.SetupBoard(GameplayRanksInfo.Data);
		}

		private void UpdateSummaryRanks()
		{
			m_SummaryRanks.UpdateData(GameplayRanksInfo.Data);
		}

		protected override void Update()
		{
			base.Update();

			if (Application.isPlaying)
			{
				// Blur shows when there is no player or any overlay panel is up.
				m_BlurPanel.SetActivateWithRedundantCheck(player == null || m_EndGamePanel.IsActivated || m_GameplayMenu.IsActivated || m_WaitingForPlayers.IsActivated);

				if (m_BlurPanel.gameObject.activeSelf && m_CameraSettingsPanel.gameObject.activeInHierarchy && m_CameraSettingsPanel.IsActivated)
				{
					// Eases by realDeltaTime * 5, about 0.083 of the remaining gap per frame at 60
					// fps.
					m_OverlayGray.color = Color.Lerp(m_OverlayGray.color, overlayCameraSettingsColor, GlobalTimer.realDeltaTime * 5);
				}
				else 
				{
					m_OverlayGray.color = Color.Lerp(m_OverlayGray.color, overlayGrayColor, GlobalTimer.realDeltaTime * 5);
				}


				// Shown only while this player warms up and is playing.
				bool st = player != null && player.states.isWarmaping && player.states.isCurrentlyPlaying;

				m_WarmUpPanel.SetActivateWithRedundantCheck(st);

				if (st)
				{

					string str = string.Empty;

					// Rounded up, e.g. 2.3 s shows 3; at 0 or less the text is not written and
					// keeps its last number.
					int ceil = Mathf.CeilToInt(player.playerCar.vpWarmUp.warmUpTimeLeft);
					if (ceil > 0)
					{
						str = ceil.ToString();
						m_WarmUpTimeText.text = str;
					}

				}

			}
		}

		/// <summary>
		/// Static, so one exit blocks every HUDController; this class never resets it.
		/// </summary>
		public static bool exitProcess = false;
	}
}
