/*
 * Immutable event data for timer callbacks: the constructor captures the delay, repeat count, this
 * step's delta time, the total elapsed time and the iteration count, and read-only properties
 * expose them. Nothing here computes these values; whoever raises the event supplies them all at
 * construction.
 */
using System;

namespace Game.Timers
{
	public class TimerArgs : EventArgs
	{
		#region Fields

		private float delay;
		private long repeatCount;
		private float deltaTime;
		private float totalTime;
		private long iterations;

		#endregion // Fields

		#region Constructions

		public TimerArgs (float delay, long repeatCount, 
			float deltaTime, float totalTime, long iterations)
		{
			this.delay = delay;
			this.repeatCount = repeatCount;
			this.deltaTime = deltaTime;
			this.totalTime = totalTime;
			this.iterations = iterations;
		}

		#endregion // Constructions

		#region Properties

		public float Delay {
			get {
				return delay;
			}
		}

		public long RepeatCount {
			get {
				return repeatCount;
			}
		}

		public float DeltaTime {
			get {
				return deltaTime;
			}
		}

		public float TotalTime {
			get {
				return totalTime;
			}
		}

		public long Iterations {
			get {
				return iterations;
			}
		}

		#endregion // Properties
	}
}
