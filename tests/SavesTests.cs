// Achievements and stats in Steam's stand-in, and the players' saves (Steam cloud, Xbox storage) kept over a restart.
using System.IO;
using System.Linq;
using Customization;
using DriftHost;
using Gameplay;
using Steamworks;
using UnityEngine;
using Xunit;

namespace DriftTests
{
	public class SavesTests : EngineTest
	{
		readonly StringWriter output = new StringWriter();
		Commands commands;

		/// <summary>Starts the host (or starts it again on the same data) and runs until the main menu is up.</summary>
		void Start()
		{
			EngineHost.Reset();
			StartHost();
			commands = new Commands(output);
			Run("press SkipVideo");
			StepUntilScene("Main Menu", 600);
			EngineHost.Step(60);
		}

		void Run(params string[] lines)
		{
			foreach (var line in lines)
				commands.Run(line);
		}

		static Gameplay.Player Player0
		{
			get { return GameplayController.players.Single(p => p.playerId == 0); }
		}

		/// <summary>A car of the shop as a bought item: a MonoItem with the car's id.</summary>
		static MonoItem Car(string id)
		{
			var go = new GameObject("Car " + id);
			go.SetActive(false);
			var car = go.AddComponent<MonoItem>();
			SceneKit.Set(car.itemCore.MyID, "m_value", id);
			return car;
		}

		static int Stat(string name)
		{
			int value;
			SteamUserStats.GetStat(name, out value);
			return value;
		}

		static bool Achieved(string name)
		{
			bool achieved;
			SteamUserStats.GetAchievement(name, out achieved);
			return achieved;
		}

		/// <summary>The calls a finished race (three stars), a purchase and a season unlock make.</summary>
		[Fact]
		public void ThreeStarsABoughtCarAndAnUnlockedSeasonSetSteamStatsAndAchievements()
		{
			Start();
			string uid = Player0.profile.UID;
			// PointsCollector at the end of a three-star run; Level_Stats when reputation passes a season's threshold.
			Singleton<AchievementStatsProxy>.Instance.UpdateStarsProgressOnTrack(uid, "zone_5_1");
			Player0.inventory.AddToInventory(Car("CCN1"));
			Singleton<AchievementStatsProxy>.Instance.UpdateSeasonUlocked(uid, "Zone" + "Drift Zone I");
			// Two three-star runs of season 1 as the race records them: 600 reputation opens season 2 of each mode (500),
			// Drift Zone I (counted once) and Spain.
			var points = new GameObject("Points");
			points.SetActive(false);
			foreach (Level level in LevelsManager.instance.zoneSeasonManager.seasons[0].levels)
				level.GetStats(Player0).RecordNewGameplayEntry(3000, 40f, points.AddComponent<PointsCollector>());
			EngineHost.Step(2);

			Assert.Equal(1, Stat("all_track_stars"));
			Assert.Equal(1, Stat("all_levels_stars"));
			Assert.Equal(2, Stat("cars_unlocked"));
			Assert.Equal(2, Stat("seasons_unlocked"));
			Assert.Equal(600, Stat("reputation"));
			Assert.True(Achieved("ACH_FIRST_STEPS"));
			Assert.False(Achieved("ACH_COLLECTOR"));
			// The progress is kept in the player's preferences, which go to the cloud with the rest.
			Assert.True(Player0.preffsController.Bool.Get("DriftStats.Levels.ThreeStars.zone_5_1", false));
		}

		/// <summary>A level's three-star mark, saved at the race's end, counts with the next level's after a restart.</summary>
		[Fact]
		public void AThreeStarMarkSavedAtTheRacesEndCountsWithTheNextLevelsAfterARestart()
		{
			Start();
			Run("click Play", "click Tracks", "click Start");
			StepUntilScene("Fuji", 900);
			Run("frames 200");
			Drive(commands, 60 * 40);
			Assert.Equal(3, LevelsManager.instance.currentLevel.GetStats(Player0).lastEntry.star);

			Start();
			Run("click Play", "click Tracks", "click Next", "click Start");
			StepUntilScene("Fuji", 900);
			Run("frames 200");
			Drive(commands, 60 * 40);
			Assert.Equal(2, Stat("all_levels_stars"));
			Assert.True(Achieved("ACH_FIRST_STEPS"));
		}

