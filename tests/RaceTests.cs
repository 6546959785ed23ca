// A race from the main menu to its result through the host as a user drives it (the level scene, the baked car, the
// track, scoring, the finish, pause, split screen, the chase camera), then the reward and timing rules it rests on.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using DriftHost;
using Gameplay;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStandardAssets.Cameras;
using Xunit;

namespace DriftTests
{
	public class RaceTests : EngineTest
	{
		readonly StringWriter output = new StringWriter();
		Commands commands;

		static Gameplay.Player Player(int id = 0)
		{
			return GameplayController.MapPlayer(id);
		}

		void Run(params string[] lines)
		{
			foreach (string line in lines)
				commands.Run(line);
		}

		string Show()
		{
			output.GetStringBuilder().Clear();
			Run("show");
			RaceStatus.Show(output);
			return output.ToString();
		}

		/// <summary>Boots to the main menu and plugs in pads (the first is player 0's, the next ones join).</summary>
		void Boot(int pads = 0)
		{
			StartHost();
			commands = new Commands(output);
			StepUntilScene("Main Menu", 900);
			EngineHost.Step(30);
			for (int i = 0; i < pads; i++)
				Run("connect pad");
		}

		/// <summary>
		/// What the play lobby's Play does for a level (the game's own calls, to pick any level and mode at once): the
		/// modes, the players in the game, the level, the load.
		/// </summary>
		Level Play(CareerMode mode, int levelIndex, GameplayMode gameplay = GameplayMode.SinglePlayer)
		{
			CareerModeManager.careerMode = mode;
			GameplayModeManager.gameplayMode = gameplay;
			foreach (Gameplay.Player player in GameplayController.players)
				player.inGame = gameplay == GameplayMode.Splitscreen || player.playerId == 0;
			Level level = GameData.Levels.Where(l => l.careerMode == mode).ElementAt(levelIndex);
			LevelsManager.instance.currentLevel = level;
			ScenesController.instance.LoadLevelScene();
			StepUntilScene(level.sceneName, 900);
			return level;
		}

		void Drive(int frames, int player = 0)
		{
			Drive(commands, frames, player);
		}

		[Fact]
		public void PlayLoadsTheLevelWithTheMenusPlayerAndBakedCarAtTheStartThenTheWarmUpCountsDown()
		{
			Boot();
			Gameplay.Player player = Player();
			Run("click Play", "click Start");
			StepUntilScene("Parking Area", 900);

			Assert.Equal(GameData.Levels.First(l => l.careerMode == CareerMode.CircuitDrift), LevelsManager.instance.currentLevel);
			Assert.Same(player, Player());
			Assert.False(GameplayTempNS.CarCacheManager.carLoadedWithoutMainMenu);
			DZVehicleController car = player.playerCar.vehicleControler;
			Assert.Equal(new[] { "wheel FrontLeft", "wheel FrontRight", "wheel RearLeft", "wheel RearRight" },
				car.GetComponentsInChildren<Transform>().Select(t => t.name).Where(n => n.StartsWith("wheel ")).OrderBy(n => n));
			TrackController track = GlobalAssets.instance.TracksContainer.Track;
			Assert.True(Vector3.Distance(track.StartPoint - 6f * track.StartPointForward, car.transform.position) < 0.5f);
			Assert.Equal(GameplayState.WarmUp, player.states.gameplayState);
			Run("frames 5");
			Assert.Contains("text Countdown: 3", Show());

			Run("frames 200");
			Assert.Equal(GameplayState.InGame, player.states.gameplayState);
			Assert.DoesNotContain("Countdown", Show());
		}

		[Fact]
		public void TypedThrottleAndSteerDriveTheCarUpTheGearsIntoADriftWithTheEngineSoundFollowing()
		{
			Boot();
			Play(CareerMode.CircuitDrift, 0);
			Gameplay.Player player = Player();
			Run("frames 200", "axis Throttle 1", "frames 240");

			PlayerCar.RigInfo rig = player.playerCar.rigInfo;
			Assert.True(rig.speedKMPH > 60f && rig.gearBox >= 2, rig.speedKMPH + " km/h in gear " + rig.gearBox);
			Assert.True(player.playerCar.gameObject.transform.position.z > 20f);
			Assert.False(player.states.inDrift);

			Run("axis Steer 1", "frames 90");
			Assert.True(player.states.inDrift);
			Assert.True(player.stats.driftAngle > GameplayBalance.instance.minDriftAngle);
			var sound = player.playerCar.gameObject.GetComponentInChildren<EngineSound>();
			Assert.Equal(player.playerCar.vehicleControler.data.Get(1)[1] / 1000f, sound.rmp, 0);
		}

