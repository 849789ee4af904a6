/*
 * Applies a DaytimeScheme to the scene. It rotates and colours the light on the Sunlight object,
 * and sets fog, ambient light and skybox in RenderSettings. The flare and the skybox are picked by
 * index from the inspector arrays.
 */
using UnityEngine;

namespace Game.Core
{
    public class DaytimeController : MonoBehaviour
    {
        public Flare[] flares;
        public Material[] skyboxes;

        public void AppplyDaytimeSchemeBySettings()
        {
            ApplyDaytimeScheme(DaytimeScheme.SchemeBySettings);
        }

        public void ApplyDaytimeScheme(DaytimeScheme scheme)
        {
            // With no Sunlight object, or no Light on it, the method returns before it touches
            // fog, ambient light or skybox.
            Sunlight sunlight = FindObjectOfType<Sunlight>();
            if (sunlight == null)
            {
                return;
            }
            Light light = sunlight.GetComponent<Light>();
            if (light == null) {
                return;
            }
            light.transform.rotation = Quaternion.Euler(scheme.SunRotation);
            light.color = scheme.SunColor;
            light.intensity = scheme.SunIntensity;
            light.shadowStrength = scheme.SunShadowStrength;
            // An index outside the array, such as the default −1, clears the flare instead of
            // throwing.
            if (scheme.SunFlare >= 0 && scheme.SunFlare < flares.Length)
            {
                light.flare = flares[scheme.SunFlare];
            } else
            {
                light.flare = null;
            }
            // Fog shows only when both the scheme and the player's settings allow it.
            RenderSettings.fog = scheme.FogEnabled && FogEnabledBySettings;
            RenderSettings.fogMode = scheme.FogMode;
            RenderSettings.fogDensity = scheme.FogDensity;
            RenderSettings.fogColor = scheme.FogColor;
            RenderSettings.fogStartDistance = scheme.FogStartDistance;
            RenderSettings.fogEndDistance = scheme.FogEndDistance;
            RenderSettings.ambientLight = scheme.AmbientLight;
            if (scheme.Skybox >= 0 && scheme.Skybox < skyboxes.Length)
            {
                RenderSettings.skybox = skyboxes[scheme.Skybox];
            } else
            {
                RenderSettings.skybox = null;
            }
        }

        private bool FogEnabledBySettings
        {
            get
            {
                // DisableFog overrides the user setting.
                if (CoreControllerProxy.DisableFog)
                {
                    return false;
                }
                return Settings.Fog;
            }
        }
    }
}
