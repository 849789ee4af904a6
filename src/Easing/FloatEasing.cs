/*
 * Animates a float from a start value to an end value over a duration, feeding the accumulated
 * time into an easing function chosen by EasingFunctions.Get. Each Update call advances the time,
 * clamps it at the duration and recomputes Value. Update returns true while it is progressing,
 * including on the call that finishes, and false on every call after that.
 */
using UnityEngine;

namespace Easing
{
    /// <summary>
    /// Easing of float values
    /// </summary>
    public class FloatEasing
    {
        private bool finished;

        private float begin;
        private float change;
        private float duration;

        private float value;

        private float time;

        private EasingFunction easingFunction;

        public FloatEasing(float from, float to, float duration, EasingType easingType)
        {
            finished = false;

            begin = from;
            // Stores the difference rather than the target because the easing functions take a
            // start value and an amount of change.
            change = to - from;
            this.duration = duration;
            
            value = from;
            
            time = 0f;

            easingFunction = EasingFunctions.Get(easingType);
        }

        public bool Update()
        {
            // Advances by the frame's delta time. Callers with their own clock can use the
            // overload instead.
            return Update(Time.deltaTime);
        }

        public bool Update(float deltaTime)
        {
            if (finished)
            {
                return false;
            }
            
            time += deltaTime;
            // Clamping the time to the duration makes the last step land on the end value, since
            // for example Linear gives c*d/d + b = b + c.
            if (time >= duration)
            {
                time = duration;
                finished = true;
            }

            value = easingFunction(time, begin, change, duration);

            return true;
        }

        public bool Finished
        {
            get { return finished; }
        }

        public float Value
        {
            get { return value; }
        }
    }
}
