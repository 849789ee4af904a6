/*
 * Editor-side view of one traffic graph edge. It holds the model Edge and draws it with a
 * LineRenderer, either as a straight segment or as a 100-segment Bezier curve, and it places a
 * marker object at the middle of the edge's length. When a Bezier edge is selected, draggable
 * tangent handles appear; Update copies the handle transforms into the model every frame and
 * redraws the curve. Holding Left Shift while a handle is held mirrors the moved tangent through
 * the shared node onto the connected Bezier edges, whose Preview/Reset pairs keep or roll back
 * their tangents. In simulate mode the line is recoloured every frame from the edge's player,
 * predicted-path and locked flags.
 */
using UnityEngine;
using System.Collections.Generic;
using Game.Traffic;

namespace Game.TrafficEditor
{
	public class TrafficGraphEdge : TrafficObject
	{
		public GameObject geometry;
		public GameObject geometryMaterial;
		public GameObject startTangent;
		public GameObject endTangent;
		public LineRenderer lineRenderer;
		public LineRenderer tangentLineRenderer;

		/// <summary>
		/// Model edge this view draws; either Init overload must set it before any render or colour
		/// path runs, since those all read it.
		/// </summary>
		public Edge sourceEdge;
		public TrafficGraphNode startNode;
		public TrafficGraphNode endNode;

		/// <summary>
		/// Edit-mode colours returned by the Color property for Layer 0 to 4.
		/// </summary>
		Color color0 = new Color(0.612f, 0.396f, 0.137f, 1.0f);
		Color color1 = new Color(0.612f, 0.137f, 0.357f, 1.0f);
		Color color2 = new Color(0.137f, 0.355f, 0.612f, 1.0f);
		Color color3 = new Color(0.612f, 0.24f, 0.137f, 1.0f);
		Color color4 = new Color(0.137f, 0.612f, 0.355f, 1.0f);

		/// <summary>
		/// Simulate-mode line colours, chosen with player car first, then predicted player path,
		/// then locked, then this default.
		/// </summary>
		Color simulationColor = new Color(0, 0.4f, 1.0f, 0.5f);
		Color simulationLockedColor = new Color(1.0f, 0, 0, 0.5f);
        Color simulationPlayerColor = Color.green;
        Color simulationPlayerPredictedPathColor = Color.yellow;
        
        Color tangentColor = new Color(0.8f, 0.8f, 0, 1.0f);

		/// <summary>
		/// Added to every drawn point so the edge line and tangent guides sit 0.05 units above the
		/// node positions along y.
		/// </summary>
		Vector3 lifter = new Vector3(0, 0.05f, 0);

		/// <summary>
		/// Tangent values saved by the first Preview call of a preview; Reset with applyChanges
		/// false puts them back.
		/// </summary>
		Vector3 startTangentOriginalPosition = Vector3.zero;
		Vector3 endTangentOriginalPosition = Vector3.zero;

		bool isBezier;

        /// <summary>
        /// True from the first Preview call until the matching Reset, so only that first call saves
        /// the original tangent.
        /// </summary>
        bool previewStartTangent;
        bool previewEndTangent;

        /// <summary>
        /// Which handle of this edge is held; this decides which neighbours are collected and which
        /// of their tangents are mirrored.
        /// </summary>
        bool startTangentActive;
        bool endTangentActive;

        /// <summary>
        /// While set, the held tangent is mirrored onto connectedBezierEdges every frame in Update.
        /// </summary>
        bool movingConnectedBezierEdges;

        /// <summary>
        /// Rebuilt on each handle activation with the views of Bezier edges sharing the node at the
        /// held end.
        /// </summary>
        List<TrafficGraphEdge> connectedBezierEdges;

		/// <summary>
		/// Builds a new model edge, Bezier or straight, between the two views' model nodes and
		/// registers it in the traffic graph; the other overload wraps an edge already in the graph
		/// and does not add it again.
		/// </summary>
		public void Init(TrafficGraphNode startNode, TrafficGraphNode endNode, bool isBezier)
		{
			this.isBezier = isBezier;
			this.startNode = startNode;
			this.endNode = endNode;

			if(isBezier == true)
			{
				sourceEdge = new BezierEdge(startNode.sourceNode, endNode.sourceNode);
			}
			else
			{
				sourceEdge = new LineEdge(startNode.sourceNode, endNode.sourceNode);
			}

            InitGeometry();

            // Provisional placement at curve parameter 0.5; RenderEdge then moves the marker to
            // the point at half the arc length.
            geometry.transform.position = sourceEdge.Point(0.5f);

            graphEditor.trafficEditor.trafficModel.Graph.AddEdge(sourceEdge);

            idLabel.text = "E" + sourceEdge.Id;

            RenderEdge();
		}