		[Fact]
		public void CheckpointsAddTimeAndCountLapsWhileTheMarkersAheadShowOnThePlayersLayer()
		{
			Boot();
			Play(CareerMode.CircuitDrift, 0);
			Gameplay.Player player = Player();
			Run("frames 200");
			float timeAtStart = player.stats.timeLeft;
			Drive(60);
			GameObject[] markers = Object.FindObjectsOfType<Transform>().Where(t => t.name == "Track Point").Select(t => t.gameObject).ToArray();
			Assert.NotEmpty(markers);
			Assert.All(markers, m => Assert.Equal(LayerMask.NameToLayer("Player_1"), m.layer));

			Drive(60 * 20);
			Assert.Equal(1, player.stats.lap);
			Assert.True(player.stats.timeLeft > timeAtStart, "time left " + player.stats.timeLeft);
			string show = Show();
			Assert.Matches(@"text Checkpoint Score: \d{4}/[+-]\d{4}", show);
			Assert.Contains("stars Stars: 2/3", show);
		}

		[Fact]
		public void DriftingOnTheLineScoresWhileTheDashboardShowsSpeedGearAndScore()
		{
			Boot();
			Play(CareerMode.Tracks, 0);
			Gameplay.Player player = Player();
			Run("frames 190");
			Assert.Equal(GameplayState.Inication, player.states.gameplayState);
			Assert.Equal(1000f, player.stats.score);

			Run("frames 300");
			Assert.Equal(LifeState.Consuming, player.states.lifeState);
			Assert.True(player.stats.score < 1000f, "score " + player.stats.score);

			Drive(60 * 8);
			Assert.Equal(LifeState.Recovering, player.states.lifeState);
			Assert.True(player.stats.score > 1000f, "score " + player.stats.score);
			string show = Show();
			PlayerCar.RigInfo rig = player.playerCar.rigInfo;
			Assert.Equal(player.stats.score, int.Parse(Regex(@"text Score: (\d+)").Match(show).Groups[1].Value), 10f);
			Assert.Contains("text Gear: " + rig.gearBox, show);
			Assert.Equal((int)(rig.speedMPS * PlayerCar.RigInfo.mps_to_mph), int.Parse(Regex(@"text Speed: (\d+)").Match(show).Groups[1].Value));
			Assert.Matches(@"race player 0: InGame, .* \d{4} rpm, gear " + rig.gearBox, show);
		}

		[Fact]
		public void TimeRunningOutEndsTheRaceWithItsResultAndRestartStartsItAgain()
		{
			Boot();
			Level level = Play(CareerMode.CircuitDrift, 0);
			Gameplay.Player player = Player();
			Run("frames 200", "axis Throttle 1", "frames 120", "axis Throttle 0", "frames 1800");

			Assert.Equal(GameplayState.EndOfTime, player.states.gameplayState);
			string show = Show();
			Assert.Contains("text End Of Time Title: TIME OUT", show);
			Assert.Contains("result player 0: score 0", show);
			Assert.Equal(new[] { 1, 0, 0, 0 }, new LevelStatistic(level, player).starsBuckets);

			Run("frames 60", "click Restart", "frames 10");
			Assert.Equal(GameplayState.WarmUp, player.states.gameplayState);
			Assert.Equal(30f, player.stats.timeLeft);
			Assert.Contains("text Countdown: ", Show());
		}

		[Fact]
		public void FinishingTheTrackPaysStarsCashAndReputationThatExitShowsInTheMenuWithTheNextSeasonOpen()
		{
			Boot();
			Gameplay.Player player = Player();
			player.reputation.Add(400);
			Level next = GameData.Levels.First(l => l.careerMode == CareerMode.Tracks && l.lockedInDefault);
			Assert.False(next.GetStats(player).unlocked);
			Level level = Play(CareerMode.Tracks, 0);
			Run("frames 200");
			Drive(60 * 30);

			Assert.Equal(GameplayState.Success, player.states.gameplayState);
			GameplayEntry result = level.GetStats(player).lastEntry;
			Assert.True(result.star >= 1, "stars " + result.star);
			int cash = 1500 + Enumerable.Range(1, result.star).Sum(level.RewardByStar);
			Assert.Equal(cash, player.cash.value);
			Assert.Equal(400 + 100 * result.star, player.reputation.value);
			Assert.Contains("text Success Title: FINISHED", Show());

			Run("frames 60", "click Exit", "frames 400");
			string menu = Show();
			Assert.Contains("scene: Main Menu", menu);
			Assert.Contains("text Cash: " + cash, menu);
			Assert.Contains("text Reputation: " + player.reputation.value, menu);
			Assert.True(next.GetStats(player).unlocked);
		}

