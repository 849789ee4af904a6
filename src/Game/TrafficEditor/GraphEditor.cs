/*
 * Keeps scene objects that mirror a traffic model: nodes, edges, triggers, lights controllers,
 * mission points and a single occlusion center. Each is instantiated from a prefab, parented under
 * this object and tracked in the shared objects list; all kinds but the occlusion center also have
 * their own list. Overloads taking a position create and select a new object, while overloads
 * taking a model element only wrap it. RebuildFromModel recreates everything from the editor's
 * model, and MergeModel appends another model after shifting its ids. Awake must run before any
 * other call, since it creates the lists and finds the TrafficEditor on this GameObject.
 */
using UnityEngine;
using System.Collections.Generic;
using Game.Traffic;

namespace Game.TrafficEditor
{
	public class GraphEditor : MonoBehaviour
	{
		public TrafficGraphNode nodePrefab;
		public TrafficGraphEdge edgePrefab;
		public TrafficGraphTrigger triggerPrefab;
		public TrafficGraphLightsController lightsControllerPrefab;
		public TrafficGraphMissionPoint missionPointPrefab;
		public TrafficGraphOcclusionCenter occlusionCenterPrefab;
		
		/// <summary>
		/// Holds every created object, the occlusion center included; each Remove method takes an
		/// object out of both this list and its kind's list.
		/// </summary>
		public List<TrafficObject> objects;
		public List<TrafficGraphNode> nodes;
		public List<TrafficGraphEdge> edges;
		public List<TrafficGraphTrigger> triggers;
		public List<TrafficGraphLightsController> lightsControllers;
		public List<TrafficGraphMissionPoint> missionPoints;
		public TrafficGraphOcclusionCenter occlusionCenter;
		
		public TrafficEditor trafficEditor;
		
		public TrafficObject selectedObject;

		/// <summary>
		/// Per-kind label flags set by DisplayObjectIds; a new object shows its label only when its
		/// flag and trafficEditor.idLabelsVisible are both true.
		/// </summary>
		bool nodesVisible = true;
		bool edgesVisible = true;
		bool triggersVisible = true;
		bool lightsControllersVisible = true;
		bool missionPointsVisible = true;

		/// <summary>
		/// Marks only tobj as selected and every other tracked object as not selected, so a null
		/// tobj deselects all. Every GUI editor is reset before the matching one is fed, so a
		/// previous selection never stays shown; nodes and the occlusion center match no branch and
		/// leave all editors reset.
		/// </summary>
		public void SelectObject(TrafficObject tobj)
		{
			this.selectedObject = tobj;
			for (int i = 0; i < this.objects.Count; ++i)
				this.objects[i].Selected = (this.objects[i] == tobj);

			TrafficGraphEdge graphEdge = tobj as TrafficGraphEdge;
			TrafficGraphTrigger graphTrigger = tobj as TrafficGraphTrigger;
			TrafficGraphLightsController graphLightsController = tobj as TrafficGraphLightsController;
			TrafficGraphMissionPoint graphMissionPoint = tobj as TrafficGraphMissionPoint;
			
			this.trafficEditor.trafficGraphTriggerGuiEditor.ResetTrigger();
			this.trafficEditor.trafficGraphEdgeGuiEditor.ResetEdge();
			this.trafficEditor.trafficLightsGuiEditor.ResetTrafficLights();
			this.trafficEditor.trafficLightsControllerGuiEditor.ResetLightsController();
			this.trafficEditor.trafficGraphMissionPointGuiEditor.ResetMissionPoint();
			
			this.trafficEditor.trafficLightsGuiManager.Hide();

			if (graphTrigger != null)
			{
				this.trafficEditor.trafficGraphTriggerGuiEditor.SetTrigger(graphTrigger.sourceTrigger);
			}
			else if (graphEdge != null)
			{
				this.trafficEditor.trafficGraphEdgeGuiEditor.SetEdge(graphEdge.sourceEdge);
			}
			else if (graphLightsController != null)
			{
				trafficEditor.trafficLightsControllerGuiEditor.SetLightsController(graphLightsController.sourceLightsController, graphLightsController.lightsController);
			}
			else if (graphMissionPoint != null)
			{
				trafficEditor.trafficGraphMissionPointGuiEditor.SetMissionPoint(graphMissionPoint.sourceMissionPoint);
			}
		}

