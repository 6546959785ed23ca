/*
 * Sets a tracks season's unlock reputation to 200, plus 150 per level of the previous season, plus
 * that season's own threshold.
 */
using System;
using Torvivio.Gameplay;

using UnityEngine;

namespace Gameplay
{
    [Serializable]
	public class TracksSeason : Season<TrackLevel>
	{
		public override void ComputeReputationToUnlock ( int index, Season previousSeason )
		{
            reputationToUnlock = 200 + previousSeason.pureLevels.Count * 150 + previousSeason.reputationToUnlock;
        }
	}
}
