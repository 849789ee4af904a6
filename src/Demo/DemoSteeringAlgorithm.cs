/*
 * Draws a 1000 by 1000 texture shown in a RawImage: black axes along the bottom row and left
 * column, then a red curve of Transform sampled over inputs from 0 to 1. Start creates the texture
 * and assigns it before DrawAxis and DrawPlot run, and each of those ends with Apply so that its
 * SetPixel changes reach the GPU.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Demo {
    public class DemoSteeringAlgorithm : MonoBehaviour
    {
        public RawImage image;

        private Texture2D texture;

        void Start()
        {
            texture = new Texture2D(1000, 1000, TextureFormat.ARGB32, false);
            image.texture = texture;
            DrawAxis();
            DrawPlot();
        }

        void DrawAxis()
        {
            Color axisColor = Color.black;
            for (int i = 0; i < 1000; i++)
            {
                texture.SetPixel(i, 0, axisColor);
                texture.SetPixel(0, i, axisColor);
            }
            texture.Apply();
        }

        void Update()
        {

        }

        void Plot(float x, float y)
        {
            // Scales unit coordinates to pixels by multiplying by 1000 and rounding, so an input
            // of 0.25 lands on column 250.
            texture.SetPixel(Mathf.RoundToInt(x * 1000), Mathf.RoundToInt(y * 1000), Color.red);
        }

        void DrawPlot()
        {
            // A step of 0.0001 gives about 10,000 samples, so many neighbouring samples round onto
            // the same pixel and the curve is drawn without gaps.
            for (float x = 0; x <= 1.0; x+=0.0001f)
            {
                float y = Transform(x);
                Plot(x, y);
            }
            texture.Apply();
        }

        float Transform(float steerInput)
        {
            float sign = 1f;
            if (steerInput < 0)
            {
                sign = -1f;
            }
            steerInput *= sign;

            // The exponent shrinks as the magnitude grows, for example 0.125 gives 1.2 - 0.5 =
            // 0.7, and 0.125^0.7 is about 0.23. Small inputs are therefore boosted toward 1.
            float inversePower = 1.2f - Mathf.Pow(steerInput, 0.333f);

            // The exponent only reaches zero or below once the magnitude's cube root is at least
            // 1.2, which means a magnitude of about 1.73 or more. Such inputs return 1 directly.
            if (inversePower <= 0)
            {
                return 1f;
            }

            steerInput = Mathf.Pow(steerInput, inversePower);
            return steerInput * sign;
        }
    }
}
