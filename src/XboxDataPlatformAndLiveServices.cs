/*
 * Connects the game to Xbox Live services: presence strings, achievements, per-user statistics,
 * gameplay event hooks and, mainly, global and friends leaderboards per track. A leaderboard view
 * starts at ListLeaderboards, which draws from the per-track cache or, when online, calls
 * GetLeaderboards. Each track is fetched in two steps: first the local player's own row, then
 * pages of ranked rows until the total or MAX_SNAPSHOT_RANKS is reached, after which the panel is
 * drawn. Global data comes from a native web-service call that Update polls, and friends data
 * comes from asynchronous callbacks. Two flags allow only one request of each kind at a time, and
 * currentCallType and lastStatisticNameToGet link each response back to its request.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using LannoRen.Functionality;
using UnityEngine;
using Gameplay;
using DataPlatform;
using UnityPlugin;
using ConsoleUtils;
using UnityAOT;
using System.Runtime.InteropServices;
using LB = LannoRen.Functionality.LeaderboardLayout;

/// <summary>
/// Scene singleton. Start must run before any leaderboard lookup, because it builds the track maps
/// and the per-track caches.
/// </summary>
public class XboxDataPlatformAndLiveServices : SingletonBehaviour<XboxDataPlatformAndLiveServices> {
	/// <summary>
	/// Request for the event manifest text asset; LoadManifest waits on it, so it must be assigned
	/// before that coroutine starts.
	/// </summary>
	private ResourceRequest 								eventManifest;
	private TitlePresenceChangeSubscription					TitlePresenceSubscription;
    private DevicePresenceChangeSubscription                DevicePresenceSubscription;

    /// <summary>
    /// Native bridge for the global leaderboard path. CallWebService's return value becomes
    /// webServiceCallStarted, IsWebServiceCallFinished is polled in Update, and ReadServiceResponse
    /// fills the two buffers passed to it with the response headers and body.
    /// </summary>
    [DllImport("LiveServices")]
    private static extern void XboxLiveService_GetSocialRelationshipsAsync();
    [DllImport("LiveServices")]
    private static extern bool XboxLiveService_CallWebService(string ServiceURL);
    [DllImport("LiveServices")]
	private static extern bool XboxLiveService_IsWebServiceCallFinished();
    [DllImport("LiveServices")]
    private static extern bool XboxLiveService_ReadServiceResponse(IntPtr strHeaders, IntPtr strData);

	/// <summary>
	/// New GUID per instance; GenerateNewGameSessionId replaces it and GetGameSessionID returns the
	/// current one.
	/// </summary>
	private Guid GameSessionId = Guid.NewGuid();

	/// <summary>
	/// Allow-list for SetPresenceStringsForAll; any other presence string is ignored.
	/// </summary>
	List<string> presenceStrings = new List<string>( new string[]{
		"InGame",
		"InMenu",
		"WaitingForRace",
		"InGarage"});

	/// <summary>
	/// Vehicle IDs accepted by SendUnlockCarEvent and SendUpdateCarLevel; other IDs skip the event
	/// body.
	/// </summary>
	List<string> vehicleIDs = new List<string>( new string[]{
		"CCN1",
		"3OSW",
		"GKS5",
		"98AR",
		"ARW4",
		"C1KK",
		"ESNR",
		"OUUV",
		"NQ90",
		"9LER"});

    /// <summary>
    /// Level IDs that SendUpdateCarLevel also requires, on top of a known vehicle ID.
    /// </summary>
    List<string> carExtremeLevelsIDs = new List<string>(new string[] {
        "H42Y",
        "H0TG",
        "XGQ2",
        "9ZID",
        "5BP7",
        "MI76",
        "IRRZ",
        "35LI",
        "QYYI",
        "I13F"});

    /// <summary>
    /// True while a native global-leaderboard call is in flight. Update polls only while it is set,
    /// and both global request methods refuse to start while it is set. It is cleared on response,
    /// on a failed read, or by ResetAfterConnectingConsoleToInternet.
    /// </summary>
    private bool webServiceCallStarted = false;
    /// <summary>
    /// The same one-at-a-time guard for the friends (social group) requests; each social callback
    /// clears it on both success and failure.
    /// </summary>
    private bool requestingLeaderboardData = false;

    // Store how many ranks we are going to get from the service with each call
    private int MAX_GLOBAL_RANKS_TO_GET = 12;
    // Store how many ranks we are going to get from the service with each call
    private int MAX_SOCIAL_RANKS_TO_GET = 40;
    // Store how many ranks we are going to get from the service at all
    public int MAX_SNAPSHOT_RANKS = 48; // needs to be divisable by 6, or will get smaller numbers of previous ranks later
    public int PREVOIUS_RANKS_TO_GET_COUNT = 6;

    /// <summary>
    /// Tags what the pending native call was for, so OnDataReceivedFromServer knows whether to
    /// store the player's own row or to append ranked rows; it returns to None once the response is
    /// handled.
    /// </summary>
    public enum CallType
    {
        None = 0,
        MyGlobal,
        Global
    }

    public CallType currentCallType = CallType.None;

    /// <summary>
    /// Social callbacks do not receive the track, so this holds the statistic name of the single
    /// in-flight social request; each callback maps it back to a track and then clears it.
    /// </summary>
    private string lastStatisticNameToGet = String.Empty;

    /// <summary>
    /// Both maps are keyed by track name and filled by InitializeMaps. Global requests use the
    /// leaderboard name, while global responses and all social requests resolve the track through
    /// the statistic map, so a track needs entries in both maps to complete.
    /// </summary>
    private Dictionary<string, string> trackNameAndLeaderboardName = new Dictionary<string, string>();
    private Dictionary<string, string> trackNameAndStatisticName = new Dictionary<string, string>();

    /// <summary>
    /// Holds a global cache and a friends cache per track, picked by FindLeaderboardForTrack(track,
    /// isFriends).
    /// </summary>
    public LeaderboardDataContainer leaderboardContainer = new LeaderboardDataContainer();
    /// <summary>
    /// Track list given to the container in Start; each name here has an entry in both maps built
    /// by InitializeMaps.
    /// </summary>
    string[] allTracks = { "zone_1_5", "zone_1_6", "zone_1_7", "zone_1_8", "zone_9_1", "zone_9_2", "zone_10_1", "zone_10_2", "zone_2_4", "zone_2_5", "zone_2_6", "zone_6_1", "zone_6_2", "zone_5_1", "zone_5_2", "zone_5_3", "track_3_1", "track_3_2", "track_3_3", "track_3_4", "track_7_1", "track_7_4", "track_2_1", "track_2_2", "track_2_3", "track_1_1", "track_1_2", "track_1_3", "track_1_4" };

    /// <summary>
    /// These can be set beforehand or found lazily by GetLeaderboardsPanels the first time rows are
    /// drawn.
    /// </summary>
    public LeaderboardsPanel globalLeaderboardsPanel;
    public LeaderboardsPanel friendsLeaderboardsPanel;

    /// <summary>
    /// Columns shown on global rows, which carry laps, drift time and horsepower from the row
    /// metadata.
    /// </summary>
    public LB.DataFilter globalLbDataFilter = new LB.DataFilter() {
        position = true,
        avatar = false,
        playerName = true,
        laps = true,
        time = true,
        engine = true,
        score = true,
        starbar = false,
        coinsCollected = false,
        coinBonus = false
    };

    /// <summary>
    /// Social rows are stored with zero laps, time and engine, so this filter shows only position,
    /// name and score.
    /// </summary>
    public LB.DataFilter socialLbDataFilter = new LB.DataFilter() {
        position = true,
        avatar = false,
        playerName = true,
        laps = false,
        time = false,
        engine = false,
        score = true,
        starbar = false,
        coinsCollected = false,
        coinBonus = false
    };

    /// <summary>
    /// Static, so subscribers are shared across scene loads. The first three start as empty
    /// delegates; every call site still null-checks them, including OnGettingLeaderboardError,
    /// which has no default.
    /// </summary>
    public static Action OnGetLeaderboardCallFinished = delegate { };
    public static Action OnGetLeaderboardCallStarted = delegate { };
    public static Action OnLeaderboardDataReady = delegate { };
    public static Action OnGettingLeaderboardError;

    void OnEnable()
	{
	}

	void OnDisable()
	{
	}

	private void Start()
	{
        // The container must exist before InitializeMaps and before any ListLeaderboards call
        // reaches FindLeaderboardForTrack.
        leaderboardContainer.InitializeLeaderboardContainer(allTracks);
        InitializeMaps();
    }

    private void AchievementsManager_OnUnlockNotifications(AchievementUnlockedEventArgs payload)
    {
    }

    /// <summary>
    /// Coroutine: waits for the manifest request to finish, then builds the event manager from its
    /// text. A null request or a non-TextAsset result throws.
    /// </summary>
    IEnumerator LoadManifest()
	{
		yield return new WaitUntil(() => eventManifest.isDone);
		
		TextAsset eventManifestText = eventManifest.asset as TextAsset;
		
		EventManager.CreateFromText(eventManifestText.text);
	}

	public Guid GetGameSessionID(){
		return GameSessionId;
	}

	/// <summary>
	/// Later GetGameSessionID calls return the new value.
	/// </summary>
	public void GenerateNewGameSessionId(){
		GameSessionId = Guid.NewGuid ();
	}
	
	private void OnPresenceSet(bool setOk, int resultCode)
	{
    }

	/// <summary>
	/// Applies one allowed presence string to every player in GameplayController.players, passing
	/// the profile ID cast to int and the profile UID.
	/// </summary>
	public void SetPresenceStringsForAll(string presenceString)
	{
		if (presenceStrings.Contains (presenceString)) 
		{
			for (int i = 0; i < GameplayController.players.Count; i++) 
			{
				SetPlayerPresenceString((int)GameplayController.players[i].profile.ID, GameplayController.players[i].profile.UID,presenceString);
			}
		}
	}

    // xuid = profile profile.UID
    public void SetPlayerPresenceString(int userId, string xuid, string presenceId)
    {
    }

    // xuid = profile UID
    public void GetPresenceStringForPlayer(ulong userId, string xuid)
    {
    }

    /// <summary>
    /// Logs each device record and its title records at error level, so they show up in filtered
    /// logs.
    /// </summary>
    void OnGetPresence(PresenceRecord result, GetObjectAsyncOp<PresenceRecord> op)
    {
        foreach (PresenceDeviceRecord deviceRecord in result.PresenceDeviceRecords)
        {
            Debug.LogError("Device type " + deviceRecord.DeviceType.ToString() + " " + deviceRecord.PresenceTitleRecords.Length); ;
            foreach (PresenceTitleRecord titleRecord in deviceRecord.PresenceTitleRecords)
            {
                Debug.LogError("Presence " + titleRecord.Presence);
                Debug.LogError("TitleName " + titleRecord.TitleName);
            }
        }
    }

	/// <summary>
	/// Requests all achievements for this title for the user; the skip and max-items arguments of 0
	/// ask for the whole list, and the result arrives in OnAchievementSnapshotReady.
	/// </summary>
	void GetPlayerAchievements(int xboxUserId, string xboxUID)
	{
        AchievementsManager.GetAchievementsForTitleIdAsync(
            xboxUserId,
            xboxUID,
            ConsoleUtils.ConsoleUtilsManager.TitleIdInt(),
            AchievementType.All,
            false,
            AchievementOrderBy.TitleId,
            0,
            0, // Return the entire list of achievements
            OnAchievementSnapshotReady);
    }

	/// <summary>
	/// On success, builds a text table with one line per achievement: "[x]" when achieved, blanks
	/// otherwise, the name padded to 20 characters, then the unlocked or locked description.
	/// </summary>
	private void OnAchievementSnapshotReady(AchievementsResult achievements, GetObjectAsyncOp<AchievementsResult> op)
	{
        if (!op.Success) { return; }

        StringBuilder achString = new StringBuilder();
        achString.Append("\nAchievements\n---------------------------\n\n");

        for (int i = 0; i < achievements.Items.Length; ++i)
        {
            Achievement ach = achievements.Items[i];
            bool unlocked = ach.ProgressState == AchievementProgressState.Achieved;

            achString.Append(string.Format("[{0}] {1} - {2}\n", unlocked ? "x" : "  ", ach.Name.PadRight(20), unlocked ? ach.UnlockedDescription : ach.LockedDescription));
        }
    }

    public void ShowAchievementUI(int xboxUserId)
	{
        // The user id is cast to uint for the system achievements UI.
        AchievementsManager.LaunchAchievementsUIAsync((uint)xboxUserId, ConsoleUtilsManager.TitleIdInt(), null);
    }

    /// <summary>
    /// Asks for one named statistic of one user; the result goes to DrawPlayerStatistics.
    /// </summary>
    public void GetStatisticsDataForUser(int xboxUserId, string xboxUID, string statisticToQuery)
	{
        StatisticsManager.GetSingleUserStatisticsAsync(
            xboxUserId,
            xboxUID,
            ConsoleUtilsManager.PrimaryServiceConfigId(),
            statisticToQuery,
            DrawPlayerStatistics);
    }

	/// <summary>
	/// Walks the returned service-configuration statistics only when the operation exists, has
	/// completed and succeeded.
	/// </summary>
	private void DrawPlayerStatistics(UserStatisticsResult statistics, GetObjectAsyncOp<UserStatisticsResult> sd)
	{
        // check to see if the get async call was a success or not.
        if (sd != null && sd.IsComplete && sd.Success)
        {
            foreach (ServiceConfigurationStatistic s in sd.ResultObject)
            {
                // get each statistic on this entity
                foreach (Statistic stat in s)
                {
                }
            }
        }
    }

	/// <summary>
	/// Strips underscores to form the track id, for example "zone_1_5" becomes "zone15".
	/// </summary>
	string ConvertTrackName(string trackName)
	{
		string id = trackName.Replace ("_", string.Empty);
		return id;
	}

    /// <summary>
    /// Returns an empty string for any input.
    /// </summary>
    string ConvertSeasonName(string seasonName, bool track)
	{
		return string.Empty;
	}

	#region EventHubs
	// Track progress
	public void SendEndRaceEvent(string xboxUID, string trackName, uint scores, uint driftTimeInSeconds, uint laps, uint horsePower, Boolean completed, string vechicleId, int stars, float longestDriftTime, float distanceTraveled)
	{
		string trackId = ConvertTrackName(trackName);
    }

	//Track progress
	public void SendUpdateStarsProgressOnTrack(string userId, string trackId)
	{
		var id = ConvertTrackName (trackId);
    }

    // Multiplayer
    public void SendOnMultiplayerRaceEndEvent(string xboxUID, bool win)
	{
	}

	// Progression
	public void SendStartRaceEvent(string userId, string trackName, string vechicleId)
	{
		var id = ConvertTrackName (trackName);
    }

    // Progression

    // SeasonId are generated on gameplay programmer side.
    public void SendSeasonUnlockeEvent(string xboxUID, string seasonId)
	{
		// Spaces are removed from the season id, so "Season 1" becomes "Season1".
		var newSeasonId = seasonId.Replace (" ", string.Empty);
    }

    // Progression
    public void SendAddReputationPoints(string xboxUID, int playerReputation)
    {
    }

    /// <summary>
    /// Acts only for vehicle IDs in vehicleIDs.
    /// </summary>
    public void SendUnlockCarEvent(string xboxUID, string vechicleId)
    {
        if (vehicleIDs.Contains(vechicleId))
        {
        }
    }


    // Track progress
    public void SendBonusEventProgress(string xboxUID, string trackName, string bonusEventId)
	{
		var trackId = ConvertTrackName (trackName);
    }

    // Progression
    public void SendUpdateCarLevel(string xboxUID, string vechicleId, string carLevel)
    {
        // Acts only when both the vehicle and the level are in their lists.
        if (vehicleIDs.Contains(vechicleId) && carExtremeLevelsIDs.Contains(carLevel))
        {
        }
    }

	public void SendSectionId(string articleId)
	{
    }

    #endregion

    #region LeaderboardWork

    /// <summary>
    /// Builds both track lookups. Dictionary.Add throws on a duplicate key, so a second call on the
    /// same instance throws; Start calls it once. Statistic names are "BestScoreOnTrack.TrackID."
    /// plus the underscore-free track name, for example zone_10_1 maps to "...zone101".
    /// </summary>
    public void InitializeMaps()
    {
        trackNameAndLeaderboardName.Add("track_1_1", "BestScoreAtFuji11");
        trackNameAndLeaderboardName.Add("track_1_2", "BestScoreAtFuji12");
        trackNameAndLeaderboardName.Add("track_1_3", "BestScoreAtFuji13");
        trackNameAndLeaderboardName.Add("track_1_4", "BestScoreAtFuji14");
        trackNameAndLeaderboardName.Add("zone_1_5", "BestScoreAtFuji15");
        trackNameAndLeaderboardName.Add("zone_1_6", "BestScoreAtFuji16");
        trackNameAndLeaderboardName.Add("zone_1_7", "BestScoreAtFuji17");
        trackNameAndLeaderboardName.Add("zone_1_8", "BestScoreAtFuji18");

        trackNameAndStatisticName.Add("track_1_1", "BestScoreOnTrack.TrackID.track11");
        trackNameAndStatisticName.Add("track_1_2", "BestScoreOnTrack.TrackID.track12");
        trackNameAndStatisticName.Add("track_1_3", "BestScoreOnTrack.TrackID.track13");
        trackNameAndStatisticName.Add("track_1_4", "BestScoreOnTrack.TrackID.track14");
        trackNameAndStatisticName.Add("zone_1_5", "BestScoreOnTrack.TrackID.zone15");
        trackNameAndStatisticName.Add("zone_1_6", "BestScoreOnTrack.TrackID.zone16");
        trackNameAndStatisticName.Add("zone_1_7", "BestScoreOnTrack.TrackID.zone17");
        trackNameAndStatisticName.Add("zone_1_8", "BestScoreOnTrack.TrackID.zone18");

        trackNameAndLeaderboardName.Add("track_2_1", "BestScoreAtOffroad21");
        trackNameAndLeaderboardName.Add("track_2_2", "BestScoreAtOffroad22");
        trackNameAndLeaderboardName.Add("track_2_3", "BestScoreAtOffroad23");
        trackNameAndLeaderboardName.Add("zone_2_4", "BestScoreAtOffroad24");
        trackNameAndLeaderboardName.Add("zone_2_5", "BestScoreAtOffroad25");
        trackNameAndLeaderboardName.Add("zone_2_6", "BestScoreAtOffroad26");

        trackNameAndStatisticName.Add("track_2_1", "BestScoreOnTrack.TrackID.track21");
        trackNameAndStatisticName.Add("track_2_2", "BestScoreOnTrack.TrackID.track22");
        trackNameAndStatisticName.Add("track_2_3", "BestScoreOnTrack.TrackID.track23");
        trackNameAndStatisticName.Add("zone_2_4", "BestScoreOnTrack.TrackID.zone24");
        trackNameAndStatisticName.Add("zone_2_5", "BestScoreOnTrack.TrackID.zone25");
        trackNameAndStatisticName.Add("zone_2_6", "BestScoreOnTrack.TrackID.zone26");

        trackNameAndLeaderboardName.Add("track_3_1", "BestScoreAtSpain31");
        trackNameAndLeaderboardName.Add("track_3_2", "BestScoreAtSpain32");
        trackNameAndLeaderboardName.Add("track_3_3", "BestScoreAtSpain33");
        trackNameAndLeaderboardName.Add("track_3_4", "BestScoreAtSpain34");

        trackNameAndStatisticName.Add("track_3_1", "BestScoreOnTrack.TrackID.track31");
        trackNameAndStatisticName.Add("track_3_2", "BestScoreOnTrack.TrackID.track32");
        trackNameAndStatisticName.Add("track_3_3", "BestScoreOnTrack.TrackID.track33");
        trackNameAndStatisticName.Add("track_3_4", "BestScoreOnTrack.TrackID.track34");

        trackNameAndLeaderboardName.Add("zone_5_1", "BestScoreAtParkinArena51");
        trackNameAndLeaderboardName.Add("zone_5_2", "BestScoreAtParkinArena52");
        trackNameAndLeaderboardName.Add("zone_5_3", "BestScoreAtParkinArena53");

        trackNameAndStatisticName.Add("zone_5_1", "BestScoreOnTrack.TrackID.zone51");
        trackNameAndStatisticName.Add("zone_5_2", "BestScoreOnTrack.TrackID.zone52");
        trackNameAndStatisticName.Add("zone_5_3", "BestScoreOnTrack.TrackID.zone53");

        trackNameAndLeaderboardName.Add("zone_6_1", "BestScoreAtParkinArena61");
        trackNameAndLeaderboardName.Add("zone_6_2", "BestScoreAtParkinArena62");

        trackNameAndStatisticName.Add("zone_6_1", "BestScoreOnTrack.TrackID.zone61");
        trackNameAndStatisticName.Add("zone_6_2", "BestScoreOnTrack.TrackID.zone62");

        trackNameAndLeaderboardName.Add("track_7_1", "BestScoreAtIrvindale71");
        trackNameAndLeaderboardName.Add("track_7_4", "BestScoreAtIrvindale74");

        trackNameAndStatisticName.Add("track_7_1", "BestScoreOnTrack.TrackID.track71");
        trackNameAndStatisticName.Add("track_7_4", "BestScoreOnTrack.TrackID.track74");

        trackNameAndLeaderboardName.Add("zone_9_1", "BestScoreAtDriftZone91");
        trackNameAndLeaderboardName.Add("zone_9_2", "BestScoreAtDriftZone92");

        trackNameAndStatisticName.Add("zone_9_1", "BestScoreOnTrack.TrackID.zone91");
        trackNameAndStatisticName.Add("zone_9_2", "BestScoreOnTrack.TrackID.zone92");

        trackNameAndLeaderboardName.Add("zone_10_1", "BestScoreAtDriftZone101");
        trackNameAndLeaderboardName.Add("zone_10_2", "BestScoreAtDriftZone102");

        trackNameAndStatisticName.Add("zone_10_1", "BestScoreOnTrack.TrackID.zone101");
        trackNameAndStatisticName.Add("zone_10_2", "BestScoreOnTrack.TrackID.zone102");
    }

    public void OnOnlineStateChanged(ConsoleUtils.XboxOneOnlineState newState)
    {
        if (newState == ConsoleUtils.XboxOneOnlineState.ConnectedToInternet)
        {

        }
        else if (newState == ConsoleUtils.XboxOneOnlineState.NotConnectedToInternet)
        {
        }
        else if (newState == ConsoleUtils.XboxOneOnlineState.SignedOut)
        {
        }
    }

    public bool IsCallingWebService()
    {
		return webServiceCallStarted;
    }

	public bool RequestingLeaderboardData()
	{
		return requestingLeaderboardData;
	}

    // If we are getting leaderboard data and internet connection was lost, we have to have a way to try 
    // again cauz we are gonna never get data back otherwise
    public void ResetAfterConnectingConsoleToInternet()
    {
        // Clearing both guards lets a new request start even if the lost call never answered; the
        // cache reset then makes every track fetch again.
        webServiceCallStarted = false;
        requestingLeaderboardData = false;
        // try get this all over again after connection
        ResetLeaderboardContainer();
    }

    public string GetCurrentTrackName()
    {
        // Uses the current level's pref name, the same key used by the track maps.
        return GlobalAssets.instance.levelsManager.currentLevel.levelPreffName;
    }

    /// <summary>
    /// Returns null for a track with no statistic; every caller treats null as a reason to stop.
    /// </summary>
    public string GetStatisticNameFromTrackName(string trackName)
    {
        string statisticName;

        if (trackNameAndStatisticName.TryGetValue(trackName, out statisticName))
        {
            return statisticName;
        }

        return null;
    }

	/// <summary>
	/// Linear reverse lookup over the statistic map. Values are distinct, so the first match is the
	/// only one, and an unknown name gives null.
	/// </summary>
	public string GetTrackNameFromStatisticName(string statisticName)
	{
        foreach (KeyValuePair<string, string> pair in trackNameAndStatisticName)
        {
            if (pair.Value == statisticName)
            {
                return pair.Key;
            }
        }

        return null;
    }

    /// <summary>
    /// Returns null for a track with no leaderboard, which makes the global requests return without
    /// doing anything.
    /// </summary>
    public string GetLeaderboardNameFromTrack(string trackName)
    {
        string leaderboardName;

        if (trackNameAndLeaderboardName.TryGetValue(trackName, out leaderboardName))
        {
            return leaderboardName;
        }

        return null;
    }

    /// <summary>
    /// Routes a fetch to the friends or global path; when the console is not connected, nothing is
    /// requested.
    /// </summary>
    private void GetLeaderboards(string trackName, bool isFriends, int skipToRank = -1)
    {
        if (Singleton<XboxConsoleUtils>.Instance.GetOnlineState() != ConsoleUtils.XboxOneOnlineState.ConnectedToInternet)
        {
            return;
        }

        if (isFriends)
        {
            GetFriendsLeaderboards(trackName);
        }
        else
        {
            GetGlobalLeaderboards(trackName);
        }
    }

    /// <summary>
    /// Two-step fetch for global data. The player's own row is fetched first, then record pages
    /// continue from the container's SkipToRank. When both are cached, or the track has no
    /// container, nothing is requested.
    /// </summary>
    private void GetGlobalLeaderboards(string trackName)
    {
        CachedLeaderboardData dataContainer = leaderboardContainer.FindLeaderboardForTrack(trackName, false);

        if (dataContainer != null) {
            if (!dataContainer.IsMyRecordCached)
            {
                GetMyGlobalLeaderboardData(trackName);
            }
            else if (!dataContainer.RecordsCached)
            {
                GetGlobalLeaderboardData(trackName, dataContainer.SkipToRank);
            }
        }
    }

    /// <summary>
    /// Same two-step order for friends: own rank first, then more social rows from SkipToRank.
    /// </summary>
    private void GetFriendsLeaderboards(string trackName)
    {
        CachedLeaderboardData dataContainer = leaderboardContainer.FindLeaderboardForTrack(trackName, true);

        if (dataContainer != null)
        {
            if (!dataContainer.IsMyRecordCached)
            {
                GetMySocialLeaderboardRank(trackName);
            }
            else if (!dataContainer.RecordsCached)
            {
                GetMoreSocialRecords(trackName, dataContainer.SkipToRank);
            }
        }
    }

    /// <summary>
    /// Asks for the one row at the local player (skipToUser with maxItems=1). It returns silently
    /// while a native call is in flight and does not check the online state itself; GetLeaderboards
    /// does that.
    /// </summary>
    public void GetMyGlobalLeaderboardData(string trackName)
    {
        string trackLeaderboardName = GetLeaderboardNameFromTrack(trackName);

        if (trackLeaderboardName == null)
        {
            return;
        }

        if (!webServiceCallStarted)
        {
            // Notify that leaderboards call started to clear all bids in tables and show loading
            if (OnGetLeaderboardCallStarted != null)
                OnGetLeaderboardCallStarted();

            // Assumes players[0] exists and uses its UID as the skip-to user.
            string leaderboardPath = "https://leaderboards.xboxlive.com/scids/" + ConsoleUtils.ConsoleUtilsManager.PrimaryServiceConfigId() + 
                "/leaderboards/" + trackLeaderboardName + "?include=valuemetadata" + "&skipToUser=" + GameplayController.players[0].profile.UID +
                "&maxItems=1";

            // Set before the call so the response handler stores the result as the player's own
            // record.
            currentCallType = CallType.MyGlobal;
            webServiceCallStarted = XboxLiveService_CallWebService(leaderboardPath);
        }
    }

    /// <summary>
    /// skipToRank -1 requests from the top of the board; any other value continues paging from that
    /// rank.
    /// </summary>
    public void GetGlobalLeaderboardData(string trackName, int skipToRank = -1)
    {
        if(webServiceCallStarted || ConsoleUtils.ConsoleUtilsManager.GetOnlineState() != ConsoleUtils.XboxOneOnlineState.ConnectedToInternet)
        {
            return;
        }

        string trackLeaderboardName = GetLeaderboardNameFromTrack(trackName);

        if (trackLeaderboardName == null)
        {
            return;
        }

        // Notify that leaderboards call started to clear all bids in tables and show loading
        if (OnGetLeaderboardCallStarted != null)
            OnGetLeaderboardCallStarted();

        string leaderboardPath;

        // Prepare leaderboards call path string
        if (skipToRank == -1)
        {
			// First page: no skip, MAX_GLOBAL_RANKS_TO_GET rows from rank 1.
			leaderboardPath = "https://leaderboards.xboxlive.com/scids/" + ConsoleUtils.ConsoleUtilsManager.PrimaryServiceConfigId() +
				"/leaderboards/" + trackLeaderboardName + "?include=valuemetadata" + "&maxItems=" + MAX_GLOBAL_RANKS_TO_GET;
		}
		else
		{
			// Later page: starts at skipToRank, which OnDataReceivedFromServer sets to the last
			// cached position plus one.
			leaderboardPath = "https://leaderboards.xboxlive.com/scids/" + ConsoleUtils.ConsoleUtilsManager.PrimaryServiceConfigId() + 
				"/leaderboards/" + trackLeaderboardName + "?include=valuemetadata" + "&skipToRank=" + skipToRank + "&maxItems=" + MAX_GLOBAL_RANKS_TO_GET;
		}

		currentCallType = CallType.Global;
		webServiceCallStarted = XboxLiveService_CallWebService(leaderboardPath);
    }

    /// <summary>
    /// Handles a completed native call. The finished event fires first, and the in-flight flag is
    /// cleared before parsing so that a follow-up page request made below can start.
    /// </summary>
    void OnDataReceivedFromServer(string data)
    {
        if(OnGetLeaderboardCallFinished != null)
            OnGetLeaderboardCallFinished();

        webServiceCallStarted = false;

        // With no players there is no local UID to match rows against, so the response is dropped.
        if (GameplayController.players.Count == 0)
        {
            return;
        }

        if (data != null && data != String.Empty)
        {
            var leaderboardData = JsonUtility.FromJson<LeaderboardJSONObject>(data);

            // Throttle info: when both counters are non-zero and current has reached max, the
            // response carries no rows to use and is dropped.
            if (leaderboardData.currentRequests != 0 && leaderboardData.maxRequests != 0 && leaderboardData.currentRequests >= leaderboardData.maxRequests)
            {
                return;
            }

            // A zero version with no ErrorType is taken as a normal leaderboard payload; anything
            // else is ignored.
            if (leaderboardData.version == 0 && leaderboardData.ErrorType == null)
            {
				// The response names its statistic, not its leaderboard, so the track is found
				// through the statistic map; an unmapped statistic ends handling.
				string trackName = GetTrackNameFromStatisticName(leaderboardData.leaderboardInfo.columnDefinition.statName);

				if (trackName == null)
				{
					return;
				}

				CachedLeaderboardData dataContainer = leaderboardContainer.FindLeaderboardForTrack (trackName, false);

                if (dataContainer == null)
                    return;

                if (leaderboardData.userList.Length > 0)
                {
                    for (int i = 0; i < leaderboardData.userList.Length; i++)
                    {
						string metadata = leaderboardData.userList[i].valuemetadata;

						// Extra per-row values are stored as a JSON string. When parsing yields
						// null, the score falls back to the row's value and laps, time and engine
						// become 0.
						var scoreMetadata = JsonUtility.FromJson<ValuemetadataClass>(metadata);

						int rScore = scoreMetadata != null ? scoreMetadata.Scores : leaderboardData.userList[i].value;
						int rLaps = scoreMetadata != null ? scoreMetadata.Laps : 0;
						int rTime = scoreMetadata != null ? scoreMetadata.DriftTimeInSeconds : 0;
						int rEngine = scoreMetadata != null ? scoreMetadata.HorsePower : 0;

                        if (currentCallType == CallType.MyGlobal)
                        {
							// For the own-row call, only the row whose xuid matches player 0 is
							// stored.
							if(leaderboardData.userList[i].xuid == Gameplay.GameplayController.players[0].profile.UID)
							{
								dataContainer.myRecord.PopulateRecordFields (leaderboardData.userList[i].rank, leaderboardData.userList[i].xuid, leaderboardData.userList[i].gamertag, rScore, rLaps, rTime, rEngine);
							}
                        }
                        else if (currentCallType == CallType.Global)
                        {
							// Each global row is appended and the total row count refreshed from
							// the response.
							Record recordToAdd = new Record ();
							recordToAdd.PopulateRecordFields (leaderboardData.userList [i].rank, leaderboardData.userList [i].xuid, leaderboardData.userList [i].gamertag, rScore, rLaps, rTime, rEngine);
							dataContainer.AddRecordToList (recordToAdd);
							dataContainer.TotalRecords = leaderboardData.leaderboardInfo.totalCount;
                        }
                    }
                }

                if(currentCallType == CallType.Global)
                {
                    currentCallType = CallType.None;

                    // Paging example for a board of 30: pages give 12, 24, then 30 records; 30 is
                    // not below the total, so paging stops. The last-position check also stops
                    // when the final rank has been reached.
                    if (dataContainer.cachedRecords.Count < dataContainer.TotalRecords &&
                        dataContainer.cachedRecords.Count < MAX_SNAPSHOT_RANKS &&
                        dataContainer.cachedRecords[dataContainer.cachedRecords.Count - 1].position != dataContainer.TotalRecords)
                    {
                        // Load more records starting at rank of last one in cachedRecords
                        GetGlobalLeaderboardData (trackName, dataContainer.cachedRecords [dataContainer.cachedRecords.Count - 1].position + 1);
                    } else
                    {
                        // Paging is complete, so the cache is marked done and the panel is drawn.
                        dataContainer.RecordsCached = true;
                        ListLeaderboards(trackName, false);
                    }
                }
                else if(currentCallType == CallType.MyGlobal)
                {
                    currentCallType = CallType.None;
                    // Marked cached even when no row matched the player; IsMyRecordFilled later
                    // tells the two cases apart. Re-entering GetGlobalLeaderboards then requests
                    // the first record page.
                    dataContainer.IsMyRecordCached = true;
                    GetGlobalLeaderboards(trackName);
                }
            }
        }
        else
        {
            // An empty or null body redraws the global panel's current track from whatever is
            // cached.
            if (globalLeaderboardsPanel != null)
                ListLeaderboards (globalLeaderboardsPanel.GetCurrentTrackName (), false);
        }
    }

    /// <summary>
    /// First friends step: one row at the local player in the "People" group, sorted descending. An
    /// unknown track raises OnGettingLeaderboardError instead.
    /// </summary>
    public void GetMySocialLeaderboardRank(string trackName)
    {
        string statisticName = GetStatisticNameFromTrackName(trackName);

        if (statisticName == null)
        {
            if (OnGettingLeaderboardError != null)
                OnGettingLeaderboardError();
            return;
        }

        if (!requestingLeaderboardData)
        {
            // Set before the request because the callback only learns the track from this field.
            lastStatisticNameToGet = statisticName;

            // Notify that leaderboards call started to clear all bids in tables and show loading
            if (OnGetLeaderboardCallStarted != null)
                OnGetLeaderboardCallStarted();

            requestingLeaderboardData = true;

            DataPlatform.LeaderboardManager.GetLeaderboardForSocialGroupWithSkipToUserAsync(
                (int)GameplayController.players[0].profile.ID,
                GameplayController.players[0].profile.UID,
                ConsoleUtilsManager.PrimaryServiceConfigId(),
                statisticName,
                "People",
                GameplayController.players[0].profile.UID,
                "Descending",
                1,
                OnGetLeaderboardForSocialGroupWithSkipToUserAsync);
        }
    }

    /// <summary>
    /// Next friends page: MAX_SOCIAL_RANKS_TO_GET rows from skipToRank, only when online, the track
    /// is known and no social request is pending.
    /// </summary>
    public void GetMoreSocialRecords(string trackName, int skipToRank)
    {
        if (ConsoleUtils.ConsoleUtilsManager.GetOnlineState() != ConsoleUtils.XboxOneOnlineState.ConnectedToInternet)
        {
            return;
        }

        string statisticName = GetStatisticNameFromTrackName(trackName);

        if (statisticName == null)
        {
            return;
        }

        if(!requestingLeaderboardData)
        {
            lastStatisticNameToGet = statisticName;

            // Notify that leaderboards call started to clear all bids in tables and show loading
            if (OnGetLeaderboardCallStarted != null)
                OnGetLeaderboardCallStarted();

            requestingLeaderboardData = true;

            DataPlatform.LeaderboardManager.GetLeaderboardForSocialGroupWithSkipToRankAsync(
                (int)GameplayController.players[0].profile.ID,
                GameplayController.players[0].profile.UID,
                ConsoleUtilsManager.PrimaryServiceConfigId(),
                statisticName,
                "People",
                (uint)skipToRank,
                "Descending",
                (uint)MAX_SOCIAL_RANKS_TO_GET,
                OnGetMoreLeaderboardsForSocialGroupWithSkipToRank);
        }
    }

    /// <summary>
    /// Own-rank callback. On success it finds player 0's row, takes the score from the row's first
    /// column parsed as int, and stores zeros for laps, time and engine.
    /// </summary>
    void OnGetLeaderboardForSocialGroupWithSkipToUserAsync(LeaderboardResults leaderboard, GetObjectAsyncOp<LeaderboardResults> op)
    {
	    if (op.Success && op.IsComplete && op != null)
	    {
            if (OnGetLeaderboardCallFinished != null)
                OnGetLeaderboardCallFinished();

            // Response is in op.ResultObject
            string trackName = GetTrackNameFromStatisticName(lastStatisticNameToGet);

			if (trackName == null)
			{
				return;
			}

            // Cleared once the track is known, so a later social request stores its own statistic
            // name.
            lastStatisticNameToGet = String.Empty;

			CachedLeaderboardData dataContainer = leaderboardContainer.FindLeaderboardForTrack(trackName, true);

			// We need to find ourselves in all rows
			for (int i = 0; i < op.ResultObject.Rows.Length; i++) 
			{
				if (op.ResultObject.Rows [i].Xuid == GameplayController.players[0].profile.UID) 
				{
					// Found you!
					LeaderboardResultRow row = op.ResultObject.Rows [i];

                    dataContainer.myRecord.PopulateRecordFields ((int)row.Rank, row.Xuid, row.Gamertag, int.Parse(row [0]), 0, 0, 0);
				}
			}

			// Mark that you have data cached
			dataContainer.IsMyRecordCached = true;
            requestingLeaderboardData = false; // Require another web service call
            // The guard was just cleared, so this call reaches GetMoreSocialRecords, because the
            // own record is now cached.
            GetLeaderboards (trackName, true);
	    }
	    else
	    {
	        // On failure only the guard is cleared; nothing is cached, so the next
	        // ListLeaderboards tries again.
	        requestingLeaderboardData = false;
	    }
	}

	/// <summary>
	/// Social paging callback: appends every returned row and takes TotalRecords from the service's
	/// total row count.
	/// </summary>
	void OnGetMoreLeaderboardsForSocialGroupWithSkipToRank(LeaderboardResults leaderboard, GetObjectAsyncOp<LeaderboardResults> op)
	{
	    if (op.Success && op.IsComplete && op != null)
	    {
            if (OnGetLeaderboardCallFinished != null)
                OnGetLeaderboardCallFinished();

            // Response is in op.ResultObject
            string trackName = GetTrackNameFromStatisticName(lastStatisticNameToGet);

            if (trackName == null)
            {
                return;
            }

            lastStatisticNameToGet = String.Empty;
			CachedLeaderboardData dataContainer = leaderboardContainer.FindLeaderboardForTrack(trackName, true);
			dataContainer.TotalRecords = (int)op.ResultObject.TotalRowCount;

			for (int i = 0; i < op.ResultObject.Rows.Length; i++) 
			{
				LeaderboardResultRow row = op.ResultObject.Rows [i];
                Record recordToAdd = new Record ();
				recordToAdd.PopulateRecordFields ((int)row.Rank, row.Xuid, row.Gamertag, int.Parse(row [0]), 0, 0, 0);
				dataContainer.AddRecordToList (recordToAdd);
			}

			// Cleared before deciding, so GetMoreSocialRecords below is not blocked by this
			// request.
			requestingLeaderboardData = false;

			// Another page is requested from the last cached record's position while the cache is
			// below both the total and MAX_SNAPSHOT_RANKS; otherwise the cache is marked done and
			// drawn.
			if (dataContainer.cachedRecords.Count < dataContainer.TotalRecords &&
				dataContainer.cachedRecords.Count < MAX_SNAPSHOT_RANKS) 
			{
				// Load more records starting at rank of last one in cachedRecords
				GetMoreSocialRecords (trackName, dataContainer.cachedRecords [dataContainer.cachedRecords.Count - 1].position);
			} 
			else
			{
				dataContainer.RecordsCached = true;
				ListLeaderboards (trackName, true);
			}

	    }
	    else
	    {
	        requestingLeaderboardData = false;
	    }
	}

    /// <summary>
    /// Entry point for showing a board. Cached data is drawn at once; otherwise, when online, a
    /// fetch starts, and the fetch callbacks return here once paging completes.
    /// </summary>
    public void ListLeaderboards(string trackName, bool isFriends)
    {
        CachedLeaderboardData dataContainer = leaderboardContainer.FindLeaderboardForTrack(trackName, isFriends);

        if (dataContainer != null)
        {
            if (dataContainer.HasCachedRecords())
            {
                PopulateRowsWithLeaderboardData(trackName, dataContainer);
            } 
            else if (Singleton <XboxConsoleUtils>.Instance.GetOnlineState() == ConsoleUtils.XboxOneOnlineState.ConnectedToInternet)
            {
                GetLeaderboards(trackName, dataContainer.IsFriends(), -1);
            }
        }
    }

    /// <summary>
    /// Converts a cached record into a gameplay entry; the friends or global filter then decides
    /// which columns the row shows.
    /// </summary>
    public void PopulateRank(Record data, LB.Row rowToPopulate, bool isFriend = false)
    {
        GameplayEntry entry;

        // Having data.laps = 0, data.horsePower = 0, data.driftTimeInSeconds = 0 will fill in empty rows on leaderboards
        entry = new GameplayEntry() { time = data.driftTimeInSeconds, laps = data.laps, engine = data.horsePower, score = data.score, coinBonus = 0, coinsCollected = 0, star = 0, reputation = 0, order = 0, additionalData = new GameplayEntry.NoneSerializedData() { avatar = null, isNewHighscore = false, playerName = data.gamertag, position = data.position } };

        rowToPopulate.Fill(isFriend ? this.socialLbDataFilter : this.globalLbDataFilter, entry, true);
    }

    void GetLeaderboardsPanels()
    {
        // Finds every panel in the scene and assigns it by kind; when several of one kind exist,
        // the last one found wins.
        LeaderboardsPanel[] leaderboardsPanels = FindObjectsOfType(typeof(LeaderboardsPanel)) as LeaderboardsPanel[];

        for (int i = 0; i < leaderboardsPanels.Length; i++)
        {
            if (leaderboardsPanels[i].IsFriendsPanel())
            {
                friendsLeaderboardsPanel = leaderboardsPanels[i];
            }
            else if (leaderboardsPanels[i].IsFriendsPanel() == false)
            {
                globalLeaderboardsPanel = leaderboardsPanels[i];
            }
        }
    }

    /// <summary>
    /// Draws a cached board into the matching panel. If the panel now shows a different track, it
    /// lists that track instead, so a late response never fills the wrong board. Rows start at the
    /// cached index of the panel's starting rank, or at index 0 when that rank is not cached.
    /// </summary>
    public void PopulateRowsWithLeaderboardData(string trackName, CachedLeaderboardData leaderboardData)
    {
		if (leaderboardData.IsFriends ()) 
		{
			if (friendsLeaderboardsPanel == null)
			{
				GetLeaderboardsPanels();
			}

			if (friendsLeaderboardsPanel == null) {
				return;
			}

			string currentFriendsTrackName = friendsLeaderboardsPanel.GetCurrentTrackName ();

			if (trackName != currentFriendsTrackName) 
			{
				ListLeaderboards (currentFriendsTrackName, leaderboardData.IsFriends ());
				return;
			}

			int startFillingLeaderboardTableFromRank = friendsLeaderboardsPanel.startFillingTableFromRank;
			int positionOfTiedFirstIndividual = leaderboardData.GetIndexOfRank(startFillingLeaderboardTableFromRank);

			// Workaround for when leaderboards call was not succesefull
			if (positionOfTiedFirstIndividual == -1) {
				positionOfTiedFirstIndividual = 0;
			}

			if (OnLeaderboardDataReady != null)
				OnLeaderboardDataReady();

			friendsLeaderboardsPanel.SetDataAvailable();

			if (friendsLeaderboardsPanel.table.useMeRow)
			{
				if (leaderboardData.IsMyRecordFilled ()) {
					PopulateRank (leaderboardData.myRecord, friendsLeaderboardsPanel.table.myRow, true);
				} else {
					friendsLeaderboardsPanel.table.myRow.layoutElements.SetNotApplicable ();
				}
			}

			// Window example: with 6 table rows, a start index of 10 and 14 cached records, rows
			// 0–3 show records 10–13 and rows 4–5 are marked not applicable.
			for (int i = 0; i < friendsLeaderboardsPanel.table.count; i++) {
				if (positionOfTiedFirstIndividual + i < leaderboardData.cachedRecords.Count) {
					PopulateRank (leaderboardData.cachedRecords [positionOfTiedFirstIndividual + i], friendsLeaderboardsPanel.table.rows [i], true);
				} else {
					friendsLeaderboardsPanel.table.rows [i].layoutElements.SetNotApplicable ();
				}
			}
		} 
		else if(!leaderboardData.IsFriends ()) 
		{
			if( globalLeaderboardsPanel == null)
			{
				GetLeaderboardsPanels();
			}

			if (globalLeaderboardsPanel == null) {
				return;
			}

			string currentGlobalTrackName = globalLeaderboardsPanel.GetCurrentTrackName ();

			if (trackName != currentGlobalTrackName) 
			{
				ListLeaderboards (currentGlobalTrackName, leaderboardData.IsFriends ());
				return;
			}

			int startFillingLeaderboardTableFromRank = globalLeaderboardsPanel.startFillingTableFromRank;
			int positionOfTiedFirstIndividual = leaderboardData.GetIndexOfRank(startFillingLeaderboardTableFromRank);

			// Workaround for when leaderboards call was not succesefull
			if (positionOfTiedFirstIndividual == -1) {
				positionOfTiedFirstIndividual = 0;
			}

			if (OnLeaderboardDataReady != null)
				OnLeaderboardDataReady();

			globalLeaderboardsPanel.SetDataAvailable();

			// The "me" row shows the player's own record only when it was actually filled;
			// otherwise it is marked not applicable.
			if (globalLeaderboardsPanel.table.useMeRow)
			{
				if (leaderboardData.IsMyRecordFilled ()) {
					PopulateRank (leaderboardData.myRecord, globalLeaderboardsPanel.table.myRow, false);
				} else {
					globalLeaderboardsPanel.table.myRow.layoutElements.SetNotApplicable ();
				}
			}

			for (int i = 0; i < globalLeaderboardsPanel.table.count; i++) {
				if (positionOfTiedFirstIndividual + i < leaderboardData.cachedRecords.Count) {
					PopulateRank (leaderboardData.cachedRecords [positionOfTiedFirstIndividual + i], globalLeaderboardsPanel.table.rows [i], false);
				} else {
					globalLeaderboardsPanel.table.rows [i].layoutElements.SetNotApplicable ();
				}
			}
		}
    }

	/// <summary>
	/// Polls the native call once per frame, only while one is in flight and the console is online.
	/// While offline the flag stays set, which is why ResetAfterConnectingConsoleToInternet clears
	/// it.
	/// </summary>
	void Update()
	{
		if (webServiceCallStarted && ConsoleUtils.ConsoleUtilsManager.GetOnlineState() == ConsoleUtils.XboxOneOnlineState.ConnectedToInternet)
		{
			if (XboxLiveService_IsWebServiceCallFinished ()) {
				string stringResultHeaders = new string (' ', 4096);
				GCHandle gcHandleStringHeaders = GCHandle.Alloc (stringResultHeaders, GCHandleType.Pinned);
				IntPtr pointerToStringHeaders = gcHandleStringHeaders.AddrOfPinnedObject ();

				string stringResultData = new string (' ', 4096);
				GCHandle gcHandleStringData = GCHandle.Alloc (stringResultData, GCHandleType.Pinned);
				IntPtr pointerToStringData = gcHandleStringData.AddrOfPinnedObject ();

				string stringHeaders = null;
				string stringData = null;

				// Headers and body are read back as ANSI strings only when the read succeeds;
				// otherwise both stay null.
				if (XboxLiveService_ReadServiceResponse (pointerToStringHeaders, pointerToStringData) == true) {
					stringHeaders = Marshal.PtrToStringAnsi (pointerToStringHeaders);
					stringData = Marshal.PtrToStringAnsi (pointerToStringData);
				}

				gcHandleStringHeaders.Free ();
				gcHandleStringData.Free ();

				// Null data clears the in-flight flag and fires the finished event without
				// touching the cache. Empty data still goes to OnDataReceivedFromServer, which
				// redraws from the cache.
				if (stringData != null) {
                    OnDataReceivedFromServer (stringData);
                } else {
                    webServiceCallStarted = false;
                    if (OnGetLeaderboardCallFinished != null)
                        OnGetLeaderboardCallFinished();
                }
			}
		}
	}

    /// <summary>
    /// Clears cached leaderboard data so that the next ListLeaderboards fetches again.
    /// </summary>
    public void ResetLeaderboardContainer()
    {
        leaderboardContainer.ResetDataInContainer();
    }

    #endregion
}
