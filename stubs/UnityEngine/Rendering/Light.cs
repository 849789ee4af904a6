// Stand-in for the Unity engine: Light, Flare, RenderSettings and QualitySettings (lighting and quality
// settings as data).
using System;

namespace UnityEngine
{
	public enum LightType
	{
		Spot = 0,
		Directional = 1,
		Point = 2,
		Area = 3
	}

	public enum LightShadows
	{
		None = 0,
		Hard = 1,
		Soft = 2
	}

	public enum FogMode
	{
		Linear = 1,
		Exponential = 2,
		ExponentialSquared = 3
	}

	public sealed class Flare : Object
	{
		public Flare()
		{
		}
	}

	public sealed class Light : Behaviour
	{
		public LightType type { get; set; } = LightType.Point;

		public Color color { get; set; } = new Color(1f, 1f, 1f, 1f);

		public float intensity { get; set; } = 1f;

		public LightShadows shadows { get; set; } = LightShadows.None;

		public float shadowStrength { get; set; } = 1f;

		public Flare flare { get; set; }
	}

	public static class RenderSettings
	{
		public static bool fog { get; set; }

		public static FogMode fogMode { get; set; } = FogMode.ExponentialSquared;

		public static Color fogColor { get; set; } = new Color(0.5f, 0.5f, 0.5f, 1f);

		public static float fogDensity { get; set; } = 0.01f;

		public static float fogStartDistance { get; set; } = 0f;

		public static float fogEndDistance { get; set; } = 300f;

		public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f, 1f);

		public static Material skybox { get; set; }

		// The scene's lighting as a new run starts (Engine.Reset).
		internal static void Reset()
		{
			fog = false;
			fogMode = FogMode.ExponentialSquared;
			fogColor = new Color(0.5f, 0.5f, 0.5f, 1f);
			fogDensity = 0.01f;
			fogStartDistance = 0f;
			fogEndDistance = 300f;
			ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f);
			skybox = null;
		}
	}

	// Unity's default quality levels; a level sets the values that depend on it.
	// The quality level is kept in PlayerPrefs, as the Unity player keeps it between runs.
	public static class QualitySettings
	{
		const string Key = "UnityGraphicsQuality";
		static readonly string[] levelNames = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };

		// The standalone player starts at Fantastic, Unity's default for the platform.
		const int DefaultLevel = 5;

		public static string[] names
		{
			get { return (string[])levelNames.Clone(); }
		}

		public static int GetQualityLevel()
		{
			return PlayerPrefs.GetInt(Key, DefaultLevel);
		}

		// An index out of range is ignored, as Unity does.
		public static void SetQualityLevel(int index, bool applyExpensiveChanges)
		{
			if (index >= 0 && index < levelNames.Length)
				PlayerPrefs.SetInt(Key, index);
		}
	}
}
