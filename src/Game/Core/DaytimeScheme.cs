/*
 * Holds the lighting, fog and skybox values that DaytimeController applies, and provides seven
 * built-in presets. Each preset property builds a new instance on every read, so a caller can
 * change the result without affecting later reads. GetSchemeByIndex maps a settings index to a
 * preset, and SchemeBySettings passes it the index stored in Settings.Daytime.
 */
using UnityEngine;

namespace Game.Core
{
    public class DaytimeScheme
    {
        /// <summary>
        /// By default there is no flare and no skybox, because −1 lies outside any array and
        /// DaytimeController then sets null; fog is off.
        /// </summary>
        public DaytimeScheme()
        {
            SunRotation = Vector3.zero;
            SunColor = Color.white;
            SunIntensity = 0.5F;
            SunShadowStrength = 0.5F;
            SunFlare = -1;
            FogEnabled = false;
            FogMode = FogMode.Linear;
            FogDensity = 0.2F;
            FogColor = Color.white;
            FogStartDistance = 50F;
            FogEndDistance = 300F;
            AmbientLight = Color.white;
            Skybox = -1;
        }

        /// <summary>
        /// Euler angles in degrees, turned into the sun's rotation with Quaternion.Euler.
        /// </summary>
        public Vector3 SunRotation { get; set; }

        public Color SunColor { get; set; }

        public float SunIntensity { get; set; }

        public float SunShadowStrength { get; set; }

        /// <summary>
        /// Index into DaytimeController.flares; any value outside that array means no flare.
        /// </summary>
        public int SunFlare { get; set; }

        /// <summary>
        /// Combined with the player's fog setting; false here turns fog off whatever the setting
        /// says.
        /// </summary>
        public bool FogEnabled { get; set; }

        public FogMode FogMode { get; set; }

        /// <summary>
        /// Used only by the exponential fog modes; every preset here uses Linear fog, where the
        /// start and end distances apply instead.
        /// </summary>
        public float FogDensity { get; set; }

        public Color FogColor { get; set; }

        /// <summary>
        /// With linear fog, objects nearer than the start distance have no fog and objects beyond
        /// the end distance are fully fogged.
        /// </summary>
        public float FogStartDistance { get; set; }

        public float FogEndDistance { get; set; }

        public Color AmbientLight { get; set; }

        /// <summary>
        /// Index into DaytimeController.skyboxes; out-of-range values leave the scene with no
        /// skybox.
        /// </summary>
        public int Skybox { get; set; }

        public static DaytimeScheme SchemeBySettings
        {
            get
            {
                return GetSchemeByIndex(Settings.Daytime);
            }
        }

        public static DaytimeScheme GetSchemeByIndex(int index)
        {
            // Indexes 0 to 6 select a preset; any other value, negatives included, falls back to
            // Sky5X3, the same result as 0.
            switch (index)
            {
                case 0:
                    return Sky5X3;
                case 1:
                    return DawnDusk;
                case 2:
                    return Eerie;
                case 3:
                    return Overcast;
                case 4:
                    return Sunny;
                case 5:
                    return Forest1;
                case 6:
                    return Forest2;
                default:
                    return Sky5X3;
            }
        }

        /// <summary>
        /// Default preset, also returned for out-of-range indexes; it uses flare 0 and skybox 0
        /// with fog from 50 to 300.
        /// </summary>
        public static DaytimeScheme Sky5X3
        {
            get
            {
                return new DaytimeScheme()
                {
                    SunRotation = new Vector3(30, -120, -180),
                    SunColor = Utils.ColorUtils.HexToColor("fdfcf6"),
                    SunIntensity = 0.45F,
                    SunShadowStrength = 0.792F,
                    SunFlare = 0,
                    FogEnabled = true,
                    FogMode = FogMode.Linear,
                    FogDensity = 0.2F,
                    FogColor = Utils.ColorUtils.HexToColor("e6f9ff"),
                    FogStartDistance = 50F,
                    FogEndDistance = 300F,
                    AmbientLight = Utils.ColorUtils.HexToColor("898989"),
                    Skybox = 0
                };
            }
        }

        /// <summary>
        /// Uses flare 1 and skybox 1 with fog from 50 to 300.
        /// </summary>
        public static DaytimeScheme DawnDusk
        {
            get
            {
                return new DaytimeScheme()
                {
                    SunRotation = new Vector3(16, 26, 180),
                    SunColor = Utils.ColorUtils.HexToColor("f8f4d8"),
                    SunIntensity = 0.4F,
                    SunShadowStrength = 0.68F,
                    SunFlare = 1,
                    FogEnabled = true,
                    FogMode = FogMode.Linear,
                    FogDensity = 0.2F,
                    FogColor = Utils.ColorUtils.HexToColor("9c835f"),
                    FogStartDistance = 50F,
                    FogEndDistance = 300F,
                    AmbientLight = Utils.ColorUtils.HexToColor("88755c"),
                    Skybox = 1
                };
            }
        }

