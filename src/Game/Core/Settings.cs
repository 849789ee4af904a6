/*
 * Keeps game settings in static fields behind properties that load them from Unity PlayerPrefs on
 * first access and write them back on every set. Load first resets every field to its default and
 * then overlays the stored values. Only shadows, music, the two sound flags, skidmarks, daytime,
 * farClipPlane and steerAngleRange are read and written; fog and the layer-culling settings come
 * from the defaults after a load. ApplyToCamera copies the clip and culling values onto a Unity
 * camera.
 */
using UnityEngine;

namespace Game.Core
{
    public class Settings
    {
        private static bool useLayerCullDistances = false;
        private static float[] layerCullDistances;
        private static float farClipPlane;
        private static bool layerCullSpherical;
        private static bool fog;
        private static bool shadows;
        private static int daytime;
        private static float steerAngleRange;
        private static bool music;
        private static bool soundFX;
        private static bool ambientSoundFX;
        private static bool skidmarks;

        /// <summary>
        /// Set only by Load; until it is true, any property access runs Load.
        /// </summary>
        private static bool loaded = false;

        public static bool UseLayerCullDistances
        {
            get { if (!loaded) Load(); return useLayerCullDistances; }
            // Setters load before assigning, because a later first Load would reset the field to
            // its default and lose the new value.
            set { if (!loaded) Load(); useLayerCullDistances = value; Save(); }
        }

        public static float[] LayerCullDistances
        {
            get { if (!loaded) Load(); return layerCullDistances; }
            set { if (!loaded) Load(); layerCullDistances = value; Save(); }
        }

        public static float FarClipPlane
        {
            get { if (!loaded) Load(); return Settings.farClipPlane; }
            set { if (!loaded) Load(); Settings.farClipPlane = value; Save(); }
        }

        public static float SteerAngleRange
        {
            get { if (!loaded) Load(); return Settings.steerAngleRange; }
            set { if (!loaded) Load(); Settings.steerAngleRange = value; Save(); }
        }

        public static bool LayerCullSpherical
        {
            get { if (!loaded) Load(); return layerCullSpherical; }
            set { if (!loaded) Load(); layerCullSpherical = value; Save(); }
        }

        public static bool Fog
        {
            get { if (!loaded) Load(); return fog; }
            set { if (!loaded) Load(); fog = value; Save(); }
        }

        public static bool Shadows
        {
            get { if (!loaded) Load(); return shadows; }
            set { if (!loaded) Load(); Settings.shadows = value; Save(); }
        }

        public static bool Music
        {
            get { if (!loaded) Load(); return music; }
            set { if (!loaded) Load(); Settings.music = value; Save(); }
        }

        public static bool SoundFX
        {
            get { if (!loaded) Load(); return soundFX; }
            set { if (!loaded) Load(); Settings.soundFX = value; Save(); }
        }

        public static bool AmbientSoundFX
        {
            get { if (!loaded) Load(); return ambientSoundFX; }
            set { if (!loaded) Load(); Settings.ambientSoundFX = value; Save(); }
        }

        public static bool Skidmarks
        {
            get { if (!loaded) Load(); return skidmarks; }
            set { if (!loaded) Load(); Settings.skidmarks = value; Save(); }
        }

        public static int Daytime
        {
            get { if (!loaded) Load(); return daytime; }
            set { if (!loaded) Load(); Settings.daytime = value; Save(); }
        }

