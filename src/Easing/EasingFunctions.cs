using UnityEngine;

namespace Easing
{
    public class EasingFunctions
    {

        /// <summary>
        /// Any value not listed falls back to Linear.
        /// </summary>
        public static EasingFunction Get(EasingType easingType)
        {
            switch (easingType)
            {
                case EasingType.Linear: return Linear;
                case EasingType.InCubic: return InCubic;
                case EasingType.OutCubic: return OutCubic;
                case EasingType.InOutCubic: return InOutCubic;
                case EasingType.InQuad: return InQuad;
                case EasingType.OutQuad: return OutQuad;
                case EasingType.InOutQuad: return InOutQuad;
            }
            return Linear;
        }

        /// <summary>
        /// Linear easing. Starts from from value and goes to the value.
        /// </summary>
        /// <param name="t">Current time</param>
        /// <param name="b">From value</param>
        /// <param name="c">Amount to be changed.</param>
        /// <param name="d">Duration</param>
        /// <returns></returns>
        public static float Linear(float t, float b, float c, float d)
        {
            return c * t / d + b;
        }

        /// <summary>
        /// Cubic easing. Starts slowly and ends quickly.
        /// </summary>
        /// <param name="t">Current time</param>
        /// <param name="b">From value</param>
        /// <param name="c">Amount to be changed.</param>
        /// <param name="d">Duration</param>
        /// <returns></returns>
        public static float InCubic(float t, float b, float c, float d)
        {
            t /= d;
            return c * t * t * t + b;
        }

        /// <summary>
        /// Cubic easing. Starts quickly and ends slowly.
        /// </summary>
        /// <param name="t">Current time</param>
        /// <param name="b">From value</param>
        /// <param name="c">Amount to be changed.</param>
        /// <param name="d">Duration</param>
        /// <returns></returns>
        public static float OutCubic(float t, float b, float c, float d)
        {
            t /= d;
            // Shifts t into -1..0 so the cube term rises to 0 at the end. Halfway, t=-0.5, this
            // gives b+0.875c.
            t--;
            return c * (t * t * t + 1f) + b;
        }

        /// <summary>
        /// Cubic easing. Combines InCubic and OutCubic.
        /// Starts slowly then quickly and slowly again.
        /// </summary>
        /// <param name="t">Current time</param>
        /// <param name="b">From value</param>
        /// <param name="c">Amount to be changed.</param>
        /// <param name="d">Duration</param>
        /// <returns></returns>
        public static float InOutCubic(float t, float b, float c, float d)
        {
            // t is now measured in half-durations, from 0 to 2. The first half eases in. The
            // second half is shifted to -1..0 and eases out. Halfway this gives b+c/2.
            t /= d / 2f;
            if (t < 1f)
            {
                return c / 2f * t * t * t + b;
            }
            t -= 2f;
            return c / 2f * (t * t * t + 2f) + b;
        }

        public static float InQuad(float t, float b, float c, float d)
        {
            t /= d;
            return c * t * t + b;
        }

        public static float OutQuad(float t, float b, float c, float d)
        {
            t /= d;
            // -t(t-2) equals 1-(1-t)^2, so halfway gives b+0.75c.
            return -c * t * (t - 2f) + b;
        }

        public static float InOutQuad(float t, float b, float c, float d)
        {
            t /= d / 2f;
            if (t < 1f)
            {
                return c / 2f * t * t + b;
            }
            // Second half with t in 0..1. At t=1 the bracket is -2, which gives b+c.
            t--;
            return -c / 2f * (t * (t - 2f) - 1f) + b;
        }
    }
}
