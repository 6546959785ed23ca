// Ghosts, the online rival and the leaderboards (issue 7, jobs 15-17) through the host: the ghost recorded at a race's
// end and saved beside the level, the PHP server stand-in taking the upload and giving a rival's car and ghost back,
// Steam's leaderboards in the lobby's tables; then the rules of the ghost file and the rival choice.
using System.IO;
using System.Linq;
using DriftHost;
using Gameplay;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace DriftTests
{
	public abstract class OnlineTest : EngineTest
	{
		protected readonly StringWriter output = new StringWriter();
		protected Commands commands;

		protected void Start()
		{
			StartHost();
			commands = new Commands(output);
			Run("key Space", "frames 300");
		}

		protected void Run(params string[] lines)
		{
			foreach (string line in lines)
				commands.Run(line);
		}

		protected string Show()
		{
			output.GetStringBuilder().Clear();
			commands.Run("show");
			return output.ToString();
		}

		protected static Level TracksLevel()
		{
			Level level = GameData.Levels.First(l => l.careerMode == CareerMode.Tracks);
			LevelsManager.instance.currentLevel = level;
			CareerModeManager.careerMode = CareerMode.Tracks;
			return level;
		}

		// What ScenesController hands the ghost controller before a race (Player.GetCarCustomization is internal).
		protected static string CarSettings()
		{
			return (string)typeof(Player).GetMethod("GetCarCustomization", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
				.Invoke(GameplayController.players[0], null);
		}

		/// <summary>What the race does with the player's car: records it from the start and stops at the finish.</summary>
		protected static Transform RecordRun(int score, bool newBest)
		{
			var car = new GameObject("Player Car").transform;
			foreach (string wheel in new[] { "FrontLeft", "FrontRight", "RearLeft", "RearRight" })
				new GameObject("wheel " + wheel).transform.SetParent(car, false);
			GhostController ghosts = GhostController.instance;
			ghosts.CarSettingsData = CarSettings();
			ghosts.Setup(car);
			ghosts.Record();
			for (int i = 0; i < 120; i++)
			{
				car.position = new Vector3(0f, 0f, i * 0.5f);
				ghosts.RecordScore = (ushort)(i * 10);
				EngineHost.Step(1);
			}
			ghosts.StopRecord(score, newBest);
			return car;
		}

	}

	public class OnlineTests : OnlineTest
	{
		[Fact]
		public void AGhostIsKeptOnlyWhenTheRunIsANewBest()
		{
			Start();
			Level level = TracksLevel();
			RecordRun(900, false);
			Assert.False(File.Exists(Path.Combine(Application.persistentDataPath, level.levelName + ".gd")));
			string settings;
			byte[] data = new byte[0];
			Assert.False(LocalSaveLoad.Load(ref data, level.levelName, out settings));
			RecordRun(1500, true);
			Assert.True(LocalSaveLoad.Load(ref data, level.levelName, out settings));
			Assert.Equal(CarSettings(), settings);
			Assert.True(data.Length > 0);
		}

		[Fact]
		public void Job17_TheLobbyTablesShowTheSteamScoresOfTheSelectedLevel()
		{
			Start();
			Level level = GameData.Levels.First(l => l.careerMode == CareerMode.CircuitDrift);
			LeaderboardsProxy.instance.UploadLeaderboardScore(level.levelPreffName, 4321, new[] { 75, 2, 310 });
			Run("frames 10", "click Play", "click Leaderboards", "frames 120");
			string shown = Show();
			Assert.Contains("panel GlobalTable", shown);
			Assert.Contains("text Score: 4321", shown);
			Run("click Friends", "frames 120");
			shown = Show();
			Assert.Contains("panel FriendsTable", shown);
			Assert.Contains("text Score: 4321", shown);
		}
		[Fact]
		public void Job17_TheTableScrollsThroughMoreScoresThanRowsAndReloadsWhenAPlayerLeaves()
		{
			Level level = GameData.Levels.First(l => l.careerMode == CareerMode.CircuitDrift);
			// Twelve players' scores on Steam's board (kept in its stand-in's store), more than the table's rows.
			File.WriteAllLines(Path.Combine(Application.persistentDataPath, "steam_userstats.txt"), Enumerable.Range(1, 12)
				.Select(i => "entry\t" + level.levelPreffName + "\t" + (900 + i) + "\t" + (1000 + i) + "\t" + i + "\t75,2,310\tRacer" + i));
			Start();
			Run("connect pad", "connect pad", "frames 10", "click Play", "click Leaderboards", "frames 120");
			Assert.Contains("text Score: 1012", Show());
			for (int i = 0; i < 6; i++)
				Run("click NextRow", "frames 10");
			string shown = Show();
			Assert.Contains("text Score: 1001", shown);
			Assert.DoesNotContain("text Score: 1012", shown);
			// The reload goes to the Xbox services, offline on the Steam path: the open table keeps its rows.
			Run("disconnect 1", "frames 60");
			Assert.Single(GameplayController.players);
			shown = Show();
			Assert.Contains("panel GlobalTable", shown);
			Assert.Contains("text Score: 1001", shown);
		}
		[Fact]
		public void Job17_OnTheXboxPathTheReloadFillsTheTableFromTheLiveServicesReply()
		{
			// The native LiveServices stand-in answers from ./LiveServices/<leaderboard>.json (its getenv misses .NET's env).
			string replies = Path.Combine(Directory.GetCurrentDirectory(), "LiveServices");
			ConsoleUtils.ConsoleUtilsManager.OnlineState = ConsoleUtils.XboxOneOnlineState.ConnectedToInternet;
			try
			{
				Start();
				Level level = GameData.Levels.First(l => l.careerMode == CareerMode.CircuitDrift);
				var xbox = XboxDataPlatformAndLiveServices.instance;
				Directory.CreateDirectory(replies);
				File.WriteAllText(Path.Combine(replies, xbox.GetLeaderboardNameFromTrack(level.levelPreffName) + ".json"),
					"{\"leaderboardInfo\":{\"totalCount\":1,\"columnDefinition\":{\"statName\":\"" + xbox.GetStatisticNameFromTrackName(level.levelPreffName)
					+ "\"}},\"userList\":[{\"gamertag\":\"XboxRacer\",\"xuid\":\"42\",\"rank\":1,\"value\":777,"
					+ "\"valuemetadata\":\"{\\\"Scores\\\":777,\\\"Laps\\\":3,\\\"DriftTimeInSeconds\\\":75,\\\"HorsePower\\\":310}\"}]}");
				Run("connect pad", "connect pad", "frames 10", "click Play", "click Leaderboards", "frames 60", "disconnect 1", "frames 60");
				string shown = Show();
				Assert.Contains("text Name: XboxRacer", shown);
				Assert.Contains("text Score: 777", shown);
			}
			finally
			{
				ConsoleUtils.ConsoleUtilsManager.OnlineState = ConsoleUtils.XboxOneOnlineState.NotConnectedToInternet;
				if (Directory.Exists(replies))
					Directory.Delete(replies, true);
			}
		}
	}

	public class OnlineServerTests : OnlineTest, IClassFixture<PhpServerFixture>
	{
		readonly PhpServerFixture server;

		public OnlineServerTests(PhpServerFixture server)
		{
			this.server = server;
			System.Environment.SetEnvironmentVariable("PHP_STANDIN_URL", server.Url);
		}

		[Fact]
		public void Job16_AFinishedRunIsUploadedAndTheMultiplayerPanelRacesARivalWithANearScore()
		{
			Start();
			Level level = TracksLevel();
			// What the Steam Web API's answer sets (that address is not reached here).
			GameplayController.mainPlayer.profile.PictureUrl = new System.Uri(server.Url + "avatars/me.png");
			RecordRun(1500, true);
			EngineHost.Step(5);
			PHPBinding php = PHPBinding.instance;
			string found = null;
			php.FetchOponents("0", 1500, 0, (int)level.levelType, level.GetTrackId(), (ok, text, data) => found = text, null);
			EngineHost.Step(2);
			Assert.Contains("|" + GameplayController.mainPlayer.profile.GameDisplayName + "|1500|", found);

			// A rival from another machine uploads its run with a score nearer to the player's best (none yet).
			byte[] ghost = new byte[0];
			string settings;
			LocalSaveLoad.Load(ref ghost, level.levelName, out settings);
			php.AddOrUpdateUser("rival", "Rival", "English", server.Url + "avatars/rival.png", 300, (ok, id, data) =>
				php.UpdateScore(id.Trim(), (int)level.levelType, level.GetTrackId(), 300, ghost, settings, (ok2, text, data2) => { }));
			EngineHost.Step(5);

			// Multiplayer is a mode of the Tracks career; a level tile selected in it opens the rival panel.
			Run("click Play", "click Tracks", "click Multiplayer");
			// What the level tile calls when it is selected.
			Object.FindObjectOfType<LannoRen.Functionality.PlayLobbyPanel>().OnLevelIconSelected(level);
			Run("frames 60");
			string shown = Show();
			Assert.Contains("text RivalName: Rival", shown);
			Assert.Contains("text RivalScore: 300", shown);
			BoardUser rival = GhostController.instance.Rival;
			Assert.Equal(settings, rival.Settings);
			Assert.Equal(ghost, rival.Data);
			Assert.True(GhostController.OnlineGame);
		}

		[Fact]
		public void Job16_AFinishedTracksRaceUploadsWithTheAvatarAddressOfTheSteamWebApi()
		{
			Start();
			Run("click Play", "click Tracks", "click Start");
			Level level = LevelsManager.instance.currentLevel;
			StepUntilScene(level.sceneName, 900);
			Run("frames 200");
			// Driven as README says: toward where the road goes 20 m ahead, at about 95 km/h, to the last checkpoint.
			Gameplay.Player player = GameplayController.mainPlayer;
			for (int f = 0; f < 60 * 40 && !player.states.IsGameOver; f += 5)
			{
				float offLine, road = RaceStatus.RoadAhead(player, out offLine);
				Run(string.Format(System.Globalization.CultureInfo.InvariantCulture, "axis Steer {0:0.00}", Mathf.Clamp(road / 10f, -1f, 1f)),
					player.playerCar.rigInfo.speedKMPH < 95f ? "axis Throttle 1" : "axis Throttle 0.2", "frames 5");
			}
			Assert.Contains("text Success Title: FINISHED", Show());
			int score = level.GetStats(player).lastEntry.score;

			// The server's row of the run: the score and the avatar address the Steam web API stand-in answered.
			string found = string.Empty;
			for (int i = 0; i < 50 && !found.Contains("|" + score + "|"); i++)
			{
				found = null;
				PHPBinding.instance.FetchOponents("0", score, 0, (int)level.levelType, level.GetTrackId(), (ok, text, data) => found = text ?? string.Empty, null);
				for (int wait = 0; wait < 200 && found == null; wait++)
				{
					System.Threading.Thread.Sleep(5);
					EngineHost.Step(1);
				}
				found = found ?? string.Empty;
			}
			Assert.Contains("|" + player.profile.GameDisplayName + "|" + score + "|" + server.Url + "avatars/" + Steamworks.SteamUser.GetSteamID().m_SteamID + "_full.jpg", found);
		}
	}
}
