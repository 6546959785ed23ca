// Ghosts, the online rival and the leaderboards through the host: the ghost recorded at a race's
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
	}

	public class OnlineTests : OnlineTest
	{
		[Fact]
		public void TheLobbyTablesShowTheSteamScoresOfTheSelectedLevel()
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
		public void TheTableScrollsThroughMoreScoresThanRowsAndReloadsWhenAPlayerLeaves()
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
		public void OnTheXboxPathTheReloadFillsTheTableFromTheLiveServicesReply()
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

		/// <summary>A Tracks race from the lobby driven to its last checkpoint.</summary>
		Level FinishATracksRace()
		{
			Run("click Play", "click Tracks", "click Start");
			Level level = LevelsManager.instance.currentLevel;
			StepUntilScene(level.sceneName, 900);
			Run("frames 200");
			Drive(commands, 60 * 40);
			Assert.Contains("text Success Title: FINISHED", Show());
			return level;
		}

		/// <summary>Steps frames, giving the server stand-in time (the game's WWW is real HTTP), until done or maxFrames.</summary>
		static void StepWhileWaiting(System.Func<bool> done, int maxFrames)
		{
			for (int wait = 0; wait < maxFrames && !done(); wait++)
			{
				System.Threading.Thread.Sleep(5);
				EngineHost.Step(1);
			}
		}

		/// <summary>A call to the server stand-in, waited for.</summary>
		static string Ask(System.Action<PHPBinding.ServerEventHandler> call)
		{
			string reply = null;
			call((ok, text, data) => reply = text ?? string.Empty);
			StepWhileWaiting(() => reply != null, 400);
			return reply;
		}

		/// <summary>
		/// A finished Tracks race uploads score, car and ghost with the avatar address the Steam web API answered;
		/// the Multiplayer lobby then offers another player's run near that score as the rival, never the player's own, with his picture.
		/// </summary>
		[Fact]
		public void AFinishedRaceIsUploadedWithItsAvatarAndTheLobbyOffersAnotherPlayerAsRival()
		{
			Start();
			Level level = FinishATracksRace();
			Gameplay.Player player = GameplayController.mainPlayer;
			int score = level.GetStats(player).lastEntry.score;
			PHPBinding php = PHPBinding.instance;
			string found = string.Empty;
			for (int i = 0; i < 20 && !found.Contains("|" + score + "|"); i++)
				found = Ask(done => php.FetchOponents("0", score, 0, (int)level.levelType, level.GetTrackId(), done, null));
			Assert.Contains("|" + player.profile.GameDisplayName + "|" + score + "|" + server.Url + "avatars/" + Steamworks.SteamUser.GetSteamID().m_SteamID + "_full.jpg", found);

			// A rival from another machine uploads a run a little below the player's.
			byte[] ghost = new byte[0];
			string settings;
			Assert.True(LocalSaveLoad.Load(ref ghost, level.levelName, out settings));
			string id = Ask(done => php.AddOrUpdateUser("rival", "Rival", "English", server.Url + "avatars/rival.png", score - 100, done)).Trim();
			Ask(done => php.UpdateScore(id, (int)level.levelType, level.GetTrackId(), score - 100, ghost, settings, done));

			// Multiplayer is a mode of the Tracks career; the level picked on the pad opens the rival panel.
			Run("frames 60", "click Exit", "frames 400", "click Play", "click Tracks", "click Multiplayer", "press UIHorizontal_Right", "press UIHorizontal_Left");
			StepWhileWaiting(() => GhostController.instance.Rival != null, 100);
			Run("frames 60");
			string shown = Show();
			Assert.Contains("text RivalName: Rival", shown);
			Assert.Contains("text RivalScore: " + (score - 100), shown);
			BoardUser rival = GhostController.instance.Rival;
			Assert.Equal(settings, rival.Settings);
			Assert.Equal(ghost, rival.Data);
			Assert.True(GhostController.OnlineGame);
			// The rival's picture, downloaded from the address it uploaded (the server's blank placeholder).
			StepWhileWaiting(() => rival.Sprite != null, 100);
			shown = Show();
			Assert.Contains("picture RivalAvatar: 184x184", shown);
			Assert.DoesNotContain("panel SearchingRival", shown);
		}

		/// <summary>With the avatar known but no PHP server active the race still ends and saves; only the upload is skipped.</summary>
		[Fact]
		public void WithNoActiveServerAFinishedRaceStillEndsAndSavesItsGhost()
		{
			System.Environment.SetEnvironmentVariable("PHP_STANDIN_URL", null);
			Start();
			Level level = FinishATracksRace();
			Assert.NotNull(GameplayController.mainPlayer.profile.PictureUrl);
			Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, level.levelName + ".gd")));
		}
	}
}
