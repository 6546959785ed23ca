/*
 * Fetches leaderboard pages through the PHPBinding on the same object and caches parsed results by
 * request key. Each of the six fetch methods builds a key from a type prefix and its arguments. A
 * cached entry whose validityEndTime has not passed in UTC goes to the callback at once. Otherwise
 * a request is sent, and OnLeaderboardDownload parses, stores and delivers the result.
 */
using System.Collections.Generic;
using UnityEngine;

class LeaderboardManager : SingletonBehaviour<LeaderboardManager>
{
	private PHPBinding _phpBinding;

	private Dictionary<string, LeaderboardData> leaderboardCache = new Dictionary<string, LeaderboardData>();

	void Awake()
	{
		_phpBinding = GetComponent<PHPBinding>();
		// Registers this component as the singleton instance as soon as it wakes.
		SingletonBehaviour<LeaderboardManager>.instance = this;
	}

	public void FetchGlobalLeaderboard(int offset, int count, System.Action<LeaderboardData> callback)
	{
		// The key holds offset and count only; local and friend keys also hold the locale or
		// friend ids, so each locale or friend list gets its own cached entry.
		string key = "g_" + offset + "_" + count;

		// An entry is stale only once validityEndTime is strictly earlier than UtcNow, so
		// validityEndTime must be in UTC. A cache hit calls back before the method returns; a miss
		// calls back later or not at all.
		if (!leaderboardCache.ContainsKey(key) || (leaderboardCache[key].validityEndTime < System.DateTime.UtcNow))
		{
			_phpBinding.FetchLeaderboard(offset, count, null, 0, null, null, (succeed, text, data) =>
				{
					OnLeaderboardDownload(key, callback, succeed, text);
				}, null);
		}
		else
		{
			callback(leaderboardCache[key]);
		}
	}

	public void FetchLocalLeaderboard(int offset, int count, string locale, System.Action<LeaderboardData> callback)
	{
		string key = "l_" + offset + "_" + count + "_" + locale;

		if (!leaderboardCache.ContainsKey(key) || (leaderboardCache[key].validityEndTime < System.DateTime.UtcNow))
		{
			_phpBinding.FetchLeaderboard(offset, count, null, 0, locale, null, (succeed, text, data) =>
				{
					OnLeaderboardDownload(key, callback, succeed, text);
				}, null);
		}
		else
		{
			callback(leaderboardCache[key]);
		}
	}


	public void FetchGlobalLeaderboardForLevel(int offset, int count, int levelId, int trackId, System.Action<LeaderboardData> callback)
	{
		// Example: offset 0, count 10, level 3 and track 1 give "gl_0_10_3_1"; the prefix keeps it
		// apart from global or local pages with the same numbers.
		string key = "gl_" + offset + "_" + count + "_" + levelId + "_" + trackId;

		if (!leaderboardCache.ContainsKey(key) || (leaderboardCache[key].validityEndTime < System.DateTime.UtcNow))
		{
			_phpBinding.FetchLeaderboard(offset, count, levelId, trackId, null, null, (succeed, text, data) =>
				{
					OnLeaderboardDownload(key, callback, succeed, text);
				}, null);
		}
		else
		{
			callback(leaderboardCache[key]);
		}
	}

	public void FetchLocalLeaderboardForLevel(int offset, int count, int levelId, int trackId, string locale, System.Action<LeaderboardData> callback)
	{
		string key = "ll_" + offset + "_" + count + "_" + levelId + "_" + trackId + "_" + locale;

		if (!leaderboardCache.ContainsKey(key) || (leaderboardCache[key].validityEndTime < System.DateTime.UtcNow))
		{
			_phpBinding.FetchLeaderboard(offset, count, levelId, trackId, locale, null, (succeed, text, data) =>
				{
					OnLeaderboardDownload(key, callback, succeed, text);
				}, null);
		}
		else
		{
			callback(leaderboardCache[key]);
		}
	}

	public void FetchFriendsLeaderboardForLevel(int offset, int count, int levelId, int trackId, string friendIds, System.Action<LeaderboardData> callback)
	{
		// friendIds enters the key as given, so the same friends listed in another order get a
		// separate entry.
		string key = "f_" + offset + "_" + count + "_" + levelId + "_" + trackId + "_" + friendIds;

		if (!leaderboardCache.ContainsKey(key) || (leaderboardCache[key].validityEndTime < System.DateTime.UtcNow))
		{
			_phpBinding.FetchLeaderboard(offset, count, levelId, trackId, null, friendIds, (succeed, text, data) =>
				{
					// The friends variants also pass the local playerId as text in the last
					// argument.
					OnLeaderboardDownload(key, callback, succeed, text);
				}, FacebookSocialUtil.playerId.ToString());
		}
		else
		{
			callback(leaderboardCache[key]);
		}
	}

	public void FetchFriendsLeaderboard(int offset, int count, string friendIds, System.Action<LeaderboardData> callback)
	{
		string key = "fl_" + offset + "_" + count + "_" + friendIds;

		if (!leaderboardCache.ContainsKey(key) || (leaderboardCache[key].validityEndTime < System.DateTime.UtcNow))
		{
			_phpBinding.FetchLeaderboard(offset, count, null, 0, null, friendIds, (succeed, text, data) =>
				{
					OnLeaderboardDownload(key, callback, succeed, text);
				}, FacebookSocialUtil.playerId.ToString());
		}
		else
		{
			callback(leaderboardCache[key]);
		}
	}

	void OnLeaderboardDownload(string key, System.Action<LeaderboardData> callback, bool succeed, string text)
	{
		// A failed request never invokes the callback.
		if (succeed)
		{
			var data = LeaderboardData.Parse(text);
			if (data != null)
			{
				// Entries are replaced, never removed, so the cache keeps every key requested.
				if (leaderboardCache.ContainsKey(key))
				{
					leaderboardCache[key] = data;
				}
				else
				{
					leaderboardCache.Add(key, data);
				}

				callback(data);
			}
			else
			{
				// Parsing failed: fall back to the older cached entry, even if expired; with no
				// entry, the callback is not called.
				if (leaderboardCache.ContainsKey(key))
				{
					callback(leaderboardCache[key]);
				}
			}
		}
	}
}