		/// <summary>
		/// A Tracks race finished from the lobby records its ghost and saves it beside the level; with the lobby's
		/// ghost switch on, the next race on that level races against it.
		/// </summary>
		[Fact]
		public void AFinishedTracksRaceSavesItsGhostWhichTheNextRaceInGhostModeRacesAgainst()
		{
			Boot();
			Run("click Play", "click Tracks", "click Start");
			Level level = LevelsManager.instance.currentLevel;
			StepUntilScene(level.sceneName, 900);
			Run("frames 200");
			Drive(60 * 30);
			Assert.Equal(GameplayState.Success, Player().states.gameplayState);
			Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, level.levelName + ".gd")));

			Run("frames 60", "click Exit", "frames 400", "click Play", "click Tracks", "click Ghost", "click Start");
			StepUntilScene(level.sceneName, 900);
			Assert.Equal(GameplayMode.Ghost, GameplayModeManager.gameplayMode);
			Assert.True(GhostController.Enabled);
			Run("frames 200", "axis Throttle 1", "frames 60");
			Transform ghostCar = SceneKit.Get<GhostData>(GhostController.instance, "Player").transform.GetChild(0);
			Assert.True(ghostCar.gameObject.activeInHierarchy);
			Assert.True(ghostCar.position.z > 5f, ghostCar.position.ToString());
		}

		[Fact]
		public void PauseStopsTimeUntilResumeAndRestartFromThePauseMenuStartsAgain()
		{
			Boot();
			Play(CareerMode.CircuitDrift, 0);
			Gameplay.Player player = Player();
			Run("frames 200", "axis Throttle 1", "frames 60", "press Start_Button", "frames 30");

			Assert.Equal(0f, Time.timeScale);
			Assert.Contains("panel Pause Menu", Show());
			float timeLeft = player.stats.timeLeft;
			Vector3 position = player.playerCar.gameObject.transform.position;
			Run("press UICancel", "frames 120");
			Assert.Equal(timeLeft, player.stats.timeLeft);
			Assert.Equal(position, player.playerCar.gameObject.transform.position);
			Assert.Contains("panel Pause Menu", Show()); // back without a pad leaves the pause menu open

			Run("click Resume", "frames 40");
			Assert.Equal(1f, Time.timeScale);
			Assert.Equal(GameplayState.InGame, player.states.gameplayState);
			Assert.True(player.stats.timeLeft < timeLeft);

			Run("press Start_Button", "frames 60", "click Restart", "frames 10");
			Assert.Equal(GameplayState.WarmUp, player.states.gameplayState);
		}

		[Fact]
		public void TwoPlayersWithPadsRaceInSplitScreenEachWithHisCarCameraAndDashboard()
		{
			Boot(2);
			Assert.Equal(2, GameplayController.players.Count);
			Run("click Play", "click SplitScreen", "click Start");
			StepUntilScene("Parking Area", 900);
			Run("frames 200");
			Drive(240, 1);

			Vector3 first = Player(0).playerCar.gameObject.transform.position;
			Vector3 second = Player(1).playerCar.gameObject.transform.position;
			Assert.True(Vector3.Distance(first, second) > 20f);
			Camera[] cameras = { Player(0).playerCamera.carCamera, Player(1).playerCamera.carCamera };
			Assert.Equal(new[] { new Rect(0f, 0f, 0.5f, 1f), new Rect(0.5f, 0f, 0.5f, 1f) }, cameras.Select(c => c.rect));
			Assert.True(cameras[0].GetComponent<AudioListener>().enabled && !cameras[1].GetComponent<AudioListener>().enabled);
			Assert.Equal(2, Regex("panel HUD Screen").Matches(Show()).Count);
			Assert.Contains("race player 1: InGame", Show());
		}

		/// <summary>In a split-screen Freestyle race (its level opened with reputation) each car starts at the level's start plus its own offset.</summary>
		[Fact]
		public void SplitScreenFreestyleCarsStartEachAtItsOwnOffsetFromTheLevelsStart()
		{
			Boot(2);
			Run("click Debug", "click AddReputation", "press UICancel", "click Play", "click Freestyle", "click SplitScreen", "click Start");
			StepUntilScene(LevelsManager.instance.currentLevel.sceneName, 900);
			Run("frames 5");

			Vector3[] offsets = Player(0).playerCar.startPositionOffsets;
			Quaternion rotation = LevelsManager.instance.currentLevel.startPosition.rotation;
			Vector3 apart = Player(1).playerCar.gameObject.transform.position - Player(0).playerCar.gameObject.transform.position;
			Assert.True(Vector3.Distance(rotation * (offsets[1] - offsets[0]), apart) < 0.1f, apart.ToString());
		}

		/// <summary>
		/// With manual shifting chosen in the settings the pad's gear buttons shift; its time shift button
		/// slows time in a race until it is pressed again.
		/// </summary>
		[Fact]
		public void ManualGearsFollowTheGearButtonsAndTimeShiftSlowsTimeUntilPressedAgain()
		{
			Boot();
			Run("click Settings", "click Gameplay", "click Shifting", "click Back", "click Play", "click Start");
			StepUntilScene(LevelsManager.instance.currentLevel.sceneName, 900);
			Run("frames 200", "axis Throttle 1", "frames 60");
			var gears = new List<int> { Player().playerCar.rigInfo.gearBox };
			foreach (string button in new[] { "Gear_Up", "Gear_Up", "Gear_Down" })
			{
				Run("press " + button);
				gears.Add(Player().playerCar.rigInfo.gearBox);
			}
			Assert.Equal(new[] { 1, 2, 3, 2 }, gears);

			Run("press Time_Shift", "frames 60");
			Assert.Equal(0.45f, Time.timeScale, 2);
			Run("press Time_Shift", "frames 60");
			Assert.Equal(1f, Time.timeScale, 2);
		}

		[Fact]
		public void DrivingStraightOnCrossesTheDirtIntoTheWallWithItsSparksAndTheWheelsDirtRoadAndCollisionEffects()
		{
			Boot();
			Run("click Play", "click Start");
			StepUntilScene("Parking Area", 900);
			Run("connect wheel");
			LogitechGSDK.WheelRecord wheel = LogitechGSDK.Wheel(0);
			ParticleSystem sparks = Object.FindObjectOfType<SparkPatticleEmitter>().GetComponent<ParticleSystem>();
			try
			{
				Run("frames 200", "axis Throttle 1");
				for (int i = 0; i < 60 && wheel.dirtRoadPercentage <= 0; i++)
					Run("frames 5");
				Assert.Contains("dirt road " + wheel.dirtRoadPercentage + "%", Show());
				Assert.True(wheel.dirtRoadPercentage > 30 && sparks.particleCount == 0, wheel.dirtRoadPercentage + "% dirt road");

				int hits = wheel.frontalCollisionCount;
				for (int i = 0; i < 60 && wheel.frontalCollisionCount == hits; i++)
					Run("frames 5");
				Assert.True(sparks.particleCount > 0);
				Assert.Contains("wheel 0 force feedback: collisions " + (hits + 1) + " (last 80%), dirt road -1%", Show());
				Assert.Equal(0f, Player().playerCar.rigInfo.speedKMPH, 0);
			}
			finally
			{
				LogitechGSDK.SetConnected(0, false, true);
			}
		}

		/// <summary>The pause menu's debug panel hides the race's car and shows it again, sets a graphics preset and closes.</summary>
		[Fact]
		public void TheDebugPanelInARaceHidesAndShowsTheCarAndSetsAGraphicsPreset()
		{
			Boot();
			Run("click Play", "click Start");
			StepUntilScene(LevelsManager.instance.currentLevel.sceneName, 900);
			Run("frames 200", "press Start_Button", "click Debug", "option HidePlayerCars true", "option HidePlayerCars");
			Assert.False(Player().playerCar.gameObject.activeSelf);
			Assert.EndsWith("option HidePlayerCars = True\n", output.ToString().Replace("\r", ""));
			Run("option HidePlayerCars true", "option ExtremeGraphics");
			Assert.True(Player().playerCar.gameObject.activeSelf);
			Assert.DoesNotContain("failed", output.ToString());
			Assert.Contains("camera player 0: post-processing", Show());
			// Its Close, or the pad's back, closes it and leaves the pause menu.
			foreach (string close in new[] { "click Close", "press UICancel" })
			{
				Run("click Debug", close);
				string shown = Show();
				Assert.DoesNotContain("debug panel: open", shown);
				Assert.Contains("panel Pause Menu", shown);
			}
		}

		static System.Text.RegularExpressions.Regex Regex(string pattern)
		{
			return new System.Text.RegularExpressions.Regex(pattern);
		}

		[Fact]
		public void TheChaseCameraFollowsTheCarFromBehindAndAbove()
		{
			Boot();
			Play(CareerMode.CircuitDrift, 0);
			Run("frames 200");
			Drive(300);

			Transform car = Player().playerCar.gameObject.transform;
			var rig = (AutoCam)AbstractTargetFollower.instance;
			Assert.True(car.position.magnitude > 50f && Vector3.Distance(rig.transform.position, car.position) < 12f, car.position + " " + rig.transform.position);
			Transform camera = Player().playerCamera.carCamera.transform;
			Assert.True(camera.localPosition.y >= 5f && camera.localPosition.z < 0f && camera.position.y > car.position.y + 4f, camera.localPosition.ToString());
		}

		// ---- The rules a race rests on ----

		[Fact]
		public void StarsCashAndReputationArePaidOnlyForImprovementsAndOpenTheNextSeasonOnce()
		{
			Boot();
			Gameplay.Player player = Player();
			Level level = GameData.Levels.First(l => l.careerMode == CareerMode.Tracks);
			Level next = GameData.Levels.First(l => l.careerMode == CareerMode.Tracks && l.lockedInDefault);
			LevelStatistic stats = level.GetStats(player);
			var run = new GameObject("run").AddComponent<PointsCollector>();

			stats.RecordNewGameplayEntry(2100, 40f, run);
			Assert.Equal(new[] { 2, 2500, 200 }, new[] { stats.lastEntry.star, stats.lastEntry.coinsCollected, stats.lastReputationGainedInCurrentSession });
			stats.RecordNewGameplayEntry(1500, 40f, run);
			Assert.Equal(new[] { 1, 0, 0, 2100 }, new[] { stats.lastEntry.star, stats.lastEntry.coinsCollected, stats.lastReputationGainedInCurrentSession, stats.bestEntry.score });
			Assert.False(next.GetStats(player).unlocked);
			stats.RecordNewGameplayEntry(3300, 40f, run);
			Assert.Equal(new[] { 3, 10000, 100 }, new[] { stats.lastEntry.star, stats.lastEntry.coinsCollected, stats.lastReputationGainedInCurrentSession });
			Assert.Equal(new[] { 1500 + 12500, 300 }, new[] { player.cash.value, player.reputation.value });
			Assert.Equal(new[] { 0, 1, 1, 1 }, stats.starsBuckets);

			// A three-star best opens the bonus goals for the next runs: they pay once a run earns a star.
			stats.ComputeStatsBeforeGameplay();
			Assert.True(stats.bonusEventsUnlockedBeforeGameplay);
			stats.RecordNewGameplayEntry(0, 40f, run);
			Assert.Equal(0, stats.lastEntry.coinBonus);
			Assert.Equal(3, stats.lastEntry.additionalData.scoredBonusEvents.Length);
		}

		[Fact]
		public void TheTimeLimitComesFromTheLevelAndEachCheckpointAddsLessAsTheRaceGoesOn()
		{
			var balance = new GameObject("balance").AddComponent<GameplayBalance>();
			Assert.Equal(25f, balance.EvaluateZone(100f, 0f, 0f), 3);
			Assert.Equal(12.5f, balance.EvaluateZone(100f, 10f, 0f), 3);
			Assert.Equal(27.5f, balance.EvaluateZone(100f, 0f, 0.1f), 3);
			Assert.Equal(45f, balance.EvaluateTrack(40f, 0f), 3);

			Boot();
			Play(CareerMode.Tracks, 1);
			Assert.Equal(55f, Player().stats.timeLeft);
		}

		public class Calls : DispatchProxy
		{
			public readonly List<string> names = new List<string>();

			protected override object Invoke(MethodInfo method, object[] args)
			{
				names.Add(method.Name);
				return null;
			}
		}

		[Fact]
		public void AnAchievementRuleFiresOnceWhenReputationFromRacesCrossesItsThreshold()
		{
			var achievements = DispatchProxy.Create<IAchievements, Calls>();
			var stats = new DriftStats(PreffsController.GetNewPreffsController(), achievements, DispatchProxy.Create<IStats, Calls>());
			stats.UpdateReputation(3000);
			stats.UpdateReputation(900);
			Assert.DoesNotContain("UnlockProfessionalAchievement", ((Calls)(object)achievements).names);
			stats.UpdateReputation(300);
			stats.UpdateReputation(300);
			Assert.Equal(1, ((Calls)(object)achievements).names.Count(n => n == "UnlockProfessionalAchievement"));
			Assert.DoesNotContain("UnlockRespectAchievement", ((Calls)(object)achievements).names);
		}
	}
}