		/// <summary>
		/// Stores the flags for objects added later and applies them at once to existing objects;
		/// unlike the Add methods it ignores trafficEditor.idLabelsVisible, and it leaves the
		/// occlusion center alone.
		/// </summary>
		public void DisplayObjectIds(bool nodesVisible, bool edgesVisible, bool triggersVisible, bool lightsControllersVisible, bool missionPointsVisible)
		{
			this.nodesVisible = nodesVisible;
			this.edgesVisible = edgesVisible;
			this.triggersVisible = triggersVisible;
			this.lightsControllersVisible = lightsControllersVisible;
			this.missionPointsVisible = missionPointsVisible;
			for (int i = 0; i < this.nodes.Count; ++i)
				this.nodes[i].DisplayCanvas = nodesVisible;
			for (int i = 0; i < this.edges.Count; ++i)
				this.edges[i].DisplayCanvas = edgesVisible;
			for (int i = 0; i < this.triggers.Count; ++i)
				this.triggers[i].DisplayCanvas = triggersVisible;
			for (int i = 0; i < this.missionPoints.Count; ++i)
				this.missionPoints[i].DisplayCanvas = missionPointsVisible;
			for (int i = 0; i < this.lightsControllers.Count; ++i)
				this.lightsControllers[i].DisplayCanvas = lightsControllersVisible;
		}
		
		/// <summary>
		/// Turns off the label on every tracked object, but keeps the stored flags, so objects
		/// added later still follow them.
		/// </summary>
		public void HideObjectIds()
		{
			for (int i = 0; i < this.objects.Count; ++i)
				this.objects[i].DisplayCanvas = false;
		}

		/// <summary>
		/// Places the center where the camera's view meets the ground, or at the origin if nothing
		/// is hit.
		/// </summary>
		public TrafficGraphOcclusionCenter AddOcclusionCenter()
		{
			Vector3 position = this.CameraGroundIntersection();
			return AddOcclusionCenter(position);
		}

		/// <summary>
		/// Only one occlusion center exists: if one is present it is moved and reinitialised in
		/// place and is not reselected. A new one always starts with its label hidden and goes into
		/// objects only.
		/// </summary>
		public TrafficGraphOcclusionCenter AddOcclusionCenter(Vector3 position)
		{
			if (this.occlusionCenter != null)
			{
				occlusionCenter.transform.position = position;
				occlusionCenter.Reinit();
				return occlusionCenter;
			}
			this.occlusionCenter = GameObject.Instantiate<TrafficGraphOcclusionCenter>(this.occlusionCenterPrefab, position, Quaternion.identity);
			this.occlusionCenter.transform.parent = this.transform;
			this.occlusionCenter.name = "OcclusionCenter";
			this.occlusionCenter.graphEditor = this;
			this.occlusionCenter.DisplayCanvas = false;
			this.objects.Add(this.occlusionCenter);
			this.occlusionCenter.Init(position);
			
			this.SelectObject(this.occlusionCenter);
			
			this.occlusionCenter.Mode = this.trafficEditor.Mode;

			return occlusionCenter;
		}

		public TrafficGraphLightsController AddLightsController()
		{
			Vector3 position = this.CameraGroundIntersection();
			return AddLightsController(position);
		}

		/// <summary>
		/// The controller is added to both lists before Init runs, then selected, and only then
		/// given the editor's mode.
		/// </summary>
		public TrafficGraphLightsController AddLightsController(Vector3 position)
		{
			TrafficGraphLightsController lctrl = GameObject.Instantiate<TrafficGraphLightsController>(this.lightsControllerPrefab, position, Quaternion.identity);
			lctrl.transform.parent = this.transform;
			lctrl.name = "LightsController";
			lctrl.graphEditor = this;
			lctrl.DisplayCanvas = trafficEditor.idLabelsVisible && lightsControllersVisible;
			this.objects.Add(lctrl);
			this.lightsControllers.Add(lctrl);
			lctrl.Init(position);
			
			this.SelectObject(lctrl);
			
			lctrl.Mode = trafficEditor.Mode;
			
			return lctrl;
		}

		/// <summary>
		/// Wraps an existing model controller at its stored Position; unlike the position overload
		/// it does not change the selection.
		/// </summary>
		public TrafficGraphLightsController AddLightsController(LightsController sourceLightsController)
		{
			TrafficGraphLightsController lctrl = GameObject.Instantiate<TrafficGraphLightsController>(this.lightsControllerPrefab, sourceLightsController.Position, Quaternion.identity);
			lctrl.transform.parent = this.transform;
			lctrl.name = "LightsController";
			lctrl.graphEditor = this;
			lctrl.DisplayCanvas = trafficEditor.idLabelsVisible && lightsControllersVisible;
			this.objects.Add(lctrl);
			this.lightsControllers.Add(lctrl);
			lctrl.Init(sourceLightsController);
			
			lctrl.Mode = trafficEditor.Mode;
			
			return lctrl;
		}
		
