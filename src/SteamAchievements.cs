/*
 * Implements IAchievements and IStats on Steam. Each stat method writes one named integer stat and
 * each unlock method sets one named achievement, and both upload straight away through
 * SteamUserStats.StoreStats. Every Steam call is skipped when SteamManager reports Steam as not
 * initialized, so the methods then do nothing. Awake registers user-stats callbacks that only log.
 * Start requests the current stats and reads the stored values for debug output.
 */
using UnityEngine;
using Steamworks;

public class SteamAchievements : MonoBehaviour, IAchievements, IStats
{
    /// <summary>
    /// Turns on logging in Start and in the Steam callbacks, and has no other effect.
    /// </summary>
    public bool ShowSteamDebug;

    /// <summary>
    /// Held in fields so the callback registrations stay referenced for the component's lifetime.
    /// </summary>
    private Callback<UserStatsReceived_t> UserStatsReceived;
    private Callback<UserStatsStored_t> UserStatsStored;
    private Callback<UserAchievementStored_t> UserAchievementStored;
    private Callback<UserStatsUnloaded_t> UserStatsUnloaded;

    public void Awake()
    {
	    UserStatsReceived = Callback<UserStatsReceived_t>.Create(OnUserStatsReceived);
	    UserStatsStored = Callback<UserStatsStored_t>.Create(OnUserStatsStored);
	    UserAchievementStored = Callback<UserAchievementStored_t>.Create(OnUserAchievementStored);
	    UserStatsUnloaded = Callback<UserStatsUnloaded_t>.Create(OnUserStatsUnloaded);
    }

    void Start()
    {
        if (!SteamManager.Initialized)
        {
            return;
        }
        
        // The request is asynchronous, and its result arrives through OnUserStatsReceived.
        SteamUserStats.RequestCurrentStats();

        #region Stats
        // These reads only fill the private fields below, which this class uses only in the debug
        // logs.
        SteamUserStats.GetStat(CarsUnlockedStats, out _carsUnlocked);
        SteamUserStats.GetStat(CarsProfessionalStats, out _carsProfessional);
        SteamUserStats.GetStat(ReputationStats, out _reputation);
        SteamUserStats.GetStat(BonusEventsStats, out _bonusEvents);
        SteamUserStats.GetStat(SeasonsUnlockedStats, out _seasonsUnlocked);
        SteamUserStats.GetStat(AllFujiFullStats, out _allStarsFujiFull);
        SteamUserStats.GetStat(AllTracksFullStats, out _allStarsTracksFull);
        SteamUserStats.GetStat(AllDriftsFullStats, out _allStarsDriftsFull);
        SteamUserStats.GetStat(AllLevelsFullStats, out _allLevelsFull);

        if (ShowSteamDebug)
        {
            Debug.Log("Cars Unlocked: " + _carsUnlocked);
	        Debug.Log("Cars Extreme: " + _carsProfessional);
	        Debug.Log("Reputation: " + _reputation);
	        Debug.Log("Bonus Events: " + _bonusEvents);
	        Debug.Log("Seasons Unlocked: " + _seasonsUnlocked);
	        Debug.Log("All Fuji 3 Stars: " + _allStarsFujiFull);
	        Debug.Log("All Tracks 3 Stars: " + _allStarsTracksFull);
	        Debug.Log("All Drifts 3 Stars: " + _allStarsDriftsFull);
	        Debug.Log("All Levels 3 Stars: " + _allLevelsFull);
        }
	 #endregion
    }

    /// <summary>
    /// Local copies of the stored stats, filled once in Start.
    /// </summary>
    private int _carsUnlocked;
    private int _carsProfessional;
    private int _reputation;
    private int _bonusEvents;
    private int _seasonsUnlocked;
    private int _allStarsFujiFull;
    private int _allStarsTracksFull;
    private int _allStarsDriftsFull;
    private int _allLevelsFull;

    //STATS
    private readonly string 
	    CarsUnlockedStats = "cars_unlocked", //number of unlocked cars
        CarsProfessionalStats = "cars_professional", // number of unlocked extreme cars
		ReputationStats = "reputation",
		BonusEventsStats = "bonus_events",
		SeasonsUnlockedStats ="seasons_unlocked",
		AllFujiFullStats = "all_fuji_stars",
		AllTracksFullStats = "all_track_stars",
		AllDriftsFullStats = "all_drift_stars",
		AllLevelsFullStats = "all_levels_stars";

    public void CarsUnlocked(int amount)
    {
        StoreStats(CarsUnlockedStats, amount);
    }

    /// <summary>
    /// Extreme-car counts are written to cars_professional.
    /// </summary>
    public void ExtremeLevelsUnlocked(int amount)
    {
        StoreStats(CarsProfessionalStats, amount);
    }
    
    public void BonusesUnlocked(int amount)
    {
        StoreStats(BonusEventsStats, amount);
    }
    
    public void SeasonsUnlocked(int amount)
    {
        StoreStats(SeasonsUnlockedStats, amount);
    }

    public void FujiLevelsUnlocked(int amount)
    {
        StoreStats(AllFujiFullStats, amount);
    }

    public void Reputation(int amount)
    {
        StoreStats(ReputationStats, amount);
    }