		/// <summary>
		/// Wraps an existing model edge: whether it is a Bezier edge comes from its runtime type,
		/// and the node views are looked up from its model nodes.
		/// </summary>
		public void Init(Edge sourceEdge)
		{
			BezierEdge bezierEdge = sourceEdge as BezierEdge;
			if(bezierEdge != null)
			{
				isBezier = true;
			}
			else
			{
				isBezier = false;
			}

            startNode = graphEditor.FindTrafficGraphNode(sourceEdge.StartNode);
            endNode = graphEditor.FindTrafficGraphNode(sourceEdge.EndNode);

			this.sourceEdge = sourceEdge;

            InitGeometry();

            geometry.transform.position = sourceEdge.Point(0.5f);

            idLabel.text = "E" + sourceEdge.Id;

            RenderEdge();
		}

		/// <summary>
		/// Moves the start tangent for a live preview; the edge must be a Bezier edge, since the
		/// model is cast to BezierEdge. The first call of a preview saves the current tangent so
		/// ResetStartTangentPreview can restore it.
		/// </summary>
		public void PreviewStartTangent(Vector3 position)
		{
            if(previewStartTangent == false)
            {
                previewStartTangent = true;
                startTangentOriginalPosition = (sourceEdge as BezierEdge).StartTangent;
            }

			startTangent.transform.position = position;
			(sourceEdge as BezierEdge).StartTangent = startTangent.transform.position;

			RenderEdge();
		}

		/// <summary>
		/// Ends a start-tangent preview: applyChanges true keeps the previewed tangent, false
		/// restores the saved one; a call outside a preview does nothing.
		/// </summary>
		public void ResetStartTangentPreview(bool applyChanges)
        {
            if(previewStartTangent == true)
            {
                previewStartTangent = false;

                if(applyChanges == false)
                {
                    startTangent.transform.position = startTangentOriginalPosition;
                    (sourceEdge as BezierEdge).StartTangent = startTangent.transform.position;
                }

                RenderEdge();
            }
		}

		/// <summary>
		/// End-tangent counterpart of PreviewStartTangent, with its own saved value and flag.
		/// </summary>
		public void PreviewEndTangent(Vector3 position)
		{
            if(previewEndTangent == false)
            {
                previewEndTangent = true;
                endTangentOriginalPosition = (sourceEdge as BezierEdge).EndTangent;
            }

			endTangent.transform.position = position;
			(sourceEdge as BezierEdge).EndTangent = endTangent.transform.position;

			RenderEdge();
		}

		public void ResetEndTangentPreview(bool applyChanges)
        {
            if(previewEndTangent == true)
            {
                previewEndTangent = false;

                if(applyChanges == false)
                {
                    endTangent.transform.position = endTangentOriginalPosition;
                    (sourceEdge as BezierEdge).EndTangent = endTangent.transform.position;
                }

                RenderEdge();
            }
		}

		public void NodePositionsUpdated()
		{
			RenderEdge();
		}

		public void HideLine()
		{
			lineRenderer.gameObject.SetActive(false);
		}

		/// <summary>
		/// Detaches the edge from its nodes' edge lists and removes it from the graph before all
		/// car paths are reset.
		/// </summary>
		public void Destroy()
		{
            sourceEdge.RemoveFromNodes();
            graphEditor.trafficEditor.trafficModel.Graph.RemoveEdge(sourceEdge);

            graphEditor.trafficEditor.trafficModel.ResetAllCarsPaths();
        }