		/// <summary>Cash, reputation, inventory and a preset saved on leaving the settings come back after a restart.</summary>
		[Fact]
		public void CashReputationInventoryAndPresetsComeBackFromSteamCloudOnTheNextStart()
		{
			Start();
			Run("click Debug", "click AddCash", "click AddReputation", "press UICancel");
			Player0.inventory.AddToInventory(Car("CCN1"));
			Player0.inventory.Save();
			Player0.GetPresetPreffs(2).Int.Set("paint", 7);
			PlayersControllerProxy.Instance.SavePresets();
			Run("click Settings", "click Back");
			Assert.True(new FileInfo(Directory.GetFiles(dataFolder, "DriftData.dat", SearchOption.AllDirectories).Single()).Length > 100);

			Start();
			Assert.Equal(51500, Player0.cash.value);
			Assert.Equal(500, Player0.reputation.value);
			Assert.True(Player0.inventory.InInventory(Car("CCN1")));
			Assert.Equal(7, Player0.GetPresetPreffs(2).Int.Get("paint", 0));
		}

		/// <summary>The first start writes an empty cloud file; the next start reads it and is like the first.</summary>
		[Fact]
		public void AStartAfterOneThatSavedNothingKeepsTheDefaultsAndTheGarageCar()
		{
			Start();
			Assert.Equal(0, new FileInfo(Directory.GetFiles(dataFolder, "DriftData.dat", SearchOption.AllDirectories).Single()).Length);
			Start();
			Assert.Equal(1500, Player0.cash.value);
			Run("click Garage", "garage car");
			Assert.Contains("car: preset 0", output.ToString());
		}

		/// <summary>Without the Steam client: the editor path keeps the preferences as text in PlayerPrefs.</summary>
		[Fact]
		public void WithoutSteamTheProfileGoesToPlayerPrefsAndComesBack()
		{
			System.Environment.SetEnvironmentVariable("STEAM_STANDIN_OFF", "1");
			try
			{
				Start();
				Run("click Debug", "click AddCash", "press UICancel", "click Settings", "click Back");
				Assert.False(SteamManager.Initialized);
				Assert.Equal(Player0.preffsController.SerializeToString(), PlayerPrefs.GetString("ProfileData0"));
				Start();
				Assert.Equal(51500, Player0.cash.value);
			}
			finally
			{
				System.Environment.SetEnvironmentVariable("STEAM_STANDIN_OFF", null);
			}
		}

		/// <summary>On the Xbox path: the preferences' bytes go to the one blob of the player's container and back.</summary>
		[Fact]
		public void TheXboxStorageKeepsThePreferencesOfASignedInUser()
		{
			var services = new GameObject("Xbox");
			var users = services.AddComponent<XboxUserManagerScript>();
			var storage = services.AddComponent<XboxStorageManager>();
			users.InitializeUserManager();
			storage.InitializeStorageManager();
			EngineHost.Step(2);
			int user = Storage.StorageManager.AmFullyInitialized() ? Users.UsersManager.Users[0].Id : -1;
			PreffsController prefs = PreffsController.GetNewPreffsController();
			prefs.Int.Set("cash", 51500);
			storage.Save((ulong)user, prefs.Serialize());

			PreffsController loaded = PreffsController.GetNewPreffsController();
			storage.OnLoadSuccess = (bytes, id) => loaded.Deserialize(bytes);
			storage.OnLoadFailed = id => { };
			storage.Load((ulong)user, 0);
			Assert.Equal(51500, loaded.Int.Get("cash", 0));
		}

		/// <summary>Both forms keep every kind of value under the key prefixes, and a second load replaces the first.</summary>
		[Fact]
		public void BinaryAndTextFormsRoundTripEveryKindOfValue()
		{
			PreffsController prefs = PreffsController.GetNewPreffsController();
			prefs.EnqueueNewPrefix("car");
			prefs.Int.Set("level", 3);
			prefs.Float.Set("tune", 0.25f);
			prefs.Bool.Set("abs", true);
			prefs.String.Set("name", "Kei Ä");
			prefs.IntTab.Set("slots", new[] { 1, 2 });
			prefs.DequeuePrefix();

			PreffsController fromBytes = PreffsController.GetNewPreffsController();
			fromBytes.Int.Set("stale", 1);
			fromBytes.Deserialize(prefs.Serialize());
			PreffsController fromText = PreffsController.GetNewPreffsController();
			fromText.Deserialize(prefs.SerializeToString());
			foreach (PreffsController p in new[] { fromBytes, fromText })
			{
				p.EnqueueNewPrefix("car");
				Assert.Equal(3, p.Int.Get("level", 0));
				Assert.Equal(0.25f, p.Float.Get("tune", 0f));
				Assert.True(p.Bool.Get("abs", false));
				Assert.Equal("Kei Ä", p.String.Get("name", ""));
				Assert.Equal(new[] { 1, 2 }, p.IntTab.Get("slots", new int[0]));
			}
			Assert.Equal(-1, fromBytes.Int.Get("stale", -1));
		}
	}
}