		public TrafficGraphMissionPoint AddMissionPoint()
		{
			Vector3 position = this.CameraGroundIntersection();
			return AddMissionPoint(position);
		}
		
		public TrafficGraphMissionPoint AddMissionPoint(Vector3 position)
		{
			TrafficGraphMissionPoint mpoint = GameObject.Instantiate<TrafficGraphMissionPoint>(this.missionPointPrefab, position, Quaternion.identity);
			mpoint.transform.parent = this.transform;
			mpoint.name = "MissionPoint";
			mpoint.graphEditor = this;
			mpoint.DisplayCanvas = trafficEditor.idLabelsVisible && missionPointsVisible;
			this.objects.Add(mpoint);
			this.missionPoints.Add(mpoint);
			mpoint.Init(position);
			
			this.SelectObject(mpoint);
			
			mpoint.Mode = trafficEditor.Mode;
			
			return mpoint;
		}
		
		/// <summary>
		/// Same steps as the position overload, except that Init receives the model element and
		/// nothing is selected.
		/// </summary>
		public TrafficGraphMissionPoint AddMissionPoint(MissionPoint sourceMissionPoint)
		{
			TrafficGraphMissionPoint mpoint = GameObject.Instantiate<TrafficGraphMissionPoint>(this.missionPointPrefab, sourceMissionPoint.Position, Quaternion.identity);
			mpoint.transform.parent = this.transform;
			mpoint.name = "MissionPoint";
			mpoint.graphEditor = this;
			mpoint.DisplayCanvas = trafficEditor.idLabelsVisible && missionPointsVisible;
			this.objects.Add(mpoint);
			this.missionPoints.Add(mpoint);
			mpoint.Init(sourceMissionPoint);
			
			mpoint.Mode = trafficEditor.Mode;
			
			return mpoint;
		}
		
		public TrafficGraphTrigger AddTrigger()
		{
			Vector3 position = this.CameraGroundIntersection();
			return AddTrigger(position);
		}
		
		public TrafficGraphTrigger AddTrigger(Vector3 position)
		{
			TrafficGraphTrigger trigger = GameObject.Instantiate<TrafficGraphTrigger>(this.triggerPrefab, position, Quaternion.identity);
			trigger.transform.parent = this.transform;
			trigger.name = "Trigger";
			trigger.graphEditor = this;
			trigger.DisplayCanvas = trafficEditor.idLabelsVisible && triggersVisible;
			this.objects.Add(trigger);
			this.triggers.Add(trigger);
			trigger.Init(position);
			
			this.SelectObject(trigger);
			
			trigger.Mode = trafficEditor.Mode;
			
			return trigger;
		}
		
		/// <summary>
		/// Used when loading or merging, so the current selection is left unchanged.
		/// </summary>
		public TrafficGraphTrigger AddTrigger(Trigger sourceTrigger)
		{
			TrafficGraphTrigger trigger = GameObject.Instantiate<TrafficGraphTrigger>(this.triggerPrefab, sourceTrigger.Position, Quaternion.identity);
			trigger.transform.parent = this.transform;
			trigger.name = "Trigger";
			trigger.graphEditor = this;
			trigger.DisplayCanvas = trafficEditor.idLabelsVisible && triggersVisible;
			this.objects.Add(trigger);
			this.triggers.Add(trigger);
			trigger.Init(sourceTrigger);
			
			trigger.Mode = this.trafficEditor.Mode;
			
			return trigger;
		}

		public TrafficGraphNode AddNode()
		{
			Vector3 position = CameraGroundIntersection();
			return AddNode(position);
		}

		/// <summary>
		/// The position is snapped first, so both the transform and Init receive the snapped point;
		/// nodes built from a model element are not snapped.
		/// </summary>
		public TrafficGraphNode AddNode(Vector3 position)
		{
			position = TrafficGraphNode.ComputeSnappedPosition(position);

			TrafficGraphNode node = GameObject.Instantiate<TrafficGraphNode>(this.nodePrefab, position, Quaternion.identity);
			node.transform.parent = this.transform;
			node.name = "Node";
			node.graphEditor = this;
			node.DisplayCanvas = trafficEditor.idLabelsVisible && nodesVisible;
			this.objects.Add(node);
			this.nodes.Add(node);
			node.Init(position);
			
			this.SelectObject(node);
			
			node.Mode = trafficEditor.Mode;
			
			return node;
		}

