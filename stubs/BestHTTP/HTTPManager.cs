// Replacement for BestHTTP's HTTPManager (third-party library, not in the repository): keeps the requests in
// flight and finishes them on the main thread at the end of the engine's frames, pacing the frames to real
// time while the game waits for the network.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace BestHTTP
{
	internal static class HTTPManager
	{
		static readonly object sync = new object();
		static readonly List<ConnectionBase> inFlight = new List<ConnectionBase>();
		static readonly List<ConnectionBase> finished = new List<ConnectionBase>();
		static readonly Stopwatch clock = Stopwatch.StartNew();
		static double lastFrameEnd;
		static bool subscribed;

		// Main thread.
		public static void SendRequest(ConnectionBase connection)
		{
			if (!subscribed)
			{
				subscribed = true;
				lastFrameEnd = clock.Elapsed.TotalSeconds;
				UnityEngine.Engine.FrameEnded += OnFrameEnded;
			}
			connection.OnConnectionRecycled = OnConnectionRecycled;
			lock (sync)
				inFlight.Add(connection);
			connection.Process();
		}

		// Worker thread: the transfer is over, its request waits for the next frame end.
		static void OnConnectionRecycled(ConnectionBase connection)
		{
			lock (sync)
			{
				inFlight.Remove(connection);
				finished.Add(connection);
				Monitor.PulseAll(sync);
			}
		}

		// Main thread, after each frame. While a request is in flight and none has finished, the frame end waits
		// until one frame's worth of real time (Engine.FrameDelta) has passed since the previous frame end, or
		// until a request finishes; with nothing in flight it returns at once.
		static void OnFrameEnded()
		{
			ConnectionBase[] done;
			lock (sync)
			{
				if (inFlight.Count > 0 && finished.Count == 0)
				{
					double delta = Math.Max(0f, UnityEngine.Engine.FrameDelta);
					double deadline = lastFrameEnd + delta;
					while (finished.Count == 0 && inFlight.Count > 0)
					{
						double remaining = deadline - clock.Elapsed.TotalSeconds;
						if (remaining <= 0)
							break;
						Monitor.Wait(sync, TimeSpan.FromSeconds(remaining));
					}
				}
				done = finished.ToArray();
				finished.Clear();
			}
			lastFrameEnd = clock.Elapsed.TotalSeconds;
			foreach (ConnectionBase connection in done)
				connection.CurrentRequest.Finish(connection);
		}
	}
}
