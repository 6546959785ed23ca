/*
 * Data holder for one leaderboard row; the proxy looks entries up by GlobalRank.
 */
using UnityEngine;

public class LeaderboardsEntry
{
	public string Name;
	public Texture2D Avatar;
	public int Score;
	public int GlobalRank;
	public int DriftTime;
	public int Laps;
	public int HorsePower;
}
