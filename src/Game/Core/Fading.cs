/*
 * Fades a full-screen image in and out by easing its alpha each frame. FadeIn eases to
 * transparent, hides the image when done, and asks for the loader to be destroyed shortly after.
 * FadeOut eases to opaque and leaves the image shown. A time of zero or less applies the end alpha
 * at once.
 */
using UnityEngine;
using UnityEngine.UI;
using Game.Menu;

namespace Game.Core
{
    public class Fading : MonoBehaviour
    {
        private Image background;
        private Easing.FloatEasing alphaEasing;
        private Color color;

        void Awake()
        {
            this.background = GetComponentInChildren<Image>();
            // The image's starting colour is cached; only its alpha changes later.
            this.color = background.color;
            background.color = color;
        }

        void Update()
        {
            if (alphaEasing != null)
            {
                // While the easing reports progress, its value is written to alpha; once it
                // reports done, the easing is dropped.
                if (alphaEasing.Update())
                {
                    color.a = alphaEasing.Value;
                    background.color = color;
                }
                else
                {
                    alphaEasing = null;
                    // Only a fade that ended at an alpha of exactly 0 hides the image.
                    if (color.a == 0)
                    {
                        background.gameObject.SetActive(false);
                    }
                }
            }
        }

        public void FadeIn(float time)
        {
            gameObject.SetActive(true);
            // Loader.DestroyLoader runs 0.1 seconds later through Invoke, even when the fade is
            // immediate.
            Invoke("DestroyLoader", 0.1F);
            background.gameObject.SetActive(true);
            if (time <= 0)
            {
                alphaEasing = null;
                color.a = 0;
                background.color = color;
                background.gameObject.SetActive(false);
            }
            else
            {
                // Starts from the current alpha, so a fade begun part-way continues from there.
                alphaEasing = new Easing.FloatEasing(color.a, 0.00F, time, Easing.EasingType.Linear);
            }
        }

        public void FadeOut(float time)
        {
            background.gameObject.SetActive(true);
            if (time <= 0)
            {
                alphaEasing = null;
                color.a = 1;
                background.color = color;
            }
            else
            {
                alphaEasing = new Easing.FloatEasing(color.a, 1.00F, time, Easing.EasingType.Linear);
            }
        }

        private void DestroyLoader()
        {
            Loader.DestroyLoader();
        }
    }
}