		public TrafficGraphNode AddNode(Node sourceNode)
		{
			TrafficGraphNode node = GameObject.Instantiate<TrafficGraphNode>(this.nodePrefab, sourceNode.Position, Quaternion.identity);
			node.transform.parent = this.transform;
			node.name = "Node";
			node.graphEditor = this;
			node.DisplayCanvas = trafficEditor.idLabelsVisible && nodesVisible;
			this.objects.Add(node);
			this.nodes.Add(node);
			node.Init(sourceNode);
			
			node.Mode = trafficEditor.Mode;
			
			return node;
		}

		/// <summary>
		/// Created at the origin and not selected; unlike the other Add methods, the label is set
		/// only after the edge joins the lists.
		/// </summary>
		public TrafficGraphEdge AddEdge(TrafficGraphNode startNode, TrafficGraphNode endNode, bool isBezier)
		{
			TrafficGraphEdge edge = GameObject.Instantiate<TrafficGraphEdge>(this.edgePrefab, Vector3.zero, Quaternion.identity);
			edge.transform.parent = this.transform;
			edge.name = "Edge";
			edge.graphEditor = this;
			edge.Init(startNode, endNode, isBezier);
			
			edge.Mode = trafficEditor.Mode;
			
			this.objects.Add(edge);
			this.edges.Add(edge);
			edge.DisplayCanvas = trafficEditor.idLabelsVisible && edgesVisible;
			
			return edge;
		}

		/// <summary>
		/// Here the label is set before Init, and the edge is listed only after its mode is
		/// applied.
		/// </summary>
		public TrafficGraphEdge AddEdge(Edge sourceEdge)
		{
			TrafficGraphEdge edge = GameObject.Instantiate<TrafficGraphEdge>(this.edgePrefab, Vector3.zero, Quaternion.identity);
			edge.transform.parent = this.transform;
			edge.name = "Edge";
			edge.graphEditor = this;
			edge.DisplayCanvas = trafficEditor.idLabelsVisible && edgesVisible;
			edge.Init(sourceEdge);
			
			edge.Mode = trafficEditor.Mode;
			
			this.objects.Add(edge);
			this.edges.Add(edge);
			
			return edge;
		}
		
		/// <summary>
		/// Clearing the field afterwards lets the next AddOcclusionCenter create a fresh instance
		/// instead of reusing a destroyed one.
		/// </summary>
		public void RemoveOcclusionCenter()
		{
			if (occlusionCenter != null)
			{
				occlusionCenter.Destroy();
				objects.Remove(this.occlusionCenter);
				UnityEngine.Object.Destroy(occlusionCenter.gameObject);
				occlusionCenter = null;
			}
		}
		
		/// <summary>
		/// The object's own Destroy runs first, while it is still listed; the GameObject itself
		/// goes last, and Unity defers that destruction to the end of the frame.
		/// </summary>
		public void RemoveLightsController(TrafficGraphLightsController lightsController)
		{
			lightsController.Destroy();
			this.lightsControllers.Remove(lightsController);
			this.objects.Remove(lightsController);
			Object.Destroy(lightsController.gameObject);
		}

		public void RemoveMissionPoint(TrafficGraphMissionPoint missionPoint)
		{
			missionPoint.Destroy();
			this.missionPoints.Remove(missionPoint);
			this.objects.Remove(missionPoint);
			Object.Destroy(missionPoint.gameObject);
		}
		
		public void RemoveTrigger(TrafficGraphTrigger trigger)
		{
			trigger.Destroy();
			this.triggers.Remove(trigger);
			this.objects.Remove(trigger);
			Object.Destroy(trigger.gameObject);
		}

		public void RemoveNode(TrafficGraphNode node)
		{
			node.Destroy();
			this.nodes.Remove(node);
			this.objects.Remove(node);
			Object.Destroy(node.gameObject);
		}

		/// <summary>
		/// Only the edge is removed; its nodes stay in place.
		/// </summary>
		public void RemoveEdge(TrafficGraphEdge edge)
		{
			edge.Destroy();
			this.edges.Remove(edge);
			this.objects.Remove(edge);
			Object.Destroy(edge.gameObject);
		}

