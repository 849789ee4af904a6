using System;
using UnityEngine;

namespace Game.Bezier {
    /// <summary>
    /// Cubic Bezier curve from Start to End, pulled by the control points StartTangent and
    /// EndTangent. Arc lengths come from a table of sampled points that is rebuilt whenever a
    /// point changes.
    /// </summary>
    [Serializable]
    public class BezierCurve {
        /// <summary>
        /// Number of straight pieces the curve is measured with.
        /// </summary>
        public const int Samples = 100;

        private Vector3 start;
        private Vector3 end;
        private Vector3 startTangent;
        private Vector3 endTangent;

        // lengths[i] is the arc length from the start to the parameter i / Samples.
        private float[] lengths = new float[Samples + 1];

        public BezierCurve(Vector3 start, Vector3 end, Vector3 startTangent, Vector3 endTangent) {
            this.start = start;
            this.end = end;
            this.startTangent = startTangent;
            this.endTangent = endTangent;
            RecalculateLengths();
        }

        public Vector3 Start {
            get { return start; }
            set { start = value; RecalculateLengths(); }
        }

        public Vector3 End {
            get { return end; }
            set { end = value; RecalculateLengths(); }
        }

        public Vector3 StartTangent {
            get { return startTangent; }
            set { startTangent = value; RecalculateLengths(); }
        }

        public Vector3 EndTangent {
            get { return endTangent; }
            set { endTangent = value; RecalculateLengths(); }
        }

        public float Length {
            get { return lengths[Samples]; }
        }

        /// <summary>
        /// The point at the parameter time, from 0 at Start to 1 at End.
        /// </summary>
        public Vector3 Point(float time) {
            time = Mathf.Clamp01(time);
            float u = 1 - time;
            return (u * u * u) * start + (3 * u * u * time) * startTangent + (3 * u * time * time) * endTangent + (time * time * time) * end;
        }

        /// <summary>
        /// The unit direction of the curve at the parameter time. Where the derivative vanishes (a
        /// control point on its end point) the direction is taken from the points around it.
        /// </summary>
        public Vector3 Tangent(float time) {
            time = Mathf.Clamp01(time);
            float u = 1 - time;
            Vector3 derivative = (3 * u * u) * (startTangent - start) + (6 * u * time) * (endTangent - startTangent) + (3 * time * time) * (end - endTangent);
            if (derivative.sqrMagnitude < 1e-8f) {
                derivative = Point(time + 0.001f) - Point(time - 0.001f);
                if (derivative.sqrMagnitude < 1e-12f)
                    derivative = end - start;
            }
            return derivative.normalized;
        }

        /// <summary>
        /// The parameter at which the arc length from the start is lengthFromStart, clamped to the
        /// curve.
        /// </summary>
        public float Time(float lengthFromStart) {
            if (lengthFromStart <= 0 || Length <= 0)
                return 0;
            if (lengthFromStart >= Length)
                return 1;

            // The first sample at or beyond the length, then linear between it and the one before.
            int low = 0;
            int high = Samples;
            while (high - low > 1) {
                int middle = (low + high) / 2;
                if (lengths[middle] < lengthFromStart)
                    low = middle;
                else
                    high = middle;
            }
            float pieceLength = lengths[high] - lengths[low];
            float fraction = pieceLength > 0 ? (lengthFromStart - lengths[low]) / pieceLength : 0;
            return (low + fraction) / Samples;
        }

        /// <summary>
        /// The point of the curve nearest to point, with its parameter and its arc length from the
        /// start.
        /// </summary>
        public Vector3 ClosestPoint(Vector3 point, out float time, out float length) {
            // The nearest sample first, then a narrowing search on the pieces on either side of it.
            int nearestSample = 0;
            float nearestSqrDistance = float.MaxValue;
            for (int i = 0; i <= Samples; i++) {
                float sqrDistance = (Point((float)i / Samples) - point).sqrMagnitude;
                if (sqrDistance < nearestSqrDistance) {
                    nearestSqrDistance = sqrDistance;
                    nearestSample = i;
                }
            }

            float low = (float)Mathf.Max(nearestSample - 1, 0) / Samples;
            float high = (float)Mathf.Min(nearestSample + 1, Samples) / Samples;
            for (int i = 0; i < 30; i++) {
                float third = (high - low) / 3;
                float a = low + third;
                float b = high - third;
                if ((Point(a) - point).sqrMagnitude <= (Point(b) - point).sqrMagnitude)
                    high = b;
                else
                    low = a;
            }

            time = (low + high) * 0.5f;
            length = LengthAt(time);
            return Point(time);
        }

        /// <summary>
        /// The arc length from the start to the parameter time, read from the sample table.
        /// </summary>
        private float LengthAt(float time) {
            float position = Mathf.Clamp01(time) * Samples;
            int index = Mathf.Min((int)position, Samples - 1);
            float fraction = position - index;
            return lengths[index] + (lengths[index + 1] - lengths[index]) * fraction;
        }

        private void RecalculateLengths() {
            lengths[0] = 0;
            Vector3 previous = start;
            for (int i = 1; i <= Samples; i++) {
                Vector3 current = Point((float)i / Samples);
                lengths[i] = lengths[i - 1] + (current - previous).magnitude;
                previous = current;
            }
        }
    }
}