    /// <summary>
    /// Writes all_drift_stars; DriftStats passes the three-star count of its track list here.
    /// </summary>
    public void SprintsUnlocked(int amount)
    {
        StoreStats(AllDriftsFullStats, amount);
    }

    /// <summary>
    /// Writes all_track_stars; DriftStats passes the three-star count of its zone list here.
    /// </summary>
    public void TracksUnlocked(int amount)
    {
        StoreStats(AllTracksFullStats, amount);
    }

    public void AllLevelsUnlocked(int amount)
    {
	    StoreStats(AllLevelsFullStats, amount);
    }

    //ACHIEVEMENTS
    private readonly string CollectorAchievement = "ACH_COLLECTOR",
    FirstChampionshipAchievement = "ACH_FIRST_CHAMPIONSHIP",
    FirstStepsAchievement = "ACH_FIRST_STEPS",
    SeenEverythingAchievement = "ACH_SEEN_EVERYTHING",
    KingsOfSprintAchievement = "ACH_KINGS_OF_SPRINTS",
    KingsOfTracksAchievement = "ACH_KINGS_OF_TRACKS",
    LegendAchievement = "ACH_LEGEND",
    ProfessionalAchievement = "ACH_PROFESSIONAL",
    RespectAchievement = "ACH_RESPECT",
    RockefellerAchievement = "ACH_ROCKEFELLER",
    VeniVidiViciAchievement = "ACH_VENI_VIDI_VICI";

    /// <summary>
    /// Each unlock wrapper passes a fixed achievement ID to UnlockAchievement. The IDs must match
    /// the achievements set up for the app on Steam.
    /// </summary>
    public void UnlockCollectorAchievement()
    {
        UnlockAchievement(CollectorAchievement);
    }

    public void UnlockFirstChampionshipAchievement()
    {
        UnlockAchievement(FirstChampionshipAchievement);
    }

    public void UnlockFirstStepAchievement()
    {
        UnlockAchievement(FirstStepsAchievement);
    }

    public void UnlockSeenEverythingAchievement()
    {
        UnlockAchievement(SeenEverythingAchievement);
    }

    public void UnlockKingsOfSprintAchievement()
    {
        UnlockAchievement(KingsOfSprintAchievement);
    }

    public void UnlockKingsOfTracksAchievement()
    {
        UnlockAchievement(KingsOfTracksAchievement);
    }

    public void UnlockLegendAchievement()
    {
        UnlockAchievement(LegendAchievement);
    }

    public void UnlockProfessionalAchievement()
    {
        UnlockAchievement(ProfessionalAchievement);
    }

    public void UnlockRespectAchievement()
    {
        UnlockAchievement(RespectAchievement);
    }

    public void UnlockRockefellerAchievement()
    {
        UnlockAchievement(RockefellerAchievement);
    }

    public void UnlockVeniVidiViciAchievement()
    {
        UnlockAchievement(VeniVidiViciAchievement);
    }

    /// <summary>
    /// Static, so it can run without an instance. Passing true clears achievements as well as
    /// stats.
    /// </summary>
    public static void ResetAllStats(bool achievements)
    {
        if (!SteamManager.Initialized)
        {
            return;
        }
        SteamUserStats.ResetAllStats(achievements);
    }

    #region Help Methods
    /// <summary>
    /// SetStat only changes the local value and StoreStats then uploads it, so every stat write is
    /// a separate upload. One UpdateStatsAmount call in DriftStats causes nine of them.
    /// </summary>
    private void StoreStats(string stat, int value)
    {
        if (!SteamManager.Initialized)
        {
            return;
        }
        SteamUserStats.SetStat(stat, value);
        SteamUserStats.StoreStats();
    }

    private void UnlockAchievement(string achievement)
    {
        if (!SteamManager.Initialized)
        {
            return;
        }
        // Like a stat write, setting the achievement is followed by its own upload.
        SteamUserStats.SetAchievement(achievement);
        SteamUserStats.StoreStats();
    }
    #endregion

    //DEBUG
    private void OnUserStatsUnloaded(UserStatsUnloaded_t param)
    {
        // Logs the event fields behind fixed numeric tags, only when ShowSteamDebug is set.
        if (ShowSteamDebug)
        {
            Debux.Log("[" + 1108 + " - UserStatsUnloaded] - " + param.m_steamIDUser);
        }
    }

    private void OnUserAchievementStored(UserAchievementStored_t param)
    {
        if (ShowSteamDebug)
        {
            Debux.Log("[" + 1103 + " - UserAchievementStored] - " + param.m_nGameID + " -- " + param.m_bGroupAchievement + " -- " + param.m_rgchAchievementName + " -- " + param.m_nCurProgress + " -- " + param.m_nMaxProgress);
        }
    }

    private void OnUserStatsStored(UserStatsStored_t param)
    {
        // Stats-stored events are received but produce no output, even with debug on.
        if (ShowSteamDebug)
        {
        }
    }

    private void OnUserStatsReceived(UserStatsReceived_t param)
    {
        if (ShowSteamDebug)
        {
            Debux.Log("[" + 1101 + " - UserStatsReceived] - " + param.m_nGameID + " -- " + param.m_eResult + " -- " + param.m_steamIDUser);
        }
    }
}