		/// <summary>
		/// A held start handle pairs with edges ending at this edge's start node, and a held end
		/// handle with edges starting at its end node. Shift held at press time turns mirroring on
		/// at once; otherwise Update can turn it on later.
		/// </summary>
		public void TangentNodeActivated(TrafficGraphEdgeTangentNode.TrafficGraphEdgeTangentNodeType nodeType)
		{
			if(nodeType == TrafficGraphEdgeTangentNode.TrafficGraphEdgeTangentNodeType.Start)
			{
                startTangentActive = true;
                
                FindEndingBezierEdges();
			}
			else if(nodeType == TrafficGraphEdgeTangentNode.TrafficGraphEdgeTangentNodeType.End)
			{
                endTangentActive = true;
                
                FindStartingBezierEdges();
			}

            if(Input.GetKey(KeyCode.LeftShift) == true)
            {
                movingConnectedBezierEdges = true;
            }
            else
            {
                movingConnectedBezierEdges = false;
            }
		}

		/// <summary>
		/// Releasing a handle while mirroring commits the neighbours' previewed tangents. This must
		/// run before the active flag is cleared, because ResetConnectedTangentsPreview reads
		/// startTangentActive and endTangentActive to pick which tangent to reset.
		/// </summary>
		public void TangentNodeDeactivated(TrafficGraphEdgeTangentNode.TrafficGraphEdgeTangentNodeType nodeType)
		{
            if(movingConnectedBezierEdges == true)
            {
                ResetConnectedTangentsPreview(true);
                movingConnectedBezierEdges = false;
            }

            if(nodeType == TrafficGraphEdgeTangentNode.TrafficGraphEdgeTangentNodeType.Start)
            {
                startTangentActive = false;
            }
            else if(nodeType == TrafficGraphEdgeTangentNode.TrafficGraphEdgeTangentNodeType.End)
            {
                endTangentActive = false;
            }
		}

		/// <summary>
		/// Before showing the handles, selection snaps them to the model tangents, so Update's
		/// per-frame copy from the handles does not write stale handle positions into the model.
		/// </summary>
		protected override void ApplySelected()
		{
			if(Selected == true)
			{
				geometryMaterial.GetComponent<Renderer>().material.color = Color.white;
				lineRenderer.SetColors(Color.white, Color.white);

                if(isBezier == true)
                {
                    startTangent.SetActive(true);
                    endTangent.SetActive(true);

                    startTangent.transform.position = (sourceEdge as BezierEdge).StartTangent;
                    endTangent.transform.position = (sourceEdge as BezierEdge).EndTangent;

                    RenderTangents();
                }
			}
			else
			{
				// Deselection restores the layer colour and hides both handles, even on straight
				// edges, which never show them.
				geometryMaterial.GetComponent<Renderer>().material.color = Color;
				lineRenderer.SetColors(Color, Color);

                startTangent.SetActive(false);
                endTangent.SetActive(false);

                if(isBezier == true)
                {
				    HideTangents();
                }
			}
		}

		protected override void ApplyHighlighted()
		{
		}

		protected override void ApplyMode()
		{
			// Simulate mode hides the marker and keeps only the line; this sets the colour once at
			// the mode change, and Update keeps it current afterwards.
			if(Mode == TrafficEditorMode.Simulate)
			{
				geometry.SetActive(false);
				lineRenderer.gameObject.SetActive(true);
                if(sourceEdge.PlayerCar == true)
                {
                    lineRenderer.SetColors(simulationPlayerColor, simulationPlayerColor);
                }
                else if(sourceEdge.PredictedPlayerPath == true)
                {
                    lineRenderer.SetColors(simulationPlayerPredictedPathColor, simulationPlayerPredictedPathColor);
                }
				else if(sourceEdge.Locked == true)
				{
					lineRenderer.SetColors(simulationLockedColor, simulationLockedColor);
				}
				else
				{
					lineRenderer.SetColors(simulationColor, simulationColor);
				}
			}
			else
			{
				geometry.SetActive(true);
				lineRenderer.gameObject.SetActive(true);
				lineRenderer.SetColors(Color, Color);
			}
		}

		protected override void Start()
		{
			base.Start();
		}

