/*
 * Two small holders that publish each change through a delegate. SetNew stores a checkpoint
 * position and fires onNew, while TrackPointHarvestInfo fires onInicialize on reset and onRecord
 * on each recorded id and quality.
 */
using UnityEngine;

namespace Gameplay
{
	public class CheckpointInfo
	{
		/// <summary>
		/// Starts as an empty lambda, so SetNew can invoke it without a null check.
		/// </summary>
		public System.Action<CheckpointInfo> onNew = (x) => { };

		public Vector3 position;

		public void SetNew(Vector3 position)
		{
			this.position = position;
			onNew(this);
		}

		public void Clear()
		{
		}
	}

	public class TrackPointHarvestInfo
	{
		public System.Action<TrackPointHarvestInfo> onInicialize = (x) => { };
		public System.Action<TrackPointHarvestInfo> onRecord = (x) => { };

		public int currentId;
		public float currentQuality;
		public int segmentCount;

		public void Inicialize(int count)
		{
			segmentCount = count;
			currentQuality = 0;
			currentId = 0;
			onInicialize(this);
		}

		public void Record(int id, float quality)
		{
			currentId = id;
			currentQuality = quality;
			onRecord(this);
		}

		public void Clear()
		{
			Inicialize(0);
		}
	}
}
