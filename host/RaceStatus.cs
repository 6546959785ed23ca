// What `show` prints of a race besides the HUD's texts: per player the race state, the car's telemetry, the drift, the
// road as the player's screen shows it (how far the car is off the driving line, where the line goes 20 m ahead), a
// wheel's force feedback effects (-1: not playing), and after the finish the result that was recorded (stars, cash,
// reputation, bonus goals); in a race against a ghost (Ghost or Multiplayer) where the ghost car is.
using System.Globalization;
using System.IO;
using Gameplay;
using UnityEngine;

namespace DriftHost
{
	public static class RaceStatus
	{
		public static void Show(TextWriter output)
		{
			if (!GameplayController.inGamePlay)
				return;
			CultureInfo c = CultureInfo.InvariantCulture;
			foreach (Player player in GameplayController.players)
			{
				if (!player.states.isCurrentlyPlaying || player.playerCar.rigInfo == null || !player.playerCar.gameObject)
					continue;
				GameplayStats stats = player.stats;
				PlayerCar.RigInfo rig = player.playerCar.rigInfo;
				output.WriteLine(string.Format(c, "race player {0}: {1}, life {2}, time left {3:0.0}, score {4:0}, segment {5:0}, lap {6}, {7:0} km/h, {8} rpm, gear {9}, drift {10:0}°{11}, quality {12:0.000}",
					player.playerId, player.states.gameplayState, player.states.lifeState, stats.timeLeft, stats.score, stats.trackSegmentScore, stats.lap,
					rig.speedKMPH, player.playerCar.vehicleControler.data.Get(1)[1] / 1000, rig.gearBox, stats.driftAngle, player.states.inDrift ? " (drifting)" : "", stats.driftQuality));
				Road(output, player);
				LogitechGSDK.WheelRecord wheel = LogitechGSDK.Wheel(0);
				if (player.input.HasWheel && wheel.connected)
					output.WriteLine(string.Format(c, "wheel 0 force feedback: collisions {0} (last {1}%), dirt road {2}%, slippery road {3}%",
						wheel.frontalCollisionCount, wheel.lastFrontalCollisionPercentage, wheel.dirtRoadPercentage, wheel.slipperyRoadPercentage));
				LevelStatistic result = player.states.levelStatisctic;
				if (player.states.IsGameOver && result != null)
				{
					GameplayEntry entry = result.lastEntry;
					int bonus = 0;
					if (entry.additionalData.scoredBonusEvents != null)
						bonus = System.Array.FindAll(entry.additionalData.scoredBonusEvents, b => b).Length;
					output.WriteLine(string.Format(c, "result player {0}: score {1}{2}, {3} stars, cash +{4}, reputation +{5}, bonus goals {6}/3, best {7}",
						player.playerId, entry.score, entry.additionalData.isNewHighscore ? " (new high score)" : "", entry.star, entry.coinsCollected,
						result.lastReputationGainedInCurrentSession, bonus, result.bestEntry.score));
				}
			}
			Ghost(output);
		}

		/// <summary>The ghost car while it is shown: how far it is ahead of (or behind) player 0 along the track, how far off
		/// the driving line, its speed, the score it had there and whether it still plays.</summary>
		static void Ghost(TextWriter output)
		{
			GhostController ghosts = GhostController.instance;
			GhostData ghost = ghosts != null ? SceneKit.Get<GhostData>(ghosts, "Player") : null;
			if (ghost == null || ghost.transform.childCount == 0 || !ghost.transform.GetChild(0).gameObject.activeInHierarchy)
				return;
			Vector3 car = ghost.transform.GetChild(0).position;
			string where = string.Format(CultureInfo.InvariantCulture, "at ({0:0}, {1:0}, {2:0})", car.x, car.y, car.z);
			TrackController track = GlobalAssets.instance.TracksContainer.Track;
			Spline line = track != null ? track.TrackSpline : null;
			Player player = GameplayController.mainPlayer;
			if (line != null && line.Length > 0f && player != null && player.playerCar.gameObject)
			{
				float param = line.GetClosestPointParam(car, 5, 0f, 1f);
				float ahead = (param - line.GetClosestPointParam(player.playerCar.gameObject.transform.position, 5, 0f, 1f)) * line.Length;
				if (track.LoopTrack)
					ahead = Mathf.Repeat(ahead + line.Length / 2f, line.Length) - line.Length / 2f;
				where += string.Format(CultureInfo.InvariantCulture, ", {0:0} m {1} player {2} along the track, {3:0} m off the line",
					Mathf.Abs(ahead), ahead < 0f ? "behind" : "ahead of", player.playerId, Vector3.Distance(line.GetPositionOnSpline(param), car));
			}
			output.WriteLine(string.Format(CultureInfo.InvariantCulture, "ghost: {0}, {1:0} km/h, score {2}, {3}",
				where, SceneKit.Get<float>(ghost, "_coreVelocity") * PlayerCar.RigInfo.mps_to_kmph, ghosts.PlayerScore, ghost.IsPlaying ? "playing" : "stopped"));
		}

		static void Road(TextWriter output, Player player)
		{
			float offLine;
			float angle = RoadAhead(player, out offLine);
			if (!float.IsNaN(angle))
				output.WriteLine(string.Format(CultureInfo.InvariantCulture, "road player {0}: {1:0} m off the line, which goes {2:0}° {3} 20 m ahead",
					player.playerId, offLine, Mathf.Abs(angle), angle < 0f ? "left" : "right"));
		}

		/// <summary>
		/// Where the driving line goes 20 m ahead of a player's car, in degrees from its heading (negative: left), and
		/// how far the car is off it; NaN without a track or after the finish.
		/// </summary>
		public static float RoadAhead(Player player, out float offLine)
		{
			offLine = 0f;
			TrackController track = GlobalAssets.instance.TracksContainer.Track;
			Spline line = track != null ? track.TrackSpline : null;
			if (line == null || line.Length <= 0f || player.states.IsGameOver || !player.playerCar.gameObject)
				return float.NaN;
			Transform car = player.playerCar.gameObject.transform;
			float param = line.GetClosestPointParam(car.position, 5, 0f, 1f);
			offLine = Vector3.Distance(line.GetPositionOnSpline(param), car.position);
			param += 20f / line.Length;
			Vector3 ahead = line.GetPositionOnSpline(track.LoopTrack ? Mathf.Repeat(param, 1f) : Mathf.Min(1f, param)) - car.position;
			Vector3 heading = player.playerCar.rigidBody.velocity.sqrMagnitude > 1f ? player.playerCar.rigidBody.velocity : car.forward;
			return Vector3.SignedAngle(new Vector3(heading.x, 0f, heading.z), new Vector3(ahead.x, 0f, ahead.z), Vector3.up);
		}
	}
}
