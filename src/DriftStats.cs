/*
 * Tracks drift-game progress as bool and int entries in PreffsController, under keys built from a
 * shared prefix, a category prefix and an ID, such as "DriftStats.Cars.CCN1". The constructor
 * builds one StatRules per achievement. Each rule is a closure that re-reads those entries. The
 * flag-setting methods write a flag and call UpdateAllStats only when it flips from false to true,
 * while UpdateReputation calls it every time. UpdateAllStats checks the open rules, which unlock
 * achievements through IAchievements, then recounts every category and pushes the counts through
 * IStats. Rules are evaluated only inside UpdateAllStats, so saved progress is reported at the
 * first update after construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DriftStats
{
	private readonly IStats statsInterface;
	private readonly IAchievements achievementInterface;
	private readonly PreffsController preffsController;

	/// <summary>
	/// Every key starts with this; a category prefix and then the ID are appended.
	/// </summary>
	private readonly string statsPrefix = "DriftStats.";

	private readonly string reputationPrefix = "Reputation.";
	private readonly string carsPrefix = "Cars.";
	/// <summary>
	/// Extends carsPrefix, so extreme keys read "DriftStats.Cars.Extreme.&lt;id&gt;". They stay
	/// apart from normal car keys only while the two ID lists share no entry.
	/// </summary>
	private readonly string extremeCarsPrefix = "Cars.Extreme.";
	private readonly string levelsPrefix = "Levels.";
	private readonly string bonusPrefix = "Bonus.";
	private readonly string seasonsPrefix = "Seasons.";
	/// <summary>
	/// Zones and tracks share this prefix, so one level's three-star flag is read by several rules
	/// and counts.
	/// </summary>
	private readonly string threeStarsPrefix = "Levels.ThreeStars.";

	public DriftStats(PreffsController preffsController, IAchievements achievementInterface, IStats statsInterface)
	{
		this.statsInterface = statsInterface;
		this.achievementInterface = achievementInterface;
		this.preffsController = preffsController;
		// Field initializers run before the constructor body, so the ID arrays are already set
		// when the rule closures are built.
		InitializeStatRules();
	}

	private string[] AllBonusEvents = new string[]
	{
		"CheckpointDrivingLineEvent", "DeepDriftDurationEvent", "DriftDurationEvent", "LapDrivingLineEvent", "LapsPassed", "LegendaryScore", "RaceDrivingLineEvent", "ScorePerLapEvent", "SegmentDrivingLineEvent", "SpeedEvent"
	};

	/// <summary>
	/// Nine car IDs. UpdateStatsAmount counts these plus a fixed 1, so its car total ranges from 1
	/// to 10.
	/// </summary>
	private string[] AllCarsIDs = new string[]
	{
		"CCN1", "3OSW", "GKS5", "98AR", "ARW4", "C1KK","ESNR", "OUUV", "NQ90"
	};

	private string[] AllExtremeCarIDs = new string[]
	{
		"H42Y", "H0TG", "XGQ2", "9ZID", "5BP7", "MI76", "IRRZ", "35LI", "QYYI", "I13F"
	};

	/// <summary>
	/// The first four entries of AllZoneNames. FirstChampionship and the Fuji count read only
	/// these.
	/// </summary>
	private string[] AllFujiLevels = new string[]
	{
		"zone_1_5", "zone_1_6", "zone_1_7", "zone_1_8"
	};

	private string[] AllZoneNames = new string[]
	{
		"zone_1_5", "zone_1_6", "zone_1_7", "zone_1_8", "zone_9_1", "zone_9_2", "zone_10_1", "zone_10_2", "zone_2_4", "zone_2_5", "zone_2_6", "zone_6_1", "zone_6_2", "zone_5_1", "zone_5_2", "zone_5_3"
	};

	private string[] AllTrackNames = new string[]
	{
		"track_3_1", "track_3_2", "track_3_3", "track_3_4", "track_7_1", "track_7_4", "track_2_1", "track_2_2", "track_2_3", "track_1_1", "track_1_2", "track_1_3", "track_1_4"
	};

	/// <summary>
	/// AllZoneNames (16) followed by AllTrackNames (13), 29 entries in all. UpdateThreeStarLevels
	/// rejects any ID missing here, and VeniVediVici needs every entry.
	/// </summary>
	private string[] AllLevels = new string[]
	{
		"zone_1_5", "zone_1_6", "zone_1_7", "zone_1_8", "zone_9_1", "zone_9_2", "zone_10_1", "zone_10_2", "zone_2_4", "zone_2_5", "zone_2_6", "zone_6_1", "zone_6_2", "zone_5_1", "zone_5_2", "zone_5_3", "track_3_1", "track_3_2", "track_3_3", "track_3_4", "track_7_1", "track_7_4", "track_2_1", "track_2_2", "track_2_3", "track_1_1", "track_1_2", "track_1_3", "track_1_4"
	};

	/// <summary>
	/// Season IDs accepted by UpdateSeasonUnlocked. SeenEverything needs all ten, and FirstSteps
	/// reads one of them.
	/// </summary>
	private string[] AllSeasons = new string[]
	{
		"ZoneFuji", "ZoneDriftZoneI", "ZoneDriftZoneII", "ZoneOffroad", "ZoneParkingAreaI", "ZoneParkingAreaII", "TrackFuji", "TrackSpain", "TrackOffroad", "TrackIrwindale"
	};

	/// <summary>
	/// One rule per achievement, checked in insertion order by UpdateAllStats. Their isFinished
	/// flags live only in memory, so a new DriftStats rechecks everything.
	/// </summary>
	private List<StatRules> _stats;

	private void InitializeStatRules()
	{
		_stats = new List<StatRules>();

		// Collector
		StatRules collector = new StatRules(() => {
			// All-of check: it returns false at the first car whose flag is unset, and true only
			// after every listed ID passes.
			foreach (var carId in AllCarsIDs) {
				bool isCarUnlocked = preffsController.Bool.Get(statsPrefix + carsPrefix + carId, false);
				if (!isCarUnlocked)
				{
					return false;
				}
			}
			return true;
		}, () => achievementInterface.UnlockCollectorAchievement()
		);
		_stats.Add(collector);

		// FIRST CHAMPIONSHIP ACHIEVEMENT
		StatRules firstChampionship = new StatRules(() => {
			foreach (var fujiLevel in AllFujiLevels){
				bool hasThreeStarsInLevel = preffsController.Bool.Get(statsPrefix + threeStarsPrefix + fujiLevel, false);
				if (!hasThreeStarsInLevel)
				{
					return false;
				}
			}
			return true;
		}, () => achievementInterface.UnlockFirstChampionshipAchievement()
		);
		_stats.Add(firstChampionship);

		// FIRST STEPS ACHIEVEMENT
		StatRules firstSteps = new StatRules(() => {
			// This reads the season key, not the three-star key. It is set by
			// UpdateSeasonUnlocked("ZoneDriftZoneI").
			var seasonName = "ZoneDriftZoneI";
			bool isSeasonUnlocked = preffsController.Bool.Get(statsPrefix + seasonsPrefix + seasonName, false);
			return isSeasonUnlocked;
		}, () => achievementInterface.UnlockFirstStepAchievement()
		);
		_stats.Add(firstSteps);

		// SEEN EVERYTHING ACHIEVEMENT
		StatRules everythingSeen = new StatRules(() => {
			foreach (var season in AllSeasons)
			{
				bool isSeasonUnlocked = preffsController.Bool.Get(statsPrefix + seasonsPrefix + season, false);
				if (!isSeasonUnlocked)
				{
					return false;
				}
			}
			return true;
		}, () => achievementInterface.UnlockSeenEverythingAchievement()
		);
		_stats.Add(everythingSeen);

		// KINGS OF SPRINTS
		StatRules kingsOfSprints = new StatRules(() => {
			// Kings of Sprints reads AllTrackNames, while Kings of Tracks below reads
			// AllZoneNames.
			foreach (var trackName in AllTrackNames){
				bool hasThreeStarsInLevel = preffsController.Bool.Get(statsPrefix + threeStarsPrefix + trackName, false);
				if (!hasThreeStarsInLevel)
				{
					return false;
				}
			}
			return true;
		}, () => achievementInterface.UnlockKingsOfSprintAchievement()
		);
		_stats.Add(kingsOfSprints);


		// KINGS OF TRACKS ACHIEVEMENT
		StatRules kingsOfTracks = new StatRules(() => {
			foreach (var zoneName in AllZoneNames)
			{
				bool hasThreeStarsInLevel = preffsController.Bool.Get(statsPrefix + threeStarsPrefix + zoneName, false);
				if (!hasThreeStarsInLevel)
				{
					return false;
				}
			}
			return true;
		}, () => achievementInterface.UnlockKingsOfTracksAchievement()
		);
		_stats.Add(kingsOfTracks);

		// BONUS ACHIEVEMENT
		StatRules legend = new StatRules(() => {
			foreach (var bonus in AllBonusEvents)
			{
				bool hasBonus = preffsController.Bool.Get(statsPrefix + bonusPrefix + bonus, false);
				if (!hasBonus)
				{
					return false;
				}
			}
			return true;
		}, () => achievementInterface.UnlockLegendAchievement()
		);
		_stats.Add(legend);

		// PROFESSIONAL ACHIEVEMENT
		StatRules professional = new StatRules(() => {
			// Shares the reputation key with Respect. For example, 4500 meets this rule but not
			// Respect, which needs 8000.
			int reputation = preffsController.Int.Get(statsPrefix + reputationPrefix, 0);
			return reputation >= 4000;
		}, () => achievementInterface.UnlockProfessionalAchievement()
		);
		_stats.Add(professional);

		// RESPERT ACHIEVEMENT
		StatRules respect = new StatRules(() => {
			int reputation = preffsController.Int.Get(statsPrefix + reputationPrefix, 0);
			return reputation >= 8000;
		}, () => achievementInterface.UnlockRespectAchievement()
		);
		_stats.Add(respect);

		// ROCKEFELLER ACHIEVEMENT
		StatRules rockefeller = new StatRules(() => {
			foreach (var extremeCarId in AllExtremeCarIDs) {
				bool isCarUnlocked = preffsController.Bool.Get(statsPrefix + extremeCarsPrefix + extremeCarId, false);
				if (!isCarUnlocked)
				{
					return false;
				}
			}
			return true;
		}, () => achievementInterface.UnlockRockefellerAchievement()
		);
		_stats.Add(rockefeller);

		// VENI VEDI VICI ACHIEVEMENT
		StatRules veniVediVici = new StatRules(() => {
			// Needs three stars on all 29 levels, so it holds exactly when both Kings rules hold.
			foreach (var level in AllLevels){
				bool hasThreeStarsInLevel = preffsController.Bool.Get(statsPrefix + threeStarsPrefix +
				                                                      level, false);
				if (!hasThreeStarsInLevel)
				{
					return false;
				}
			}
			return true;
		}, () => achievementInterface.UnlockVeniVidiViciAchievement()
		);
		_stats.Add(veniVediVici);
	}

	/// <summary>
	/// Unknown IDs are ignored without a log, unlike the level, season and bonus methods. A flag
	/// that is already set also skips the update, so repeated unlocks do not resend stats.
	/// </summary>
	public void UnlockCar(string vehicleID)
	{
		if (AllCarsIDs.Contains(vehicleID) &&
		    !preffsController.Bool.Get(statsPrefix + carsPrefix + vehicleID, false)) {
			preffsController.Bool.Set(statsPrefix + carsPrefix + vehicleID, true);
			UpdateAllStats();
		}
	}

	public void UnlockCarExtremeLevel(string extremeLevelID)
	{
		if (AllExtremeCarIDs.Contains(extremeLevelID) &&
		    !preffsController.Bool.Get(statsPrefix + extremeCarsPrefix + extremeLevelID, false)) {
			preffsController.Bool.Set(statsPrefix + extremeCarsPrefix + extremeLevelID, true);
			UpdateAllStats();
		}
	}

	/// <summary>
	/// Checked against AllLevels, so both zone and track IDs are accepted. Unknown IDs only log an
	/// error and change nothing.
	/// </summary>
	public void UpdateThreeStarLevels(string trackId)
	{
		if (AllLevels.Contains(trackId))
		{
			if (!preffsController.Bool.Get(statsPrefix + threeStarsPrefix + trackId, false)){
				preffsController.Bool.Set(statsPrefix + threeStarsPrefix + trackId, true);
				UpdateAllStats();
			}
		}
		else
		{
			Debug.LogError("There is no Level with ID: " + trackId);
		}
	}

	public void UpdateSeasonUnlocked(string seasonID)
	{
		if (AllSeasons.Contains(seasonID))
		{
			if (!preffsController.Bool.Get(statsPrefix + seasonsPrefix + seasonID, false))
			{
				preffsController.Bool.Set(statsPrefix + seasonsPrefix + seasonID, true);
				UpdateAllStats();
			}
		}
		else
		{
			Debug.LogError("There is no Season with ID: " + seasonID);
		}
	}
	
	public void UpdateBonusProgress(string bonusEventId)
	{
		if (AllBonusEvents.Contains(bonusEventId))
		{
			if (!preffsController.Bool.Get(statsPrefix + bonusPrefix + bonusEventId, false))
			{
				preffsController.Bool.Set(statsPrefix + bonusPrefix + bonusEventId, true);
				UpdateAllStats();
			}
		}
		else
		{
			Debug.LogError("There is no Bonus with ID: " + bonusEventId);
		}
	}

	/// <summary>
	/// Adds a delta rather than setting a total: 3500 stored plus 600 gives 4100, which lets
	/// Professional fire on this call. Negative deltas lower the stored value, and stats are pushed
	/// even for a delta of 0.
	/// </summary>
	public void UpdateReputation(int reputation)
	{
		int currentReputation = preffsController.Int.Get(statsPrefix + reputationPrefix, 0);
		currentReputation += reputation;
		preffsController.Int.Set(statsPrefix + reputationPrefix, currentReputation);
		UpdateAllStats();
	}

	/// <summary>
	/// Finished rules are skipped, so each achievement callback fires at most once per DriftStats
	/// instance. A rule whose condition is still false is rechecked on every later update.
	/// </summary>
	public void UpdateAllStats()
	{
		// Achievements
		foreach (var stat in _stats) {
			if (!stat.isFinished)
			{
				stat.CheckRules();
			}
		}

		// Counts are pushed after the achievement checks on every call, even for categories that
		// did not change.
		UpdateStatsAmount();
	}

	/// <summary>
	/// Recomputes each count from the stored flags instead of keeping running totals. The
	/// track-list count goes to SprintsUnlocked and the zone-list count goes to TracksUnlocked.
	/// </summary>
	public void UpdateStatsAmount()
	{
		int carUnlocked = 1;// Starter always unlocked
		foreach (var carId in AllCarsIDs) {
			carUnlocked += preffsController.Bool.Get(statsPrefix + carsPrefix + carId, false) ? 1 : 0;
		}
		statsInterface.CarsUnlocked(carUnlocked);

		int extremeCarUnlocked = 0;
		foreach (var extremeCarId in AllExtremeCarIDs) {
			extremeCarUnlocked += preffsController.Bool.Get(statsPrefix + extremeCarsPrefix + extremeCarId, false) ? 1 : 0;
		}
		statsInterface.ExtremeLevelsUnlocked(extremeCarUnlocked);

		int fujilevelsUnlocked = 0;
		foreach (var fujiLevel in AllFujiLevels) {
			fujilevelsUnlocked += preffsController.Bool.Get(statsPrefix + threeStarsPrefix + fujiLevel, false) ? 1 : 0;
		}
		statsInterface.FujiLevelsUnlocked(fujilevelsUnlocked);

		int seasonsUnlocked = 0;
		foreach (var season in AllSeasons)
		{
			seasonsUnlocked += preffsController.Bool.Get(statsPrefix + seasonsPrefix + season, false) ? 1 : 0;
		}
		statsInterface.SeasonsUnlocked(seasonsUnlocked);

		int sprintUnlocked = 0;
		foreach (var trackName in AllTrackNames){
			sprintUnlocked += preffsController.Bool.Get(statsPrefix + threeStarsPrefix + trackName, false) ? 1 : 0;
		}
		statsInterface.SprintsUnlocked(sprintUnlocked);

		int trackUnlocked = 0;
		foreach (var zoneName in AllZoneNames){
			trackUnlocked += preffsController.Bool.Get(statsPrefix + threeStarsPrefix + zoneName, false) ? 1 : 0;
		}
		statsInterface.TracksUnlocked(trackUnlocked);

		int bonusesUnlocked = 0;
		foreach (var bonus in AllBonusEvents){
			bonusesUnlocked += preffsController.Bool.Get(statsPrefix + bonusPrefix + bonus, false) ? 1 : 0;
		}
		statsInterface.BonusesUnlocked(bonusesUnlocked);

		// Reads the same keys as the sprint and track loops together, so this equals
		// sprintUnlocked plus trackUnlocked.
		int levelUnlocked = 0;
		foreach (var level in AllLevels){
			levelUnlocked += preffsController.Bool.Get(statsPrefix + threeStarsPrefix + level, false) ? 1 : 0;
		}
		statsInterface.AllLevelsUnlocked(levelUnlocked);

		int reputation = 0;
		reputation = preffsController.Int.Get(statsPrefix + reputationPrefix, 0);
		statsInterface.Reputation(reputation);

	}
}
