// The game data the assets hold: the LevelsManager asset (career modes, seasons, levels) and the localization asset.
// Built once, again after EngineHost.Reset (which destroys every asset).
using System;
using System.Collections.Generic;
using System.IO;
using Gameplay;
using UnityEngine;

namespace DriftHost
{
	public static class GameData
	{
		static LevelsManager levelsManager;
		static AILocalization.Localization localization;

		/// <summary>Two seasons of two levels in CircuitDrift and in Tracks, and one Freestyle level.</summary>
		public static LevelsManager LevelsManager
		{
			get
			{
				if (levelsManager == null)
					levelsManager = BuildLevels();
				return levelsManager;
			}
		}

		/// <summary>The translations shipped with the game (src/AILocalization/Localization.json).</summary>
		public static AILocalization.Localization Localization
		{
			get
			{
				if (localization == null)
				{
					localization = ScriptableObject.CreateInstance<AILocalization.Localization>();
					localization.name = "Localization";
					JsonUtility.FromJsonOverwrite(File.ReadAllText(SourceFile("src/AILocalization/Localization.json")), localization);
				}
				return localization;
			}
		}

		/// <summary>Every level of the data, the scene it is played in named by Level.sceneName.</summary>
		public static List<Level> Levels
		{
			get
			{
				LevelsManager manager = LevelsManager;
				var all = new List<Level>(manager.frystyleModeManager.pureLevels);
				foreach (ZonesSeason season in manager.zoneSeasonManager.allSeasonsIncludingDisabled)
					all.AddRange(season.pureLevels);
				foreach (TracksSeason season in manager.trackSeasonManager.allSeasonsIncludingDisabled)
					all.AddRange(season.pureLevels);
				return all;
			}
		}

		static LevelsManager BuildLevels()
		{
			var manager = ScriptableObject.CreateInstance<LevelsManager>();
			manager.name = "Levels Manager";
			// Season 2 of each mode unlocks at 200 + 150 per level of season 1 = 500 reputation. The seasons' names and the
			// levels' types and ids are among those the stats and achievements know (DriftStats: "Zone" or "Track" + the
			// season's name without spaces, levels zone_<type>_<id> and track_<type>_<id>).
			manager.zoneSeasonManager = new ZoneModeManager
			{
				allSeasonsIncludingDisabled = new List<ZonesSeason>
				{
					Season<ZonesSeason, ZoneLevel>(1, "Parking Area I", "Parking Area", Level.LevelType.ParkingAreaI),
					Season<ZonesSeason, ZoneLevel>(2, "Drift Zone I", "Drift Zone", Level.LevelType.DriftZoneI)
				}
			};
			manager.trackSeasonManager = new TracksModeManager
			{
				allSeasonsIncludingDisabled = new List<TracksSeason>
				{
					Season<TracksSeason, TrackLevel>(1, "Fuji", "Fuji", Level.LevelType.Fuji),
					Season<TracksSeason, TrackLevel>(2, "Spain", "Spain", Level.LevelType.Spain)
				}
			};
			// Freestyle levels never pass through Season.Load: their scene name is their own.
			FreestyleLevel freestyle = NewLevel<FreestyleLevel>("Fuji", Level.LevelType.Fuji, 1, 1);
			freestyle.sceneName = "Fuji";
			manager.frystyleModeManager = new FreestyleModeManager { levels = new List<FreestyleLevel> { freestyle } };
			return manager;
		}

		/// <summary>A season played in the scene of its place, with two levels (ids 1 and 2).</summary>
		static TSeason Season<TSeason, TLevel>(int priority, string name, string scene, Level.LevelType type)
			where TSeason : Season<TLevel>, new()
			where TLevel : Level
		{
			var season = new TSeason
			{
				priority = priority,
				seasonName = name,
				seasonSceneName = scene,
				levels = new List<TLevel>()
			};
			for (int i = 1; i <= 2; i++)
				season.levels.Add(NewLevel<TLevel>(name, type, priority, i));
			return season;
		}

		static TLevel NewLevel<TLevel>(string seasonName, Level.LevelType type, int season, int number) where TLevel : Level
		{
			TLevel level = ScriptableObject.CreateInstance<TLevel>();
			level.levelType = type;
			level.trackId = number;
			level.priority = number;
			level.SetupPreffNameBasedOnLevelTypeAndId();
			level.name = level.levelPreffName;
			level.levelName = seasonName + " " + number;
			level.TrackPath = "Tracks/" + level.levelPreffName;
			// Tracks: about perfectTime seconds of driving; zones: the time comes from the checkpoints' distances.
			level.perfectTime = 30 + 10 * number;
			level.LevelHandicap = 0.1f * (season - 1);
			level.TimeHandicap = 5;
			level.starsInfo = new StarsReputationInfo { stars = new[] { 1000 * season, 2000 * season, 3000 * season } };
			level.bonusEvents = new[] { Level.BonusEvent.SpeedEvent, Level.BonusEvent.DriftDurationEvent, Level.BonusEvent.Null };
			level.bonusEventsLimits = new[] { 80, 50, 0 };
			level.commonObjectsNames = new List<string>();
			level.lockedInDefault = season > 1;
			return level;
		}

		/// <summary>A file of the source tree, found from the running assembly's folder (or the working folder) upwards.</summary>
		static string SourceFile(string relative)
		{
			foreach (string start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
			{
				for (var folder = new DirectoryInfo(start); folder != null; folder = folder.Parent)
				{
					string path = Path.Combine(folder.FullName, relative);
					if (File.Exists(path))
						return path;
				}
			}
			throw new FileNotFoundException("Not found above " + AppContext.BaseDirectory, relative);
		}
	}
}
