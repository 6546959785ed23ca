// Stand-in for UnityEngine's Random: a seedable System.Random underneath, so runs repeat exactly.
using System;

namespace UnityEngine
{
	public static class Random
	{
		private const int DefaultSeed = 12345;
		private const int ValueSteps = 1 << 24;

		private static int s_Seed = DefaultSeed;
		private static System.Random s_Rng = new System.Random(DefaultSeed);
		private static long s_Draws;

		// The seed and how many numbers were drawn since: restoring it replays the draws.
		[Serializable]
		public struct State
		{
			internal int seed;
			internal long draws;
		}

		public static State state
		{
			get { return new State { seed = s_Seed, draws = s_Draws }; }
			set
			{
				InitState(value.seed);
				for (; s_Draws < value.draws; s_Draws++)
				{
					s_Rng.Next();
				}
			}
		}

		[Obsolete("Deprecated. Use InitState() function or Random.state property instead.")]
		public static int seed
		{
			get { return s_Seed; }
			set { InitState(value); }
		}

		public static void InitState(int seed)
		{
			s_Seed = seed;
			s_Rng = new System.Random(seed);
			s_Draws = 0;
		}

		// 0..1, both ends included.
		public static float value
		{
			get { s_Draws++; return s_Rng.Next(0, ValueSteps + 1) / (float)ValueSteps; }
		}

		// Both ends included.
		public static float Range(float min, float max)
		{
			return min + (max - min) * value;
		}

		// min included, max excluded; min when they are equal.
		public static int Range(int min, int max)
		{
			if (min == max)
			{
				return min;
			}
			if (min < max)
			{
				return (int)(min + NextLong((long)max - min));
			}
			return (int)(min - NextLong((long)min - max));
		}

		private static long NextLong(long range)
		{
			s_Draws++;
			if (range <= int.MaxValue)
			{
				return s_Rng.Next((int)range);
			}
			return (long)(s_Rng.NextDouble() * range);
		}

		public static Vector3 insideUnitSphere
		{
			get
			{
				while (true)
				{
					Vector3 v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
					if (v.sqrMagnitude <= 1f)
					{
						return v;
					}
				}
			}
		}

		public static Vector3 onUnitSphere
		{
			get
			{
				while (true)
				{
					Vector3 v = insideUnitSphere;
					float sqr = v.sqrMagnitude;
					if (sqr > 1e-4f)
					{
						return v / (float)Math.Sqrt(sqr);
					}
				}
			}
		}

		public static Vector2 insideUnitCircle
		{
			get
			{
				while (true)
				{
					Vector2 v = new Vector2(Range(-1f, 1f), Range(-1f, 1f));
					if (v.sqrMagnitude <= 1f)
					{
						return v;
					}
				}
			}
		}

	}
}
