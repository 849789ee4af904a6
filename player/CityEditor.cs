// The traffic editor of the game scenes: the editor with its GUI editors, its camera and the prefabs of the
// graph objects it places.
using Game.Cameras;
using Game.Core;
using Game.Situations;
using Game.TrafficEditor;
using Game.TrafficSimulator;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
	public static partial class Scenes
	{
		// The editor and its GUI editors on one object (they find each other with GetComponent), its
		// camera, and the prefabs of the graph objects it places.
		static TrafficEditor CityEditor(Transform core)
		{
			GameObject go = Kit.Object("TrafficEditor", core);
			go.AddComponent<GraphEditor>();
			go.AddComponent<TrafficGraphTriggerGuiEditor>();
			go.AddComponent<TrafficGraphEdgeGuiEditor>();
			go.AddComponent<TrafficLightsGuiEditor>();
			go.AddComponent<TrafficGraphLightsControllerGuiEditor>();
			go.AddComponent<TrafficGraphMissionPointGuiEditor>();
			go.AddComponent<TrafficLightsGuiManager>();
			TrafficEditor editor = go.AddComponent<TrafficEditor>();
			editor.lineRenderer = Kit.Add<LineRenderer>("Line", go.transform);
			GraphEditor graph = go.GetComponent<GraphEditor>();
			graph.nodePrefab = CityEditorPrefab<TrafficGraphNode>("Node");
			graph.edgePrefab = CityEditorPrefab<TrafficGraphEdge>("Edge");
			graph.triggerPrefab = CityEditorPrefab<TrafficGraphTrigger>("Trigger");
			graph.lightsControllerPrefab = CityEditorPrefab<TrafficGraphLightsController>("LightsController");
			graph.lightsControllerPrefab.lightsController = graph.lightsControllerPrefab.gameObject.AddComponent<LightsController>();
			graph.missionPointPrefab = CityEditorPrefab<TrafficGraphMissionPoint>("MissionPoint");
			graph.occlusionCenterPrefab = CityEditorPrefab<TrafficGraphOcclusionCenter>("OcclusionCenter");

			GameObject camera = CityAt("EditorCamera", go.transform, -75f, 150f, -60f, typeof(Camera));
			camera.transform.rotation = Quaternion.Euler(60f, 0f, 0f);
			camera.tag = "MainCamera";
			camera.AddComponent<GameCameraControl>();
			return editor;
		}

		static T CityEditorPrefab<T>(string name) where T : TrafficObject
		{
			GameObject go = Kit.Prefab(name, typeof(BoxCollider));
			go.tag = "SelectableTrafficGraphObject";
			return Kit.Fill(go.AddComponent<T>());
		}
	}
}
