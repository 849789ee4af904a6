/*
 * Editor-side marker for a traffic graph Node: Init either creates a node and adds it to the model
 * graph, or wraps one that already exists. Each Update first handles hover highlighting while an
 * edge is being drawn, then copies any transform move into the model node and tells every
 * connected edge to refresh. Dragging changes only the transform, with snapping, and the model
 * picks the change up on the next Update. Destroy removes connected edges through the graph editor
 * before removing the node.
 */
using UnityEngine;
using System.Collections.Generic;
using Game.TrafficSimulator;
using Game.Traffic;

namespace Game.TrafficEditor {
    public class TrafficGraphNode : TrafficObject {

        /// <summary>
        /// Unlike mission points, snapping is on by default here, with a finer 0.25 grid.
        /// </summary>
        public static bool SnapToGrid = true;
        public static float GridSize = 0.25f;

        // References
        public GameObject geometry;
        public GameObject selector;

        // Traffic Data
        public Node sourceNode;

        // Model
        private Vector3 position;

        // Presentation
        private Vector3 lastPosition;
        private Color color = new Color (0f, 0.4f, 1f, 1f);

        public static Vector3 ComputeSnappedPosition(Vector3 sourcePosition) {
            if (!SnapToGrid)
                return sourcePosition;

            sourcePosition.x = Mathf.Round(sourcePosition.x / GridSize) * GridSize;
            sourcePosition.z = Mathf.Round(sourcePosition.z / GridSize) * GridSize;

            return sourcePosition;
        }

        public void Init(Vector3 position) {
            this.position = position;

            sourceNode = new Node (position);
            selector.SetActive (false);

            graphEditor.trafficEditor.trafficModel.Graph.AddNode (sourceNode);
            idLabel.text = "N" + sourceNode.Id;
        }

        public void Init(Node sourceNode) {
            this.position = sourceNode.Position;
            this.sourceNode = sourceNode;
            idLabel.text = "N" + sourceNode.Id;
            selector.SetActive (false);
        }

        /// <summary>
        /// ConnectedEdges returns a new list, so removing edges through the graph editor does not
        /// disturb this loop.
        /// </summary>
        public void Destroy() {
			List<TrafficGraphEdge> connectedEdges = ConnectedEdges;
			for (int i=0; i<connectedEdges.Count; ++i) {
				graphEditor.RemoveEdge (connectedEdges[i]);
			}

            graphEditor.trafficEditor.trafficModel.Graph.RemoveNode (sourceNode);
        }

        /// <summary>
        /// Scans every editor edge on each call and matches either end against this node, so the
        /// cost grows with the total number of edges.
        /// </summary>
        public List<TrafficGraphEdge> ConnectedEdges {
            get {
                List<TrafficGraphEdge> connected = new List<TrafficGraphEdge> ();
                for (int i=0; i<graphEditor.edges.Count; ++i) {
                    TrafficGraphEdge edge = graphEditor.edges[i];

                    if (edge.startNode == this || edge.endNode == this) {
                        connected.Add (edge);
                    }
                }

                return connected;
            }
        }

        protected override void ApplySelected() {
            selector.SetActive (Selected);
        }

        protected override void ApplyHighlighted() {
            if (Highlighted) {
                geometry.GetComponent<Renderer>().material.color = Color.white;
            } else {
                geometry.GetComponent<Renderer>().material.color = color;
            }
        }

        protected override void ApplyMode() {
            // Deactivates the whole GameObject in Simulate, which also stops its Update until the
            // mode changes back.
            gameObject.SetActive (Mode != TrafficEditorMode.Simulate);
        }

        protected override void Start () {
            base.Start ();
        }

        protected override void Update () {
            base.Update ();
            ProcessMouseInput ();
            UpdatePosition ();
        }

        /// <summary>
        /// lastPosition starts at the zero vector, so a node placed anywhere else pushes its
        /// position to the model and to its edges on its first Update.
        /// </summary>
        private void UpdatePosition() {
            if (transform.position != lastPosition) {
                lastPosition = transform.position;

                sourceNode.Position = lastPosition;

                List<TrafficGraphEdge> connectedEdges = ConnectedEdges;
                for (int i=0; i<connectedEdges.Count; ++i) {
                    connectedEdges[i].NodePositionsUpdated();
                }
            }
        }

        /// <summary>
        /// Acts only while an edge is being drawn from a different node. The node highlights itself
        /// when the ray hits it, and clears the highlight when the ray hits another tagged object
        /// or an untagged one. Outside edge drawing, or when the raycast misses, the highlight is
        /// left as it is.
        /// </summary>
        private void ProcessMouseInput() {
            RaycastHit hit;

            if (graphEditor.trafficEditor.drawingEdge && graphEditor.trafficEditor.drawnEdgeStartNode != this
                && TrafficEditor.MouseNearestIntersection(out hit)) {

                if (hit.transform.gameObject.tag == "SelectableTrafficGraphObject") {
                    TrafficGraphNode node = hit.transform.gameObject.GetComponent<TrafficGraphNode>();
                    Highlighted = (node == this);
                }
                else {
                    Highlighted = false;
                }
            }
        }

        /// <summary>
        /// Uses the same delta accumulation as mission points. The model and edges are updated
        /// later by UpdatePosition, not here.
        /// </summary>
        private void OnDraggingMoved(Vector3 moveDeltaPosition) {
            if (Mode == TrafficEditorMode.TrafficGraphEditor) {
                position += moveDeltaPosition;
                
                position.y = transform.position.y;
                transform.position = ComputeSnappedPosition (position);
            }
        }

    }

}
