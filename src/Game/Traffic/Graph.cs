/*
 * Holds the road network as flat lists of nodes and edges and answers spatial and traffic queries
 * over them. Speed limits set on single edges are pushed downstream, through each edge's end node,
 * to edges without their own limit. Closest-edge searches first narrow the candidates with a
 * radius filter, then compare squared distances from each edge's ClosestPoint. The free-space
 * check walks across node boundaries into neighbouring edges when its window runs off the current
 * edge.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Traffic {
    [Serializable]
    public class Graph {
        protected List<Node> nodes;
        protected List<Edge> edges;

        public Graph() {
            this.nodes = new  List<Node>();
            this.edges = new  List<Edge>();
        }

        public virtual List<Node> Nodes {
            get { return nodes; }
            set { nodes = value; }
        }

        public virtual List<Edge> Edges {
            get { return edges; }
            set { edges = value; }
        }

        public Edge GetEdgeById (int edgeId) {
            for (int i = 0; i < edges.Count; i++) {
                if (edges[i].Id == edgeId)
                    return edges[i];
            }

            return null;
        }

        public Node GetNodeById (int nodeId) {
            for (int i = 0; i < nodes.Count; i++) {
                if (nodes[i].Id == nodeId)
                    return nodes[i];
            }

            return null;
        }

        /// <summary>
        /// Returns one more than the highest id present. An empty list gives 0, and ids 0, 3 and 7
        /// give 8, so gaps below the maximum are not filled.
        /// </summary>
        public int GenerateNodeId() {
            int maxId = -1;

            for (int i = 0; i < nodes.Count; i++) {
                if (nodes[i].Id > maxId)
                    maxId = nodes[i].Id;
            }

            return maxId + 1;
        }

        public int GenerateEdgeId() {
            int maxId = -1;

            for (int i = 0; i < edges.Count; i++) {
                if (edges[i].Id > maxId)
                    maxId = edges[i].Id;
            }

            return maxId + 1;
        }

        public virtual void AddNode (Node node) {
            // Only an Id of -1 is replaced; any other Id is kept as given.
            if (node.Id == -1)
                node.Id = GenerateNodeId();

            nodes.Add(node);
        }

        public virtual void RemoveNode (Node node) {
            // Only the list entry is dropped; the node's edge lists and the edges pointing to it
            // are left untouched.
            nodes.Remove(node);
        }

        public virtual void AddEdge (Edge edge) {
            if (edge.Id == -1)
                edge.Id = GenerateEdgeId();

            edges.Add(edge);
        }

        public virtual void RemoveEdge(Edge edge) {
            edges.Remove(edge);

            // remove false references
            for (int i = 0; i < edges.Count; i++) {
                // Other edges may name the removed edge as having higher priority, so it is also
                // taken out of each remaining edge's HigherPriorityEdges.
                edges[i].HigherPriorityEdges.Remove(edge);
            }
        }

        public void UpdateSpeedLimits() {
            if (edges == null)
                return;

            for (int i = 0; i < edges.Count; i++) {
                // -1 marks an edge without a value. Clearing every inherited value first makes the
                // result depend only on the current explicit limits.
                edges[i].InheritedSpeedLimit = -1.0f;
            }

            for (int i = 0; i < edges.Count; i++) {
                if (edges[i].SpeedLimit != -1.0f) {
                    // Each edge with its own limit seeds a separate breadth-first spread. Where
                    // several limits reach one edge, the highest wins, because
                    // DistributeSpeedLimit only ever raises an inherited value.
                    DistributeSpeedLimit(edges[i]);
                }
            }
        }

        public Node ClosestNode(Vector3 point) {
            if (nodes.Count == 0)
                return null;

            // Squared distances avoid square roots; on a tie the earlier node in the list is kept.
            Node closest = nodes[0];

            float distance = (point - closest.Position).sqrMagnitude;

            for (int i = 1; i < nodes.Count; i++) {
                float nodeDistance = (point - nodes[i].Position).sqrMagnitude;

                if (nodeDistance < distance) {
                    distance = nodeDistance;
                    closest = nodes[i];
                }
            }

            return closest;
        }

        public bool IsFreeSpace (Edge edge, float distance, float forward, float backward) {
            // The window [distance - backward, distance + forward] is clamped to this edge. For
            // example, Length 20, distance 18, forward 5 and backward 4 check 14..20 here and the
            // remaining 3 units on every edge leaving the end node.
            float distanceFrom = distance - backward;
            float distanceTo = distance + forward;

            if (distanceFrom < 0)
                distanceFrom = 0;

            if (distanceTo > edge.Length)
                distanceTo = edge.Length;

            // check cars on the edge
            for (int i = 0; i < edge.EdgeCars.Count; i++) {
                // Only entries that are AICarProxy are counted; other entries in EdgeCars never
                // block.
                AICarProxy car = edge.EdgeCars[i] as AICarProxy;

                if (car != null && car.EdgeLengthPosition >= distanceFrom && car.EdgeLengthPosition <= distanceTo)
                    return false;
            }
            
            // check cars at the beginning of forward edges
            if (distance + forward > edge.Length) {
                for (int i = 0; i < edge.EndNode.StartingEdges.Count; i++) {
                    // The overflow is checked from position 0 of each following edge and may
                    // recurse further if it exceeds that edge's length.
                    if (IsFreeSpace(edge.EndNode.StartingEdges[i], 0, distance + forward - edge.Length, 0) == false)
                        return false;
                }
            }

            // check cars at the end of backward edges
            if (distance - backward < 0) {
                for (int i = 0; i < edge.StartNode.EndingEdges.Count; i++) {
                    // Each incoming edge is checked backwards from its end by the part of the
                    // window that lies before this edge's start.
                    if (IsFreeSpace(edge.StartNode.EndingEdges[i], edge.StartNode.EndingEdges[i].Length, 0, backward - distance) == false)
                        return false;
                }
            }

            return true;
        }

        public Edge ClosestEdge (Vector3 point, float radius, bool includeLocked, out Vector3 closestPoint, out float length) {
            List<Edge> edges = Edges;

            // A negative radius skips the filter and searches every edge.
            if (radius >= 0)
                edges = GetEdgesInRadius(point, radius);

            if (edges.Count == 0) {
                length = 0;
                closestPoint = Vector3.zero;

                return null;
            }

            Edge closest = null;

            length = 0;
            closestPoint = Vector3.zero;

            float distance = float.MaxValue;

            for (int i = 0; i < edges.Count; i++) {
                // If every candidate is skipped as locked, null is returned with zeroed outputs.
                if (includeLocked == false && edges[i].Locked == true)
                    continue;

                float edgeLength;
                Vector3 currentPoint = edges[i].ClosestPoint(point, out edgeLength);

                // length is the distance along the winning edge to closestPoint, as reported by
                // that edge's ClosestPoint.
                float currentDistance = (point - currentPoint).sqrMagnitude;

                if (currentDistance < distance) {
                    distance = currentDistance;
                    closest = edges[i];
                    closestPoint = currentPoint;
                    length = edgeLength;
                }
            }

            return closest;
        }

        public Edge ClosestEdgeDirectionAngle(Vector3 point, Vector3 direction, float angle, float maxDistance, List<Edge> limitToEdges, bool useLockedEdges, out Vector3 closestPoint, out Vector3 closestTangent, out float length, out float closestAngle, out float closestDistance) {
            List<Edge> edges = null;

            // Without an explicit candidate list, only edges passing the 50-unit radius filter are
            // considered.
            if (limitToEdges != null)
                edges = limitToEdges;
            else
                edges = GetEdgesInRadius(point, 50);

            if (edges.Count == 0) {
                length = 0;
                closestTangent = Vector3.zero;
                closestPoint = Vector3.zero;
                closestAngle = 0;
                closestDistance = 0;

                return null;
            }

            // Squared once so it can be compared with sqrMagnitude; for example, a maxDistance of
            // 3 admits squared distances up to 9.
            maxDistance *= maxDistance;

            Edge closest = null;

            closestPoint = Vector3.zero;
            closestTangent = Vector3.zero;
            length = 0;
            closestAngle = 0;
            closestDistance = 0;

            float distance = float.MinValue;

            for (int i = 0; i < edges.Count; i++) {
                if (useLockedEdges == false && edges[i].Locked == true)
                    continue;

                Edge edge = edges[i];

                float edgeLength;
                Vector3 edgePoint = edge.ClosestPoint(point, out edgeLength);
                Vector3 edgeTangent = edge.LengthTangent(edgeLength);

                // Vector3.Angle gives degrees from 0 to 180 between the wanted direction and the
                // edge's tangent at its closest point, so an edge running opposite to direction
                // scores 180.
                float edgeAngle = Vector3.Angle(direction, edgeTangent);

                if (edgeAngle <= angle) {
                    float dist = (point - edgePoint).sqrMagnitude;

                    if (dist <= maxDistance) {
                        // The null check lets the first qualifying edge win whatever the
                        // float.MinValue start value is; later edges must be strictly nearer.
                        if (closest == null || dist < distance) {
                            distance = dist;
                            closest = edge;
                            closestPoint = edgePoint;
                            closestTangent = edgeTangent;
                            length = edgeLength;
                            closestAngle = edgeAngle;
                            // Unlike the comparisons, the reported distance is the real one, not
                            // squared.
                            closestDistance = Mathf.Sqrt(dist);
                        }
                    }
                }
            }

            return closest;
        }

        // limits the search area (makes it faster)
        private List<Edge> GetEdgesInRadius(Vector3 center, float radius) {
            List<Edge> result = new List<Edge>();
            float radiusSquared = radius * radius;
            float fullLength = radius * 2;

            for (int i = 0; i < edges.Count; i++) {
                // prevent the extreme case when both nodes lie outside the scane, but the edge still crosses it
                if (edges[i].Length >= fullLength) {
                    result.Add(edges[i]);

                    continue;
                }

                // Otherwise the edge is kept when either end node lies within the radius.
                float dist1 = (edges[i].StartNode.Position - center).sqrMagnitude;

                if (dist1 <= radiusSquared) {
                    result.Add(edges[i]);

                    continue;
                }

                float dist2 = (edges[i].EndNode.Position - center).sqrMagnitude;

                if (dist2 <= radiusSquared) {
                    result.Add(edges[i]);
                }
            }

            return result;
        }

        private void DistributeSpeedLimit(Edge sourceEdge) {
            Queue<Edge> queue = new Queue<Edge>();

            queue.Enqueue(sourceEdge);

            float speedLimit = sourceEdge.SpeedLimit;

            while (queue.Count > 0) {
                Edge currentEdge = queue.Dequeue();
                List<Edge> startingEdges = currentEdge.EndNode.StartingEdges;

                if (startingEdges == null)
                    continue;

                for (int i = 0; i < startingEdges.Count; i++) {
                    // Only edges with no own limit take an inherited value, and only when it
                    // raises the current one. Since speedLimit is fixed per call, each edge is
                    // enqueued at most once, which ends the loop even when edges form a cycle. For
                    // example, A (50) -> B -> C together with D (80) -> C leave B at 50 and C at
                    // 80 in either call order.
                    if (startingEdges[i].SpeedLimit == -1.0f && startingEdges[i].InheritedSpeedLimit < speedLimit) {
                        startingEdges[i].InheritedSpeedLimit = speedLimit;
                        queue.Enqueue(startingEdges[i]);
                    }
                }
            }
        }
    }
}
