// Stand-in for the Unity engine: Time, advanced by the frame loop (Engine.Frame). Game time is simulated:
// a frame is Engine.FrameDelta seconds whatever the wall clock says, so runs repeat.
namespace UnityEngine
{
	public static class Time
	{
		static float scale = 1f;

		public static float time { get; private set; }

		public static float deltaTime { get; private set; } = 1f / 60f;

		public static float unscaledTime { get; private set; }

		public static float unscaledDeltaTime { get; private set; } = 1f / 60f;

		public static float fixedDeltaTime { get; set; } = 0.02f;

		public static int frameCount { get; private set; }

		public static float realtimeSinceStartup
		{
			get { return unscaledTime; }
		}

		public static float timeScale
		{
			get { return scale; }
			set { scale = Mathf.Max(0f, value); }
		}

		// deltaTime is never 0 (scripts divide by it): a paused game still moves time by a hair.
		internal static void BeginFrame(float delta)
		{
			frameCount++;
			unscaledDeltaTime = delta;
			unscaledTime += delta;
			deltaTime = Mathf.Max(delta * scale, 1e-6f);
			time += deltaTime;
		}

		internal static void Reset()
		{
			scale = 1f;
			time = 0f;
			unscaledTime = 0f;
			frameCount = 0;
			deltaTime = unscaledDeltaTime = 1f / 60f;
		}
	}
}
