/*
 * Maps a speed in km/h to an ESP strength, linear between the two speed bounds and flat outside
 * them.
 */
using UnityEngine;

namespace Game.TrafficSimulator
{
	public class PlayerCarESPStabilizer:MonoBehaviour
	{
		public float minEsp = 0.6f;
		public float minSpeed = 20f;

		public float maxEsp = 1f;
		public float maxSpeed = 70f;

		private void Awake()
		{
		}

		private void Update()
		{
		}

		private float CalculateESP(float speedKmh)
		{
			if (speedKmh <= minSpeed)
			{
				return minEsp;
			}

			if (speedKmh >= maxSpeed)
			{
				return maxEsp;
			}

			// With the defaults, 45 km/h gives t = 0.5, so the result is 0.8.
			var t = (speedKmh - minSpeed)/(maxSpeed - minSpeed);

			return minEsp + (maxEsp - minEsp) * t;

		}
	}
}
