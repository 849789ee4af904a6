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

	public enum LightRenderMode
	{
		Auto = 0,
		ForcePixel = 1,
		ForceVertex = 2
	}

	public enum FogMode
	{
		Linear = 1,
		Exponential = 2,
		ExponentialSquared = 3
	}

	public enum ShadowProjection
	{
		CloseFit = 0,
		StableFit = 1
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

		public float bounceIntensity { get; set; } = 1f;

		public float range { get; set; } = 10f;

		public float spotAngle { get; set; } = 30f;

		public LightShadows shadows { get; set; } = LightShadows.None;

		public float shadowStrength { get; set; } = 1f;

		public float shadowBias { get; set; } = 0.05f;

		public Flare flare { get; set; }

		public int cullingMask { get; set; } = -1;

		public LightRenderMode renderMode { get; set; } = LightRenderMode.Auto;

		public Texture cookie { get; set; }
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

		public static float ambientIntensity { get; set; } = 1f;

		public static Material skybox { get; set; }

		public static float haloStrength { get; set; } = 0.5f;

		public static float flareStrength { get; set; } = 1f;

		public static float flareFadeSpeed { get; set; } = 3f;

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
			ambientIntensity = 1f;
			skybox = null;
			haloStrength = 0.5f;
			flareStrength = 1f;
			flareFadeSpeed = 3f;
		}
	}

	// Unity's default quality levels; a level sets the values that depend on it.
	public static class QualitySettings
	{
		static readonly string[] levelNames = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
		static readonly float[] levelShadowDistance = { 15f, 20f, 20f, 40f, 70f, 150f };
		static readonly int[] levelAntiAliasing = { 0, 0, 0, 0, 2, 2 };
		static readonly int[] levelPixelLights = { 0, 0, 1, 2, 3, 4 };
		static readonly ShadowQuality[] levelShadows = { ShadowQuality.Disable, ShadowQuality.Disable, ShadowQuality.HardOnly, ShadowQuality.All, ShadowQuality.All, ShadowQuality.All };
		static readonly int[] levelShadowCascades = { 1, 1, 1, 2, 2, 4 };
		static readonly int[] levelTextureLimit = { 1, 0, 0, 0, 0, 0 };
		static readonly int[] levelVSync = { 0, 0, 0, 1, 1, 1 };
		static readonly float[] levelLodBias = { 0.3f, 0.4f, 0.7f, 1f, 1.5f, 2f };

		// The standalone player starts at Fantastic, Unity's default for the platform.
		const int DefaultLevel = 5;

		static int level = DefaultLevel;

		public static string[] names
		{
			get { return (string[])levelNames.Clone(); }
		}

		public static float shadowDistance { get; set; }

		public static int antiAliasing { get; set; }

		public static int pixelLightCount { get; set; }

		public static ShadowQuality shadows { get; set; }

		public static ShadowProjection shadowProjection { get; set; } = ShadowProjection.StableFit;

		public static int shadowCascades { get; set; }

		public static int masterTextureLimit { get; set; }

		public static int vSyncCount { get; set; }

		public static float lodBias { get; set; }

		public static int maximumLODLevel { get; set; }

		public static bool softParticles { get; set; }

		public static AnisotropicFiltering anisotropicFiltering { get; set; } = AnisotropicFiltering.ForceEnable;

		static QualitySettings()
		{
			Apply(DefaultLevel);
		}

		static void Apply(int index)
		{
			level = index;
			shadowDistance = levelShadowDistance[index];
			antiAliasing = levelAntiAliasing[index];
			pixelLightCount = levelPixelLights[index];
			shadows = levelShadows[index];
			shadowCascades = levelShadowCascades[index];
			masterTextureLimit = levelTextureLimit[index];
			vSyncCount = levelVSync[index];
			lodBias = levelLodBias[index];
			softParticles = index >= 4;
		}

		public static int GetQualityLevel()
		{
			return level;
		}

		public static void SetQualityLevel(int index)
		{
			SetQualityLevel(index, true);
		}

		// An index out of range is ignored, as Unity does.
		public static void SetQualityLevel(int index, bool applyExpensiveChanges)
		{
			if (index < 0 || index >= levelNames.Length)
				return;
			Apply(index);
		}

		public static void IncreaseLevel()
		{
			IncreaseLevel(false);
		}

		public static void IncreaseLevel(bool applyExpensiveChanges)
		{
			SetQualityLevel(Math.Min(level + 1, levelNames.Length - 1), applyExpensiveChanges);
		}

		public static void DecreaseLevel()
		{
			DecreaseLevel(false);
		}

		public static void DecreaseLevel(bool applyExpensiveChanges)
		{
			SetQualityLevel(Math.Max(level - 1, 0), applyExpensiveChanges);
		}

		// The player's starting level (Engine.Reset).
		internal static void Reset()
		{
			Apply(DefaultLevel);
			shadowProjection = ShadowProjection.StableFit;
			maximumLODLevel = 0;
			anisotropicFiltering = AnisotropicFiltering.ForceEnable;
		}
	}

	public enum ShadowQuality
	{
		Disable = 0,
		HardOnly = 1,
		All = 2
	}

	public enum AnisotropicFiltering
	{
		Disable = 0,
		Enable = 1,
		ForceEnable = 2
	}
}
