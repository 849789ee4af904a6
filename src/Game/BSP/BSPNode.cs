using System.Collections.Generic;
using UnityEngine;

namespace Game.BSP
{
    /// <summary>
    /// A node of a 2D BSP tree of points. A leaf holds its points; an inner node splits them at the
    /// median of its longer side into two children.
    /// </summary>
    public class BSPNode
    {
        private List<BSPPoint> points;
        private BSPNode lowerNode;
        private BSPNode upperNode;
        // 0 splits on x, 1 on y.
        private int splitAxis;
        private float splitValue;

        public BSPNode(List<BSPPoint> points)
        {
            this.points = new List<BSPPoint>(points);
        }

        /// <summary>
        /// Splits the node until no leaf holds more than maxPointsInLeaf points. Points that all
        /// share one position are not split further.
        /// </summary>
        public void RecursiveSplit(int maxPointsInLeaf)
        {
            if (points == null || points.Count <= maxPointsInLeaf || points.Count < 2)
                return;

            Vector2 min = points[0].Point;
            Vector2 max = points[0].Point;
            for (int i = 1; i < points.Count; i++)
            {
                min = Vector2.Min(min, points[i].Point);
                max = Vector2.Max(max, points[i].Point);
            }
            if (max.x - min.x <= 0 && max.y - min.y <= 0)
                return;

            splitAxis = (max.x - min.x >= max.y - min.y) ? 0 : 1;
            int axis = splitAxis;
            points.Sort((a, b) => a.Point[axis].CompareTo(b.Point[axis]));

            // The median goes to the upper side; points equal to it may fall on either side, so the
            // search below visits both sides when the split line is within reach.
            int median = points.Count / 2;
            splitValue = points[median].Point[axis];
            lowerNode = new BSPNode(points.GetRange(0, median));
            upperNode = new BSPNode(points.GetRange(median, points.Count - median));
            points = null;

            lowerNode.RecursiveSplit(maxPointsInLeaf);
            upperNode.RecursiveSplit(maxPointsInLeaf);
        }

        /// <summary>
        /// Returns the point nearest to the given one, or null when the tree holds no point.
        /// </summary>
        public BSPPoint FindPoint(Vector2 point)
        {
            BSPPoint nearest = null;
            float nearestSqrDistance = float.MaxValue;
            FindPoint(point, ref nearest, ref nearestSqrDistance);
            return nearest;
        }

        private void FindPoint(Vector2 point, ref BSPPoint nearest, ref float nearestSqrDistance)
        {
            if (points != null)
            {
                for (int i = 0; i < points.Count; i++)
                {
                    float sqrDistance = (points[i].Point - point).sqrMagnitude;
                    if (sqrDistance < nearestSqrDistance)
                    {
                        nearestSqrDistance = sqrDistance;
                        nearest = points[i];
                    }
                }
                return;
            }

            // The side holding the point is searched first; the other only if the split line is
            // nearer than the best point found so far.
            float distanceToSplit = point[splitAxis] - splitValue;
            BSPNode nearNode = distanceToSplit < 0 ? lowerNode : upperNode;
            BSPNode farNode = distanceToSplit < 0 ? upperNode : lowerNode;
            nearNode.FindPoint(point, ref nearest, ref nearestSqrDistance);
            if (distanceToSplit * distanceToSplit <= nearestSqrDistance)
                farNode.FindPoint(point, ref nearest, ref nearestSqrDistance);
        }
    }
}
