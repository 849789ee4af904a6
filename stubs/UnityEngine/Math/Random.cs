// Stand-in for the Unity engine: UnityEngine.Random (seedable random numbers with Unity's semantics).
using System;

namespace UnityEngine
{
	/// <summary>
	/// Global pseudo-random generator: Xorshift128 seeded as Unity does in InitState. At start-up it
	/// is seeded from the clock, as in Unity; the host calls InitState to get repeatable runs. Not
	/// thread-safe, like Unity's (main thread only).
	/// </summary>
	public static class Random
	{
		static uint s0;
		static uint s1;
		static uint s2;
		static uint s3;

		static Random()
		{
			InitState(Environment.TickCount ^ (int)DateTime.UtcNow.Ticks);
		}

		/// <summary>Seeds the generator; the same seed gives the same sequence.</summary>
		public static void InitState(int seed)
		{
			s0 = (uint)seed;
			s1 = s0 * 1812433253U + 1U;
			s2 = s1 * 1812433253U + 1U;
			s3 = s2 * 1812433253U + 1U;
		}

		static uint NextUInt()
		{
			uint t = s0 ^ (s0 << 11);
			s0 = s1;
			s1 = s2;
			s2 = s3;
			s3 = s3 ^ (s3 >> 19) ^ t ^ (t >> 8);
			return s3;
		}

		/// <summary>Random float in 0..1, both ends included.</summary>
		public static float value
		{
			get { return (NextUInt() & 0x7FFFFFU) / 8388607.0f; }
		}

		/// <summary>Random float between min and max, both included (order of the bounds does not matter).</summary>
		public static float Range(float minInclusive, float maxInclusive)
		{
			float t = value;
			return (1.0f - t) * maxInclusive + t * minInclusive;
		}

		/// <summary>
		/// Random int with min included and max excluded; min when they are equal. When min > max,
		/// the result lies in (max, min].
		/// </summary>
		public static int Range(int minInclusive, int maxExclusive)
		{
			if (minInclusive < maxExclusive)
			{
				uint span = (uint)(maxExclusive - minInclusive);
				return (int)((uint)minInclusive + NextUInt() % span);
			}
			if (minInclusive > maxExclusive)
			{
				uint span = (uint)(minInclusive - maxExclusive);
				return (int)((uint)minInclusive - NextUInt() % span);
			}
			return minInclusive;
		}

		/// <summary>Random point on the surface of the unit sphere.</summary>
		public static Vector3 onUnitSphere
		{
			get
			{
				float z = Range(-1.0f, 1.0f);
				float angle = Range(0.0f, 2.0f * Mathf.PI);
				float radius = Mathf.Sqrt(Mathf.Max(0.0f, 1.0f - z * z));
				return new Vector3(radius * Mathf.Cos(angle), radius * Mathf.Sin(angle), z);
			}
		}

		/// <summary>Random point inside (or on) the unit sphere, uniformly distributed.</summary>
		public static Vector3 insideUnitSphere
		{
			get
			{
				Vector3 direction = onUnitSphere;
				float length = Mathf.Pow(value, 1.0f / 3.0f);
				return direction * length;
			}
		}
	}
}