		/// <summary>
		/// Edges are torn down before nodes. The lists are replaced rather than cleared. The
		/// occlusion center is not destroyed and keeps its field, but it drops out of objects, so
		/// SelectObject and HideObjectIds no longer reach it.
		/// </summary>
		public void RemoveAllObjects()
		{
			for (int i = 0; i < this.edges.Count; ++i)
			{
				this.edges[i].Destroy();
				Object.Destroy(this.edges[i].gameObject);
			}
			for (int i = 0; i < this.nodes.Count; ++i)
			{
				this.nodes[i].Destroy();
				Object.Destroy(this.nodes[i].gameObject);
			}
			for (int i = 0; i < this.triggers.Count; ++i)
			{
				this.triggers[i].Destroy();
				Object.Destroy(this.triggers[i].gameObject);
			}
			for (int i = 0; i < this.lightsControllers.Count; ++i)
			{
				this.lightsControllers[i].Destroy();
				Object.Destroy(this.lightsControllers[i].gameObject);
			}
			for (int i = 0; i < this.missionPoints.Count; ++i)
			{
				this.missionPoints[i].Destroy();
				Object.Destroy(this.missionPoints[i].gameObject);
			}
			
			this.objects = new List<TrafficObject>();
			this.nodes = new List<TrafficGraphNode>();
			this.edges = new List<TrafficGraphEdge>();
			this.triggers = new List<TrafficGraphTrigger>();
			this.missionPoints = new List<TrafficGraphMissionPoint>();
			this.lightsControllers = new List<TrafficGraphLightsController>();
		}

		/// <summary>
		/// Nodes are recreated before edges, so FindTrafficGraphNode can already return a node's
		/// object while edges are built. Every element uses a model overload, so nothing ends up
		/// selected.
		/// </summary>
		public void RebuildFromModel()
		{
			RemoveAllObjects();
			Model trafficModel = trafficEditor.trafficModel;
			
			for (int i = 0; i < trafficModel.Graph.Nodes.Count; ++i)
			{
				AddNode(trafficModel.Graph.Nodes[i]);
			}
			
			for (int i = 0; i < trafficModel.Graph.Edges.Count; ++i)
			{
				AddEdge(trafficModel.Graph.Edges[i]);
			}
				
			for (int i = 0; i < trafficModel.Triggers.Count; ++i)
			{
				AddTrigger(trafficModel.Triggers[i]);
			}
				
			for (int i = 0; i < trafficModel.MissionPoints.Count; ++i)
			{
				AddMissionPoint(trafficModel.MissionPoints[i]);
			}

			for (int i = 0; i < trafficModel.LightsControllers.Count; ++i)
			{
				AddLightsController(trafficModel.LightsControllers[i]);
			}
		}

		/// <summary>
		/// All five shifts are taken once, before any element is added, so every merged element of
		/// a kind gets the same offset. For example, if GenerateNodeId returns 10, a merged node
		/// with id 3 becomes 13. The merged instances themselves are changed and moved into the
		/// current model.
		/// </summary>
		public void MergeModel(Model modelToMerge)
		{
			int edgeIdShift = trafficEditor.trafficModel.Graph.GenerateEdgeId();
			int nodeIdShift = trafficEditor.trafficModel.Graph.GenerateNodeId();
			int triggerIdShift = trafficEditor.trafficModel.GenerateTriggerId();
			int lightsControllerIdShift = trafficEditor.trafficModel.GenerateLightsControllerId();
			int missionPointIdShift = trafficEditor.trafficModel.GenerateMissionPointId();

			foreach (MissionPoint missionPoint in modelToMerge.MissionPoints)
			{
				missionPoint.Id += missionPointIdShift;
				trafficEditor.trafficModel.MissionPoints.Add(missionPoint);
				AddMissionPoint(missionPoint);
			}

			foreach (Node node in modelToMerge.Graph.Nodes)
			{
				node.Id += nodeIdShift;
				trafficEditor.trafficModel.Graph.Nodes.Add(node);
				AddNode(node);
			}

			foreach (Edge edge in modelToMerge.Graph.Edges)
			{
				edge.Id += edgeIdShift;
				trafficEditor.trafficModel.Graph.Edges.Add(edge);
				AddEdge(edge);
			}

			foreach (Trigger trigger in modelToMerge.Triggers)
			{
				trigger.Id += triggerIdShift;
				// Edge ids written inside trigger codes are shifted by the same amount as the
				// edges, so the triggers still point at the renumbered edges.
				foreach (TriggerEvent triggerEvent in trigger.Events)
				{
					triggerEvent.Code = UpdateTriggerCode(triggerEvent.Code, edgeIdShift);
				}
				trafficEditor.trafficModel.Triggers.Add(trigger);
				AddTrigger(trigger);
			}

			foreach (LightsController lightsController in modelToMerge.LightsControllers)
			{
				lightsController.Id += lightsControllerIdShift;
				trafficEditor.trafficModel.LightsControllers.Add(lightsController);
				AddLightsController(lightsController);
			}
		}

