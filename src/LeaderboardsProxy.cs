/*
 * Routes leaderboard requests from a UI panel to a platform backend, here SteamLeaderboards, and
 * passes the backend's events back to the current LeaderboardsPanel. SetCurrentLeaderboard must
 * run before loading, because it clears the cache and paging flags and sets the panel that every
 * callback writes to. Rows are looked up by global rank in the cached array. A lookup near either
 * edge of the cached ranks asks the backend for another page.
 */
using System.Linq;
using LannoRen.Functionality;
using UnityEngine;

public class LeaderboardsProxy : SingletonBehaviour<LeaderboardsProxy>
{
	public SteamLeaderboards steamLeaderboards;
	public XboxDataPlatformAndLiveServices xboxLeaderboards;
	/// <summary>
	/// Distance in ranks from the cache edge that triggers paging. It is also the offset added to
	/// or subtracted from the rank that is requested.
	/// </summary>
	public int LoadingNewEntriesRange = 5;

	[HideInInspector]
	public LannoRen.Functionality.LeaderboardLayout.DataFilter DataFilterSettings= new LannoRen.Functionality.LeaderboardLayout.DataFilter
	{
		position = true,
		avatar = true,
		playerName = true,
		laps = true,
		time = true,
		engine = true,
		score = true,
		starbar = false,
		coinsCollected = false,
		coinBonus = false
	};

	private LeaderboardsEntry[] _cachedEntries;
	private LeaderboardsPanel _currentLeaderboardsPanel;
	private bool _leaderboardEntriesLoaded;
	private bool _loadingAdditionalEntries;
	private bool _loadingFirstAddtionalEntries;

	private ILeaderboards _leaderboardInterface;

	public void Awake()
	{
		// The Steam events are subscribed here, so steamLeaderboards must be assigned before Awake
		// runs.
		_leaderboardInterface = steamLeaderboards;

		steamLeaderboards.OnLeaderboardDataReady += OnLeaderboardDataReady;
		steamLeaderboards.OnEntriesLoaded += OnEntriesLoaded;
		steamLeaderboards.OnMyEntryLoaded += OnMyEntryLoaded;
	}

	/// <summary>
	/// Unity calls Reset when the component is added or reset in the editor. It fills both backend
	/// fields from the same GameObject.
	/// </summary>
	private void Reset()
	{
		steamLeaderboards = GetComponent<SteamLeaderboards>();
		xboxLeaderboards = GetComponent<XboxDataPlatformAndLiveServices>();
	}

	public void SetCurrentLeaderboard(LeaderboardsPanel panel)
	{
		_cachedEntries = null;
		_leaderboardEntriesLoaded = false;
		_loadingAdditionalEntries = false;
		_loadingFirstAddtionalEntries = false;
		_currentLeaderboardsPanel = panel;
	}

	public void LoadLeaderboardEntries(string leaderboardName, LeaderboardsType dataType)
	{
		_leaderboardInterface.LoadLeaderboardEntries(leaderboardName, dataType);
	}

	public void LoadAdditionalEntries(int currentLeaderboardPositionIndex)
	{
		_loadingAdditionalEntries = true;
		_currentLeaderboardsPanel.loadingAdditionaData = true;
		_leaderboardInterface.LoadAdditionalEntries(currentLeaderboardPositionIndex);
	}

	public void UploadLeaderboardScore(string leaderboardName, int points, int[] scoreDetails)
	{
		_leaderboardInterface.UploadLeaderboardScore(leaderboardName, points, scoreDetails);
	}

	/// <summary>
	/// index is a global rank, not an array position. It returns null when no cached entry has that
	/// rank, and SingleOrDefault throws if two entries share it. The cache must already be loaded.
	/// </summary>
	public LeaderboardsEntry GetEntryFromCachedArray(int index)
	{
		LeaderboardsEntry entry = _cachedEntries.SingleOrDefault(x=>x.GlobalRank == index);

		//------
		// If entry index in range:
		// we need more data to be loaded.
		if (!_loadingAdditionalEntries &&
		    IsAdditionalDataNeeded(ref index))
		{
			LoadAdditionalEntries(index);
		}

		return entry;
	}

	//
	//  CALLBACKS
	//
	private  void OnLeaderboardDataReady()
	{
		_currentLeaderboardsPanel.OnDataReady();
	}

	private void OnEntriesLoaded(LeaderboardsEntry[] entries)
	{
		// Each load replaces the cached array with the one received rather than merging into it.
		_cachedEntries = entries;
		_loadingAdditionalEntries = false;
		// Only the first load fills the panel rows. Later pages refresh the cache and clear the
		// loading flag.
		if (!_leaderboardEntriesLoaded)
		{
			_currentLeaderboardsPanel.PopulateRowsWithData(entries);
			_leaderboardEntriesLoaded = true;
		}
	}

	private void OnMyEntryLoaded(LeaderboardsEntry myEntry)
	{
		_currentLeaderboardsPanel.PopulateMyScoreRow(myEntry);
	}

	/// <summary>
	/// Example with cached ranks 11 to 30 and a range of 5: rank 26 gives index 31 and true. After
	/// a first page has loaded, rank 14 gives index 9 and true. Ranks below 10 never page, and
	/// backward paging needs _loadingFirstAddtionalEntries to be set first.
	/// </summary>
	private bool IsAdditionalDataNeeded(ref int index)
	{
		// This assumes the cache is sorted ascending by GlobalRank. An empty cache needs no paging.
		if (_cachedEntries.Length == 0)
		{
			return false;
		}

		int minGlobalRankIndex = _cachedEntries[0].GlobalRank;
		int maxGlobalRankIndex = _cachedEntries[_cachedEntries.Length - 1].GlobalRank;

		// First range not needed
		if (index < 10)
		{
			return false;
		}

		bool result = false;

		if (!_loadingFirstAddtionalEntries &&
		    index >= maxGlobalRankIndex - LoadingNewEntriesRange)
		{
			index += LoadingNewEntriesRange;
			result = true;
			_loadingFirstAddtionalEntries = true;
		}
		else if(_loadingFirstAddtionalEntries &&
		        index >= maxGlobalRankIndex - LoadingNewEntriesRange)
		{
			index += LoadingNewEntriesRange;
			result = true;
		}
		else if (_loadingFirstAddtionalEntries &&
		         index <= minGlobalRankIndex + LoadingNewEntriesRange)
		{
			index -= LoadingNewEntriesRange;
			result = true;
		}

		return result;
	}
}
