/*
 * Implements a straight traffic edge between its two nodes. The length is cached and recomputed
 * whenever a node is replaced or a node reports a move. Positions, tangents and closest points are
 * derived from the two node positions by linear math.
 */
using System;
using UnityEngine;

namespace Game.Traffic {
    // straight traffic edge
    [Serializable]
    public class LineEdge : Edge {
        protected float length;

        public LineEdge(Node startNode, Node endNode)
            : base(startNode, endNode) {
                RecalculateLength();
        }

        public override Node StartNode {
            get { return base.StartNode; }
            set {
                base.StartNode = value;
                RecalculateLength();
            }
        }
        
        public override Node EndNode {
            get { return base.EndNode; }
            set {
                base.EndNode = value;
                RecalculateLength();
            }
        }

        public override float Length {
            get { return length; }
        }

        public override void NodePositionsUpdated() {
            RecalculateLength();
        }

        public override Vector3 Point(float time) {
            // Linear interpolation: time 0 gives the start node and time 1 the end node. Values
            // outside 0..1 are not clamped and extend along the line.
            return (((1 - time) * startNode.Position) + (time * endNode.Position));
        }

        public override Vector3 LengthPoint(float lengthFromStart) {
            // A zero-length edge returns the world origin rather than a node position, which
            // avoids dividing by zero.
            if (Length == 0)
                return Vector3.zero;

            // For example, Length 10 and lengthFromStart 4 evaluate Point(0.4).
            return Point(lengthFromStart / Length);
        }

        public override Vector3 Tangent(float time) {
            // The direction is the same everywhere on a line, so time is ignored; coincident nodes
            // give a zero vector.
            Vector3 tangent = endNode.Position - startNode.Position;
            tangent.Normalize();

            return tangent;
        }

        public override Vector3 LengthTangent(float lengthFromStart) {
            Vector3 tangent = endNode.Position - startNode.Position;
            tangent.Normalize();

            return tangent;
        }

        public override Vector3 ClosestPoint(Vector3 point, out float length) {
            Vector3 diffOrigin = endNode.Position - startNode.Position;
            Vector3 diffPoint = point - startNode.Position;

            // An angle of 90 degrees or more means the point lies behind the start, so the result
            // is clamped to the start node with length 0. The next test clamps to the end node in
            // the same way.
            if (Vector3.Angle(diffOrigin, diffPoint) >= 90) {
                length = 0;

                return startNode.Position;
            }

            Vector3 diffNegativeOrigin = startNode.Position - endNode.Position;
            Vector3 diffNegativePoint = point - endNode.Position;

            if (Vector3.Angle(diffNegativeOrigin, diffNegativePoint) >= 90) {
                length = Length;

                return endNode.Position;
            }

            Ray ray = new Ray(startNode.Position, endNode.Position - startNode.Position);
            // Ray normalizes its direction, so the dot product is the distance along the edge. For
            // example, start (0,0,0), end (10,0,0) and point (4,3,0) give (4,0,0) with length 4.
            Vector3 result = ray.origin + ray.direction * Vector3.Dot (ray.direction, point - ray.origin);

            length = (result - startNode.Position).magnitude;

            return result;
        }

        private void RecalculateLength() {
            length = (endNode.Position - startNode.Position).magnitude;
        }

        private Vector3 GetClosestPointOnLine(Vector3 origin, Vector3 direction, Vector3 point) {
            Vector3 pointVector = origin - point;

            Vector3 result = pointVector - Vector3.Dot (pointVector, direction) * direction;

            return result;
        }
    }
}