		/// <summary>
		/// Linear search by reference; returns null when no node object wraps sourceNode.
		/// </summary>
		public TrafficGraphNode FindTrafficGraphNode(Node sourceNode)
		{
			for (int i = 0; i < this.nodes.Count; ++i)
			{
				if (nodes[i].sourceNode == sourceNode)
				{
					return nodes[i];
				}
			}
			
			return null;
		}

		/// <summary>
		/// The lists are created here, so any Add or Remove call made before Awake would hit null
		/// lists.
		/// </summary>
		void Awake()
		{
			this.objects = new List<TrafficObject>();
			this.nodes = new List<TrafficGraphNode>();
			this.edges = new List<TrafficGraphEdge>();
			this.missionPoints = new List<TrafficGraphMissionPoint>();
			this.triggers = new List<TrafficGraphTrigger>();
			this.lightsControllers = new List<TrafficGraphLightsController>();
		
			this.trafficEditor = GetComponent<TrafficEditor>();
		}

		/// <summary>
		/// Casts a ray of unlimited length from the main camera along its forward axis, hitting
		/// only the Ground and Baseground layers. Returns the origin when there is no main camera
		/// or no hit.
		/// </summary>
		Vector3 CameraGroundIntersection()
		{
			Camera camera = Camera.main;
			if (camera == null)
				return Vector3.zero;
			Ray ray = new Ray(camera.transform.position, camera.transform.forward);
			RaycastHit hit;
			LayerMask lm = LayerMask.GetMask(new string[]{"Ground", "Baseground"});
			if (Physics.Raycast(ray, out hit, Mathf.Infinity, lm))
			{
				return hit.point;
			}
			return Vector3.zero;
		}

		/// <summary>
		/// Rebuilds the code from its parsed pairs, shifting the integer value of any key whose
		/// lower-case form contains "edgeid". For example, with a shift of 10,
		/// "startEdgeId=4;speed=2" becomes "startEdgeId=14;speed=2". Pieces dropped by the parser
		/// vanish from the result, and an empty code gives an empty string.
		/// </summary>
		string UpdateTriggerCode(string code, int edgeIdShift)
		{
			Dictionary<string, string> triggerParsedCode = ParseTriggerCode(code);
			string finalCode = string.Empty;

			foreach (KeyValuePair<string, string> entry in triggerParsedCode)
			{
				string value = entry.Value;
				if (entry.Key.ToLower().Contains("edgeid"))
				{
					// int.Parse throws if an edge id value is not a plain integer.
					int id = int.Parse(entry.Value);
					// Negative ids such as -1 are kept as they are, so they are not turned into
					// real edge ids.
					if (id >= 0)
					{
						id += edgeIdShift;
					}
					value = id + string.Empty;
				}
				
				// Adds the separator only between entries, never before the first one.
				if (finalCode != string.Empty)
				{
					finalCode += ";";
				}
				finalCode += entry.Key + "=" + value;
			}
			
			return finalCode;
		}
		
		/// <summary>
		/// Splits on ';' and drops empty pieces, then keeps a piece only if it holds exactly one
		/// '='. So "a=b=c" and "flag" are skipped. Keys and values are not trimmed, and a repeated
		/// key makes Dictionary.Add throw.
		/// </summary>
		Dictionary<string, string> ParseTriggerCode(string code)
		{
			Dictionary<string, string> dict = new Dictionary<string, string>();
			string[] parameters = code.Split(new char[] { ';' }, System.StringSplitOptions.RemoveEmptyEntries);
			for (int i = 0; i < parameters.Length; ++i)
			{
				string[] fields = parameters[i].Split('=');
				
				if (fields.Length == 2)
				{
					string key = fields[0];
					string value = fields[1];
					dict.Add(key, value);
				}
			}
			return dict;
		}
	}
}
