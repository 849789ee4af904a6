/*
 * Eases a Vector3 from one value to another over a duration using an easing function from
 * EasingFunctions.Get. Update accumulates time, clamps it to the duration and recomputes all three
 * components from the shared time. It returns true while moving, including the final step, and
 * then false on later calls, so callers can stop applying Value once it returns false.
 */
using UnityEngine;

namespace Easing
{
    /// <summary>
    /// Easing of Vector3 values
    /// </summary>
    public class Vector3Easing
    {
        private bool finished;

        private Vector3 begin;
        private Vector3 change;
        private float duration;

        private Vector3 value;

        private float time;

        private EasingFunction easingFunction;

        public Vector3Easing(Vector3 from, Vector3 to, float duration, EasingType easingType)
        {
            finished = false;

            begin = from;
            // Holding the change per axis lets each component call the scalar easing function as
            // start plus eased fraction of the change.
            change = to - from;
            this.duration = duration;

            value = from;

            time = 0f;

            easingFunction = EasingFunctions.Get(easingType);
        }

        public bool Update()
        {
            // Uses Time.deltaTime, so it is meant to be called once per frame from a
            // MonoBehaviour's Update.
            return Update(Time.deltaTime);
        }

        public bool Update(float deltaTime)
        {
            if (finished)
            {
                return false;
            }

            time += deltaTime;
            // When time passes the duration it is clamped, so an overshooting frame still ends
            // exactly on the target.
            if (time >= duration)
            {
                time = duration;
                finished = true;
            }

            // All three axes share the same time and curve, so the point moves along the straight
            // line between start and end at an eased speed.
            value.x = easingFunction(time, begin.x, change.x, duration);
            value.y = easingFunction(time, begin.y, change.y, duration);
            value.z = easingFunction(time, begin.z, change.z, duration);

            return true;
        }

        public bool Finished
        {
            get { return finished; }
        }

        public Vector3 Value
        {
            get { return value; }
        }
    }
}