		protected override void Update()
		{
			base.Update();

			// While a Bezier edge is selected, the handle transforms act as the source of the
			// tangents: they are written into the model each frame before drawing.
			if(Selected == true)
			{
				if(isBezier == true)
				{
					(sourceEdge as BezierEdge).StartTangent = startTangent.transform.position;
					(sourceEdge as BezierEdge).EndTangent = endTangent.transform.position;

                    RenderTangents();
                    RenderEdge();

                    // Releasing Shift mid-drag rolls the neighbours back to their saved tangents
                    // and stops mirroring; pressing Shift while a handle is held starts mirroring.
                    if(movingConnectedBezierEdges == true)
                    {
                        UpdateConnectedTarnegtsPreview();

                        if(Input.GetKeyUp(KeyCode.LeftShift) == true)
                        {
                            ResetConnectedTangentsPreview(false);
                            movingConnectedBezierEdges = false;
                        }
                    }
                    else
                    {
                        if(startTangentActive == true || endTangentActive == true)
                        {
                            if(Input.GetKeyDown(KeyCode.LeftShift) == true)
                            {
                                movingConnectedBezierEdges = true;
                            }
                        }
                    }
				}
			}

			// Repeated every frame because these flags change while the simulation runs.
			if(Mode == TrafficEditorMode.Simulate)
			{
                if(sourceEdge.PlayerCar == true)
                {
                    lineRenderer.SetColors(simulationPlayerColor, simulationPlayerColor);
                }
                else if(sourceEdge.PredictedPlayerPath == true)
                {
                    lineRenderer.SetColors(simulationPlayerPredictedPathColor, simulationPlayerPredictedPathColor);
                }
				else if(sourceEdge.Locked == true)
				{
					lineRenderer.SetColors(simulationLockedColor, simulationLockedColor);
				}
				else
				{
					lineRenderer.SetColors(simulationColor, simulationColor);
				}
			}
		}

		protected override void Awake()
		{
			base.Awake();
		}

		/// <summary>
		/// Zero vertex counts leave nothing drawn until RenderEdge or RenderTangents fills them,
		/// and the handles stay hidden until selection.
		/// </summary>
		void InitGeometry()
		{
			geometryMaterial.GetComponent<Renderer>().material.color = Color;

			lineRenderer.SetWidth(0.05f, 0.05f);
			lineRenderer.SetVertexCount(0);
			lineRenderer.SetColors(Color, Color);

			tangentLineRenderer.SetWidth(0.05f, 0.05f);
			tangentLineRenderer.SetVertexCount(0);
			tangentLineRenderer.SetColors(tangentColor, tangentColor);

            startTangent.SetActive(false);
            endTangent.SetActive(false);
		}

		/// <summary>
		/// Draws the control polygon in the order start node, start tangent, end tangent, end node;
		/// it assumes a Bezier edge.
		/// </summary>
		void RenderTangents()
		{
			tangentLineRenderer.SetVertexCount(4);
			tangentLineRenderer.SetPosition(0, (sourceEdge as BezierEdge).StartNode.Position + lifter);
			tangentLineRenderer.SetPosition(1, (sourceEdge as BezierEdge).StartTangent + lifter);
			tangentLineRenderer.SetPosition(2, (sourceEdge as BezierEdge).EndTangent + lifter);
			tangentLineRenderer.SetPosition(3, (sourceEdge as BezierEdge).EndNode.Position + lifter);
		}

		void HideTangents()
		{
			tangentLineRenderer.SetVertexCount(0);
		}

		/// <summary>
		/// Bezier example: segmentCount 100 gives a step x of 0.01, so vertices 0 to 99 sit at p =
		/// 0, 0.01, ..., 0.99, and vertex 100 is set to the end node position directly, so the line
		/// ends exactly on the node. Straight edges use two vertices.
		/// </summary>
		void RenderEdge()
		{
			lineRenderer.SetWidth(0.05f, 0.05f);

			if(isBezier == true)
			{
				int segmentCount = 100;
				float x = 1.0f / segmentCount;
				lineRenderer.SetVertexCount(segmentCount + 1);

				for(int i = 0; i < segmentCount; i ++)
				{
					float p = i * x;
					lineRenderer.SetPosition(i, sourceEdge.Point(p) + lifter);
				}

				lineRenderer.SetPosition(segmentCount, sourceEdge.EndNode.Position + lifter);
			}
			else
			{
				lineRenderer.SetVertexCount(2);
				lineRenderer.SetPosition(0, sourceEdge.StartNode.Position + lifter);
				lineRenderer.SetPosition(1, sourceEdge.EndNode.Position + lifter);
			}

            // The marker sits at half the arc length, not at parameter 0.5, and faces along the
            // tangent there; on a curve these two points differ.
            geometry.transform.position = sourceEdge.LengthPoint(sourceEdge.Length * 0.5f);
            geometry.transform.LookAt(geometry.transform.position + sourceEdge.LengthTangent(sourceEdge.Length * 0.5f));
		}