        /// <summary>
        /// Calling Load again discards any in-memory value that was not persisted, since
        /// InitDefaults runs first. Each lookup passes the freshly reset field as its default, so a
        /// missing key keeps the default.
        /// </summary>
        public static void Load()
        {
            InitDefaults();

            int useShadows = PlayerPrefs.GetInt("settings.shadows", shadows ? 1 : 0);
            int useMusic = PlayerPrefs.GetInt("settings.music", music ? 1 : 0);
            int useSoundFX = PlayerPrefs.GetInt("settings.soundFX", soundFX ? 1 : 0);
            int useAmbientSoundFX = PlayerPrefs.GetInt("settings.ambientSoundFX", ambientSoundFX ? 1 : 0);
            int useSkidmarks = PlayerPrefs.GetInt("settings.skidmarks", skidmarks ? 1 : 0);
            // Stored flags are 1 or 0; any other stored number reads as false.
            shadows = useShadows == 1;
            music = useMusic == 1;
            soundFX = useSoundFX == 1;
            ambientSoundFX = useAmbientSoundFX == 1;
            skidmarks = useSkidmarks == 1;

            daytime = PlayerPrefs.GetInt("settings.daytime", 0); // Nepouzivat

            // The clip plane is stored as an int, so a value such as 150.7 comes back as 150.
            farClipPlane = PlayerPrefs.GetInt("settings.farClipPlane", (int)farClipPlane);
            steerAngleRange = PlayerPrefs.GetFloat("settings.steerAngleRange", steerAngleRange);

            loaded = true;
        }

        /// <summary>
        /// Writes the same keys Load reads, with the same 1/0 and int conversions.
        /// </summary>
        public static void Save()
        {
            PlayerPrefs.SetInt("settings.shadows", shadows ? 1 : 0);
            PlayerPrefs.SetInt("settings.music", music ? 1 : 0);
            PlayerPrefs.SetInt("settings.soundFX", soundFX ? 1 : 0);
            PlayerPrefs.SetInt("settings.ambientSoundFX", ambientSoundFX ? 1 : 0);
            PlayerPrefs.SetInt("settings.skidmarks", skidmarks ? 1 : 0);

            PlayerPrefs.SetInt("settings.daytime", daytime); // Nepouzivat

            PlayerPrefs.SetInt("settings.farClipPlane", (int)farClipPlane);
            PlayerPrefs.SetFloat("settings.steerAngleRange", steerAngleRange);
        }

        /// <summary>
        /// With layer culling on, returns the largest per-layer distance, which is 250 with the
        /// defaults and 0 if every entry is 0; otherwise returns FarClipPlane.
        /// </summary>
        public static float ComputedFarClipPlane
        {
            get 
            {
                if (!loaded)
                    Load();

                if (UseLayerCullDistances)
                {
                    float foundFarClipPlane = 0f;
                    for (int i = 0; i < LayerCullDistances.Length; i++)
                    {
                        if (LayerCullDistances[i] > foundFarClipPlane)
                            foundFarClipPlane = LayerCullDistances[i];
                    }
                    return foundFarClipPlane;
                }
                else
                {
                    return FarClipPlane;
                }
            }
        }

        /// <summary>
        /// Sets the far plane from ComputedFarClipPlane. When layer culling is on, the far plane is
        /// then set to FarClipPlane, and the per-layer distances and the spherical flag are copied
        /// as well.
        /// </summary>
        public static void ApplyToCamera(Camera camera)
        {
            if (!loaded)
                Load();

            camera.farClipPlane = ComputedFarClipPlane;

            if (UseLayerCullDistances)
            {
                camera.farClipPlane = FarClipPlane;
                camera.layerCullDistances = LayerCullDistances;
                camera.layerCullSpherical = LayerCullSpherical;
            }
        }

        private static void InitDefaults()
        {
            farClipPlane = 150f;
            fog = true;
            shadows = true;
            music = true;
            soundFX = true;
            ambientSoundFX = true;
            steerAngleRange = 200f;
            skidmarks = false;

            useLayerCullDistances = false;
            layerCullSpherical = false;
            // One distance per Unity layer, 32 in all; entries not listed below stay 0.
            layerCullDistances = new float[32];
            for (int i = 0; i < layerCullDistances.Length; i++)
                layerCullDistances[i] = 0f;
            layerCullDistances[8] = 150f;
            layerCullDistances[14] = 150f;
            layerCullDistances[9] = 150f;
            layerCullDistances[15] = 100f;
            layerCullDistances[16] = 100f;
            layerCullDistances[17] = 100f;
            layerCullDistances[12] = 100f;
            layerCullDistances[13] = 100f;
            layerCullDistances[19] = 200f;
            layerCullDistances[18] = 150f;
            layerCullDistances[20] = 150f;
            layerCullDistances[21] = 250f;
        }
    }
}