        /// <summary>
        /// The only preset with fog disabled and no flare (−1), so it shows no fog whatever the
        /// settings say; it uses skybox 2.
        /// </summary>
        public static DaytimeScheme Eerie
        {
            get
            {
                return new DaytimeScheme()
                {
                    SunRotation = new Vector3(18, -168, 0),
                    SunColor = Utils.ColorUtils.HexToColor("7c8c90"),
                    SunIntensity = 0.4F,
                    SunShadowStrength = 0.61F,
                    SunFlare = -1,
                    FogEnabled = false,
                    FogMode = FogMode.Linear,
                    FogDensity = 0.2F,
                    FogColor = Utils.ColorUtils.HexToColor("264c53"),
                    FogStartDistance = 50F,
                    FogEndDistance = 300F,
                    AmbientLight = Utils.ColorUtils.HexToColor("435960"),
                    Skybox = 2
                };
            }
        }

        /// <summary>
        /// No flare; fog starts at the camera (0) and ends at 150, the shortest range of all the
        /// presets; it uses skybox 6.
        /// </summary>
        public static DaytimeScheme Overcast
        {
            get
            {
                return new DaytimeScheme()
                {
                    SunRotation = new Vector3(66, -168, 0),
                    SunColor = Utils.ColorUtils.HexToColor("8a9b9f"),
                    SunIntensity = 0.3F,
                    SunShadowStrength = 0.36F,
                    SunFlare = -1,
                    FogEnabled = true,
                    FogMode = FogMode.Linear,
                    FogDensity = 0.2F,
                    FogColor = Utils.ColorUtils.HexToColor("7e8786"),
                    FogStartDistance = 0,
                    FogEndDistance = 150F,
                    AmbientLight = Utils.ColorUtils.HexToColor("8e8f93"),
                    Skybox = 6
                };
            }
        }

        /// <summary>
        /// Full shadow strength (1.0), flare 1, fog from 10 to 300 and skybox 5.
        /// </summary>
        public static DaytimeScheme Sunny
        {
            get
            {
                return new DaytimeScheme()
                {
                    SunRotation = new Vector3(47, -122, -180),
                    SunColor = Utils.ColorUtils.HexToColor("eae8dd"),
                    SunIntensity = 0.45F,
                    SunShadowStrength = 1.0F,
                    SunFlare = 1,
                    FogEnabled = true,
                    FogMode = FogMode.Linear,
                    FogDensity = 0.2F,
                    FogColor = Utils.ColorUtils.HexToColor("f5ecda"),
                    FogStartDistance = 10,
                    FogEndDistance = 300F,
                    AmbientLight = Utils.ColorUtils.HexToColor("878579"),
                    Skybox = 5
                };
            }
        }

        /// <summary>
        /// Shares its sun angle, intensity, shadow strength, flare and fog range (0 to 159) with
        /// Forest2; only the colours and skybox 3 differ.
        /// </summary>
        public static DaytimeScheme Forest1
        {
            get
            {
                return new DaytimeScheme()
                {
                    SunRotation = new Vector3(19.8F, 156.2F, 0),
                    SunColor = Utils.ColorUtils.HexToColor("eae3d1"),
                    SunIntensity = 0.5F,
                    SunShadowStrength = 0.8F,
                    SunFlare = 0,
                    FogEnabled = true,
                    FogMode = FogMode.Linear,
                    FogDensity = 0.2F,
                    FogColor = Utils.ColorUtils.HexToColor("3d3429"),
                    FogStartDistance = 0,
                    FogEndDistance = 159F,
                    AmbientLight = Utils.ColorUtils.HexToColor("817f6b"),
                    Skybox = 3
                };
            }
        }

        /// <summary>
        /// Same geometry as Forest1, but with its own sun, fog and ambient colours and skybox 4.
        /// </summary>
        public static DaytimeScheme Forest2
        {
            get
            {
                return new DaytimeScheme()
                {
                    SunRotation = new Vector3(19.8F, 156.2F, 0),
                    SunColor = Utils.ColorUtils.HexToColor("c9dae3"),
                    SunIntensity = 0.5F,
                    SunShadowStrength = 0.8F,
                    SunFlare = 0,
                    FogEnabled = true,
                    FogMode = FogMode.Linear,
                    FogDensity = 0.2F,
                    FogColor = Utils.ColorUtils.HexToColor("e6f9ff"),
                    FogStartDistance = 0,
                    FogEndDistance = 159F,
                    AmbientLight = Utils.ColorUtils.HexToColor("898989"),
                    Skybox = 4
                };
            }
        }
    }
}
