// The traffic editor of the game scenes: the editor with its GUI editors, its camera and the prefabs of the
// graph objects it places (nodes, edges with their tangent handles, triggers, lights controllers, mission
// points, the occlusion centre).
using Game.Cameras;
using Game.TrafficEditor;
using Game.TrafficSimulator;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
	public static partial class Scenes
	{
		const string CityEditorTag = "SelectableTrafficGraphObject";

		// The editor and its GUI editors on one object (they find each other with GetComponent), its
		// camera, and the prefabs of the graph objects it places.
		static TrafficEditor CityEditor(Transform core)
		{
			GameObject go = Kit.Object("TrafficEditor", core);
			GraphEditor graph = go.AddComponent<GraphEditor>();
			go.AddComponent<TrafficGraphTriggerGuiEditor>();
			go.AddComponent<TrafficGraphEdgeGuiEditor>();
			go.AddComponent<TrafficLightsGuiEditor>();
			go.AddComponent<TrafficGraphLightsControllerGuiEditor>();
			go.AddComponent<TrafficGraphMissionPointGuiEditor>();
			go.AddComponent<TrafficLightsGuiManager>();
			TrafficEditor editor = go.AddComponent<TrafficEditor>();
			editor.lineRenderer = Kit.Add<LineRenderer>("DrawnEdge", go.transform);

			graph.nodePrefab = CityEditorPrefab<TrafficGraphNode>("Node", new Vector3(1f, 1f, 1f));
			graph.edgePrefab = CityEditorEdge();
			// The trigger is also the simulator's trigger: the cars' sensors look for its box on the
			// Trigger layer, as for the triggers SimulatorLoader places.
			graph.triggerPrefab = CityEditorPrefab<TrafficGraphTrigger>("Trigger", new Vector3(2.5f, 3f, 2.5f));
			graph.triggerPrefab.gameObject.layer = LayerMask.NameToLayer("Trigger");
			graph.triggerPrefab.gameObject.AddComponent<Trigger>();
			graph.lightsControllerPrefab = CityEditorPrefab<TrafficGraphLightsController>("LightsController", new Vector3(2f, 2f, 2f));
			graph.lightsControllerPrefab.lightsController = graph.lightsControllerPrefab.gameObject.AddComponent<LightsController>();
			graph.missionPointPrefab = CityEditorPrefab<TrafficGraphMissionPoint>("MissionPoint", new Vector3(2f, 2f, 2f));
			graph.occlusionCenterPrefab = CityEditorPrefab<TrafficGraphOcclusionCenter>("OcclusionCenter", new Vector3(3f, 3f, 3f));
			graph.occlusionCenterPrefab.lineRenderer = Kit.Add<LineRenderer>("Circle", graph.occlusionCenterPrefab.transform);

			// High over Hlavni, looking north and down; WASD move it, the middle button turns it.
			GameObject camera = Kit.Object("EditorCamera", go.transform, typeof(Camera));
			camera.transform.localPosition = new Vector3(-75f, 150f, -60f);
			camera.transform.rotation = Quaternion.Euler(60f, 0f, 0f);
			camera.tag = "MainCamera";
			camera.AddComponent<GameCameraControl>();
			return editor;
		}

		// A placed object: its box (a trigger, so cars pass through) is what the mouse picks and drags. The
		// drag runs on the ground plane and leaves the moving to the object's own OnDraggingMoved, which
		// snaps it and writes the model.
		static T CityEditorPrefab<T>(string name, Vector3 size) where T : TrafficObject
		{
			GameObject go = Kit.Prefab(name);
			go.tag = CityEditorTag;
			CityEditorCollider(go, size);
			CityEditorDraggable(go, false);
			T script = go.AddComponent<T>();
			Kit.Set(script, "geometry", CityEditorShape("Geometry", go.transform, size));
			Kit.Set(script, "selector", CityEditorShape("Selector", go.transform, size * 1.4f));
			CityEditorLabel(script, go.transform, size.y + 1f);
			return script;
		}

		// An edge: the marker at its middle (what the mouse picks), its line, and the two tangent handles of
		// a Bezier edge, which the mouse drags on the ground.
		static TrafficGraphEdge CityEditorEdge()
		{
			GameObject go = Kit.Prefab("Edge");
			TrafficGraphEdge edge = go.AddComponent<TrafficGraphEdge>();
			edge.geometry = Kit.Object("Geometry", go.transform);
			edge.geometry.tag = CityEditorTag;
			CityEditorCollider(edge.geometry, new Vector3(1f, 1f, 3f));
			edge.geometryMaterial = CityEditorShape("Arrow", edge.geometry.transform, new Vector3(0.6f, 0.3f, 2.5f));
			edge.startTangent = CityEditorTangent("StartTangent", go.transform, edge, TrafficGraphEdgeTangentNode.TrafficGraphEdgeTangentNodeType.Start);
			edge.endTangent = CityEditorTangent("EndTangent", go.transform, edge, TrafficGraphEdgeTangentNode.TrafficGraphEdgeTangentNodeType.End);
			edge.lineRenderer = Kit.Add<LineRenderer>("Line", go.transform);
			edge.tangentLineRenderer = Kit.Add<LineRenderer>("TangentLine", go.transform);
			CityEditorLabel(edge, edge.geometry.transform, 2f);
			return edge;
		}

		static GameObject CityEditorTangent(string name, Transform parent, TrafficGraphEdge edge, TrafficGraphEdgeTangentNode.TrafficGraphEdgeTangentNodeType type)
		{
			GameObject go = Kit.Object(name, parent);
			CityEditorCollider(go, new Vector3(1f, 1f, 1f));
			CityEditorShape("Handle", go.transform, new Vector3(0.8f, 0.8f, 0.8f));
			CityEditorDraggable(go, true);
			TrafficGraphEdgeTangentNode handle = go.AddComponent<TrafficGraphEdgeTangentNode>();
			handle.trafficGraphEdge = edge;
			handle.nodeType = type;
			return go;
		}

		static void CityEditorCollider(GameObject go, Vector3 size)
		{
			BoxCollider box = go.AddComponent<BoxCollider>();
			box.isTrigger = true;
			box.center = new Vector3(0f, size.y / 2f, 0f);
			box.size = size;
		}

		// Touch (the left mouse button) drags the object on a ground plane through it.
		static void CityEditorDraggable(GameObject go, bool move)
		{
			go.AddComponent<SETouchable>();
			SEDraggable draggable = go.AddComponent<SEDraggable>();
			draggable.MoveEnabled = move;
			draggable.DraggingPlaneNormal = new Vector3(0f, 1f, 0f);
		}

		static GameObject CityEditorShape(string name, Transform parent, Vector3 size)
		{
			GameObject go = Kit.Object(name, parent, typeof(MeshRenderer));
			go.GetComponent<MeshRenderer>().sharedMaterial = CityAsset<Material>(name);
			go.transform.localPosition = new Vector3(0f, size.y / 2f, 0f);
			go.transform.localScale = size;
			return go;
		}

		// The id label over the object, on a canvas the object turns to the camera (F5 shows it).
		static void CityEditorLabel(TrafficObject script, Transform parent, float height)
		{
			GameObject canvas = Kit.UI("Canvas", parent, typeof(Canvas));
			canvas.transform.localPosition = new Vector3(0f, height, 0f);
			script.canvas = canvas.GetComponent<Canvas>();
			script.idLabel = Kit.Text("Id", canvas.transform);
		}
	}
}