        /// <summary>
        /// Collects the views of Bezier edges ending at this edge's start node, skipping straight
        /// edges, by matching model references against every view in graphEditor.edges.
        /// </summary>
        void FindEndingBezierEdges()
        {
            connectedBezierEdges = new List<TrafficGraphEdge>();

            for(int i = 0; i < sourceEdge.StartNode.EndingEdges.Count; i ++)
            {
                BezierEdge bezierEdge = sourceEdge.StartNode.EndingEdges[i] as BezierEdge;

                if(bezierEdge != null)
                {
                    for(int j = 0; j < graphEditor.edges.Count; j ++)
                    {
                        if(graphEditor.edges[j].sourceEdge == bezierEdge)
                        {
                            connectedBezierEdges.Add(graphEditor.edges[j]);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// End-handle counterpart: collects the Bezier edges starting at this edge's end node.
        /// </summary>
        void FindStartingBezierEdges()
        {
            connectedBezierEdges = new List<TrafficGraphEdge>();

            for(int i = 0; i < sourceEdge.EndNode.StartingEdges.Count; i ++)
            {
                BezierEdge bezierEdge = sourceEdge.EndNode.StartingEdges[i] as BezierEdge;

                if(bezierEdge != null)
                {
                    for(int j = 0; j < graphEditor.edges.Count; j ++)
                    {
                        if(graphEditor.edges[j].sourceEdge == bezierEdge)
                        {
                            connectedBezierEdges.Add(graphEditor.edges[j]);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Pushes the mirrored point onto each neighbour's opposite tangent: end tangents while the
        /// start handle is held, start tangents while the end handle is held.
        /// </summary>
        void UpdateConnectedTarnegtsPreview()
        {   
            Vector3 cPos = CalculateConnectedTangentPosition();

            for(int i = 0; i < connectedBezierEdges.Count; i ++)
            {
                if(startTangentActive == true)
                {
                    connectedBezierEdges[i].PreviewEndTangent(cPos);
                }
                else if(endTangentActive == true)
                {
                    connectedBezierEdges[i].PreviewStartTangent(cPos);
                }
            }
        }

        /// <summary>
        /// Reflects the held handle through its node so the joined curves get collinear tangents.
        /// Example: a node at (2,0,0) and a handle at (3,0,1) give distance (-1,0,-1) and position
        /// (1,0,-1). Returns zero when no handle is active.
        /// </summary>
        Vector3 CalculateConnectedTangentPosition()
        {
            Vector3 position = Vector3.zero;

            if(startTangentActive == true)
            {
                Vector3 distance = startNode.transform.position - startTangent.transform.position;
                position = startNode.transform.position + distance;
            }
            else if(endTangentActive == true)
            {
                Vector3 distance = endNode.transform.position - endTangent.transform.position;
                position = endNode.transform.position + distance;
            }

            return position;
        }

        /// <summary>
        /// The list is null until a handle has first been activated, hence the check.
        /// </summary>
        void ResetConnectedTangentsPreview(bool applyChanges)
        {
            if(connectedBezierEdges != null)
            {
                for(int i = 0; i < connectedBezierEdges.Count; i ++)
                {
                    if(startTangentActive == true)
                    {
                        connectedBezierEdges[i].ResetEndTangentPreview(applyChanges);
                    }
                    else if(endTangentActive == true)
                    {
                        connectedBezierEdges[i].ResetStartTangentPreview(applyChanges);
                    }
                }
            }
        }

		/// <summary>
		/// Edit colour for the edge's Layer; any value outside 0 to 4 falls back to cyan.
		/// </summary>
		Color Color
		{ get {
			switch(sourceEdge.Layer)
			{
			case 0:
				return color0;
			case 1:
				return color1;
			case 2:
				return color2;
			case 3:
				return color3;
			case 4:
				return color4;
			}

			return Color.cyan;
		} }
	}
}
