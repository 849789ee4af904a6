/*
 * Wraps a Bezier curve as a traffic edge. The curve's two end points follow the start and end
 * nodes, while the two tangent points are set on their own and stay put when nodes move. Every
 * geometric query is passed to the curve. Length-based queries first turn a distance along the
 * edge into a curve parameter with the curve's Time method.
 */
using System;
using UnityEngine;

namespace Game.Traffic {
    [Serializable]
    public class BezierEdge : Edge {
        protected Game.Bezier.BezierCurve bezierCurve;

        public BezierEdge(Node startNode, Node endNode)
            : base(startNode, endNode) {
                Vector3 startPosition = startNode.Position;
                Vector3 endPosition = endNode.Position;

                // Without given tangents, both are placed on the straight segment between the
                // nodes, at one quarter and three quarters of the way. For example, start (0,0,0)
                // and end (8,0,0) give (2,0,0) and (6,0,0).
                Vector3 startTangent = 0.75f * startPosition + 0.25f * endPosition;
                Vector3 endTangent = 0.25f * startPosition + 0.75f * endPosition;

                bezierCurve = new Game.Bezier.BezierCurve(startPosition, endPosition, startTangent, endTangent);
        }

        public BezierEdge(Node startNode, Node endNode, Vector3 startTangent, Vector3 endTangent)
            : base(startNode, endNode) {
                bezierCurve = new Game.Bezier.BezierCurve(startNode.Position, endNode.Position, startTangent, endTangent);
        }

        public Vector3 StartTangent {
            get { return bezierCurve.StartTangent; }
            set { bezierCurve.StartTangent = value; }
        }

        public Vector3 EndTangent {
            get { return bezierCurve.EndTangent; }
            set { bezierCurve.EndTangent = value; }
        }

        public override Node StartNode {
            get { return base.StartNode; }
            set {
                base.StartNode = value;
                // Only the curve's start moves; the tangent points keep their old positions.
                bezierCurve.Start = value.Position;
            }
        }
        
        public override Node EndNode {
            get { return base.EndNode; }
            set {
                base.EndNode = value;
                bezierCurve.End = value.Position;
            }
        }

        public override float Length {
            get { return bezierCurve.Length; }
        }

        public override void NodePositionsUpdated() {
            // Node.Position's setter calls this on every edge listed at the node, so the curve
            // ends track moved nodes.
            bezierCurve.Start = startNode.Position;
            bezierCurve.End = endNode.Position;
        }

        public override Vector3 Point(float time) {
            return bezierCurve.Point(time);
        }

        public override Vector3 LengthPoint(float lengthFromStart) {
            return bezierCurve.Point(bezierCurve.Time(lengthFromStart));
        }

        public override Vector3 Tangent(float time) {
            return bezierCurve.Tangent(time);
        }

        public override Vector3 LengthTangent(float lengthFromStart) {
            return bezierCurve.Tangent(bezierCurve.Time(lengthFromStart));
        }

        public override Vector3 ClosestPoint(Vector3 point, out float length) {
            float time;
            // The curve parameter of the closest point is discarded; only the distance along the
            // edge is passed out.
            return bezierCurve.ClosestPoint(point, out time, out length);
        }
    }
}
