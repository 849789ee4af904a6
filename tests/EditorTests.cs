// The traffic editor of the editor preset, driven with the keys, the mouse and its IMGUI windows as a
// user drives it; then the rules it rests on: grid snapping, ids, dragging in the model, merging, the windows.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Game.Core;
using Game.Traffic;
using Game.TrafficEditor;
using Game.TrafficSimulator;
using UnityEngine;
using Xunit;
using LightsController = Game.TrafficSimulator.LightsController;
using MissionPoint = Game.Traffic.MissionPoint;

namespace Tests
{
	public class EditorTests
	{
		static TrafficEditor Editor
		{
			get { return CoreController.Instance.editor; }
		}

		static GraphEditor Graph
		{
			get { return Editor.graphEditor; }
		}

		static Model Model
		{
			get { return Editor.trafficModel; }
		}

		// The editor preset, as the menu's Devel group starts it; the files go to a desktop of this run's own.
		static string Start()
		{
			Play.Start(scene: "city-v-03", setup: () => CoreControllerProxy.PresetAsEditor());
			string desktop = Path.Combine(global::Player.Host.DataFolder, "Desktop");
			Directory.CreateDirectory(desktop);
			Environment.SetEnvironmentVariable("XDG_DESKTOP_DIR", desktop);
			Play.Do("wait 1");
			return desktop;
		}

		// The mouse moved to where the editor's camera shows the point: the screen point whose ray meets the
		// point's height there, found by Newton steps from the screen's centre.
		static string Mouse(Vector3 at)
		{
			Vector2 p = new Vector2(640f, 360f);
			for (int i = 0; i < 6; i++)
			{
				Vector3 g = Ground(p.x, p.y, at.y), gx = Ground(p.x + 1f, p.y, at.y) - g, gy = Ground(p.x, p.y + 1f, at.y) - g, d = at - g;
				float det = gx.x * gy.z - gx.z * gy.x;
				p += new Vector2((d.x * gy.z - d.z * gy.x) / det, (gx.x * d.z - gx.z * d.x) / det);
			}
			return string.Format(CultureInfo.InvariantCulture, "mouse {0:R} {1:R}", p.x, p.y);
		}

		// The point of the ground (or of the given height) under a screen point.
		static Vector3 Ground(float x, float y, float height = 0f)
		{
			Ray ray = Camera.main.ScreenPointToRay(new Vector3(x, y, 0f));
			return ray.GetPoint((height - ray.origin.y) / ray.direction.y);
		}

		// The command that clicks (or types into) the last frame's IMGUI control with this text.
		static string Gui(string action, string text, int nth = 0, string typed = null)
		{
			GUIControl control = GUI.Controls.Where(c => c.Text == text).ElementAt(nth);
			return "gui " + action + " " + control.Index + (typed == null ? "" : " " + typed);
		}

		// The command that clicks (or types into) the nth control of a kind in an IMGUI window.
		static string Field(string action, string kind, int window, int nth, string typed = null)
		{
			GUIControl control = GUI.Controls.Where(c => c.Kind == kind && c.Window == window).ElementAt(nth);
			return "gui " + action + " " + control.Index + (typed == null ? "" : " " + typed);
		}

		// A drag with the left button from one point of the ground to another.
		static void Drag(Vector3 from, Vector3 to)
		{
			Play.Do(Mouse(from), "press Mouse0", Mouse(Vector3.Lerp(from, to, 0.5f)), Mouse(to), "release Mouse0");
		}

		static void SaveLoad(string button, string file)
		{
			Play.Do(Gui("click", "Save / Load"));
			Play.Do(Field("type", "TextField", 0, 1, file), Gui("click", button), "wait 0.2");
		}

		[Fact]
		public void EditorPlacesDragsAndRemovesObjectsAndSavesALevelTheGameLoads()
		{
			string desktop = Start();
			Play.Shows("gui 0 Toolbar \"Edit | Simulate\" [selected 0]");
			// A node at the mouse, and a right-button drag from it to the ground: an edge to a new node there.
			Play.Do("mouse 640 360", "key N", "press Mouse1", "mouse 720 380", "mouse 800 400", "release Mouse1");
			Assert.Equal(2, Model.Graph.Nodes.Count);
			Edge edge = Assert.IsType<LineEdge>(Assert.Single(Model.Graph.Edges));
			Assert.Same(Model.Graph.Nodes[0], edge.StartNode);
			Assert.Same(Model.Graph.Nodes[1], edge.EndNode);
			Assert.Equal(Ground(800f, 400f).z, edge.EndNode.Position.z, 0);

			Play.Do("mouse 500 300", "key T", "mouse 500 200", "key P", "mouse 400 200", "key L", "mouse 300 200", "key O", "key F5");
			Assert.Single(Model.Triggers);
			Assert.Single(Model.MissionPoints);
			Assert.Single(Model.LightsControllers);
			Assert.NotNull(Graph.occlusionCenter);
			foreach (string label in new[] { "Node/Canvas/Id: N0", "Node/Canvas/Id: N1", "Edge/Geometry/Canvas/Id: E0", "Trigger/Canvas/Id: T0", "MissionPoint/Canvas/Id: P0", "LightsController/Canvas/Id: L0" })
				Play.Shows("TrafficEditor/" + label);

			// Dragging the first node moves it in the model, and its edge with it.
			Node node = Model.Graph.Nodes[0];
			Vector3 to = node.Position + new Vector3(-10f, 0f, 5f);
			Drag(node.Position, to);
			Assert.Equal(to, node.Position);
			Assert.Equal(Graph.edges[0].sourceEdge.Point(0.5f), Graph.edges[0].geometry.transform.position);

			// Selecting the trigger opens its window; Del removes it; Esc closes the mission point's window.
			Play.Do(Mouse(Model.Triggers[0].Position), "key Mouse0");
			Play.Shows("Window \"Trigger (0)\"");
			Play.Do("key Delete");
			Assert.Empty(Model.Triggers);
			Assert.DoesNotContain("Trigger (0)", Play.Screen());
			Play.Do(Mouse(Model.MissionPoints[0].Position), "key Mouse0");
			Play.Shows("Window \"Mission Point (0)\"");
			Play.Do("key Escape");
			Assert.DoesNotContain("Mission Point (0)", Play.Screen());
			// H hides the development GUI and shows it again.
			Play.Do("key H");
			Assert.Empty(GUI.Controls);
			Play.Do("key H");
			SaveLoad("Save", "mesto");
			Assert.True(File.Exists(Path.Combine(desktop, "mesto.xml")));

			// The game scene loads the level from the desktop.
			Play.Start(scene: "city-v-03", data: global::Player.Host.DataFolder, setup: () => CoreControllerProxy.PresetAsFreeRide());
			Environment.SetEnvironmentVariable("XDG_DESKTOP_DIR", desktop);
			Play.Do("wait 2", "console load level; file mesto");
			Play.Shows("level loaded in");
			Model level = CoreController.Instance.simulator.TrafficModel;
			Assert.Equal(2, level.Graph.Nodes.Count);
			Assert.Equal(to, level.Graph.GetEdgeById(0).StartNode.Position);
			Assert.Single(level.MissionPoints);
			Assert.Single(level.LightsControllers);
			Assert.Empty(level.Triggers);
		}

		[Fact]
		public void NodesSnapToTheGridAndEveryObjectTakesTheNextFreeId()
		{
			Start();
			Play.Do("mouse 601 353", "key N", "mouse 655 371", "key N", "mouse 700 300", "key N", "mouse 500 250", "key P");
			Vector3 ground = Ground(601f, 353f);
			Assert.Equal(new Vector3(Mathf.Round(ground.x * 4f) / 4f, 0f, Mathf.Round(ground.z * 4f) / 4f), Model.Graph.Nodes[0].Position);
			Assert.NotEqual(0f, ground.x * 4f % 1f);
			// Mission points are not snapped.
			Assert.Equal(Ground(500f, 250f).x, Model.MissionPoints[0].Position.x, 3);
			Assert.Equal(new[] { 0, 1, 2 }, Model.Graph.Nodes.Select(n => n.Id));

			// An id is one above the largest there is: a removed middle one is not reused, a removed last one is.
			Play.Do(Mouse(Model.Graph.Nodes[1].Position), "key Mouse0", "key Delete", "mouse 560 330", "key N");
			Assert.Equal(new[] { 0, 2, 3 }, Model.Graph.Nodes.Select(n => n.Id));
			Play.Do("key Delete", "mouse 560 330", "key N", "mouse 500 150", "key P");
			Assert.Equal(new[] { 0, 2, 3 }, Model.Graph.Nodes.Select(n => n.Id));
			Assert.Equal(new[] { 0, 1 }, Model.MissionPoints.Select(p => p.Id));
		}

		[Fact]
		public void DraggingMovesEachObjectOnceInTheModelOnTheGround()
		{
			Start();
			Play.Do("mouse 600 360", "key N", "mouse 700 360", "key T", "mouse 600 250", "key P", "mouse 700 250", "key L", "mouse 640 150", "key O");
			Vector3 shift = new Vector3(7.1f, 0f, -4.3f);

			Node node = Model.Graph.Nodes[0];
			Vector3 start = node.Position;
			Drag(start, start + shift);
			Assert.Equal(new Vector3(start.x + 7f, 0f, start.z - 4.25f), node.Position);

			Game.Traffic.Trigger trigger = Model.Triggers[0];
			start = trigger.Position;
			Drag(start, start + shift);
			Assert.True((trigger.Position - (start + shift)).magnitude < 0.01f, "the trigger at " + trigger.Position);
			Assert.Equal(trigger.Position, Graph.triggers[0].transform.position);

			MissionPoint point = Model.MissionPoints[0];
			start = point.Position;
			Drag(start, start + shift);
			Assert.True((point.Position - (start + shift)).magnitude < 0.01f, "the mission point at " + point.Position);

			Game.Traffic.LightsController lights = Model.LightsControllers[0];
			start = lights.Position;
			Drag(start, start + shift);
			Assert.True((lights.Position - (start + shift)).magnitude < 0.01f, "the lights controller at " + lights.Position);

			Transform centre = Graph.occlusionCenter.transform;
			start = centre.position;
			Drag(start, start + shift);
			Assert.True((centre.position - (start + shift)).magnitude < 0.01f, "the occlusion centre at " + centre.position);
			Assert.Same(centre, CoreController.Instance.simulator.CarsAreaCulling.CullingTarget);
		}

		[Fact]
		public void RightDragFromANodeDrawsAnEdgeShiftMakesItBezierAndEscapeCancelsIt()
		{
			Start();
			Play.Do("mouse 560 360", "key N", "mouse 720 360", "key N");
			Node a = Model.Graph.Nodes[0], b = Model.Graph.Nodes[1];
			Quaternion view = Camera.main.transform.rotation;
			// Onto the other node: no new node, a Bezier edge with LeftShift held.
			Play.Do(Mouse(a.Position), "press LeftShift", "press Mouse1", "release LeftShift", "mouse 640 380", Mouse(b.Position), "release Mouse1");
			BezierEdge curve = Assert.IsType<BezierEdge>(Assert.Single(Model.Graph.Edges));
			Assert.Equal(2, Model.Graph.Nodes.Count);
			Assert.Same(b, curve.EndNode);
			Assert.Equal(view, Camera.main.transform.rotation);
			// Released on the node it started from, or cancelled with Escape: no edge.
			Play.Do(Mouse(b.Position), "press Mouse1", "mouse 700 380", Mouse(b.Position), "release Mouse1");
			Play.Do(Mouse(b.Position), "press Mouse1", "mouse 700 420", "key Escape", "release Mouse1");
			Assert.Single(Model.Graph.Edges);
			Assert.Equal(2, Model.Graph.Nodes.Count);

			// The selected curve shows its tangent handles; dragging one reshapes the curve.
			Play.Do(Mouse(curve.Point(0.5f)), "key Mouse0");
			Play.Shows("Window \"Edge (0)\"");
			Vector3 tangent = curve.StartTangent, moved = tangent + new Vector3(0f, 0f, 12f);
			Drag(tangent, moved);
			Assert.True((curve.StartTangent - moved).magnitude < 0.01f, "the tangent at " + curve.StartTangent);

			// The middle button turns the editor's camera.
			Play.Do("mouse 640 360", "press Mouse2", "mouse 700 360", "release Mouse2");
			Assert.NotEqual(view, Camera.main.transform.rotation);
		}

		[Fact]
		public void MergeShiftsIdsAndEdgeIdsInTriggerCodesAndGivesMergedEdgesTheirNodes()
		{
			string desktop = Start();
			File.Copy(Path.Combine(UnityEngine.Resources.Root, "Config", "Level.xml"), Path.Combine(desktop, "mesto.xml"));
			SaveLoad("Load", "mesto");
			Model level = new XMLModelLoader().LoadModel(Path.Combine(desktop, "mesto.xml"));
			Assert.Equal(level.Graph.Edges.Count, Model.Graph.Edges.Count);
			Play.Do(Gui("click", "New"), "mouse 560 360", "key N", "press Mouse1", "mouse 720 360", "release Mouse1", "mouse 600 250", "key T");
			SaveLoad("Merge", "mesto");

			Assert.Equal(2 + level.Graph.Nodes.Count, Model.Graph.Nodes.Count);
			Assert.Equal(level.Graph.Nodes.Select(n => n.Id + 2), Model.Graph.Nodes.Skip(2).Select(n => n.Id));
			Assert.Equal(level.Graph.Edges.Select(e => e.Id + 1), Model.Graph.Edges.Skip(1).Select(e => e.Id));
			Assert.Equal(level.Triggers.Select(t => t.Id + 1), Model.Triggers.Skip(1).Select(t => t.Id));
			Assert.Equal(level.LightsControllers.Select(l => l.Id), Model.LightsControllers.Select(l => l.Id));
			// The school zone's trigger on edge 20 now names edge 21.
			Assert.Equal("MaxSpeed=30;IfCurrentEdgeId=21", Model.Triggers[1].Events[0].Code);
			Assert.All(Graph.edges, e => Assert.True(e.startNode != null && e.endNode != null, "edge " + e.sourceEdge.Id + " has its nodes"));

			// Removing a merged node removes its edges, so the saved level loads again.
			Node node = Model.Graph.Nodes.Skip(2).OrderBy(n => (n.Position - Ground(640f, 360f)).magnitude).First();
			int edges = Model.Graph.Edges.Count(e => e.StartNode == node || e.EndNode == node);
			Assert.True(edges > 0);
			Play.Do(Mouse(node.Position), "key Mouse0", "key Delete");
			Assert.DoesNotContain(node, Model.Graph.Nodes);
			Assert.Equal(1 + level.Graph.Edges.Count - edges, Model.Graph.Edges.Count);
			SaveLoad("Save", "spojeno");
			SaveLoad("Load", "spojeno");
			Assert.DoesNotContain("Error", Play.Screen());
			Assert.Equal(1 + level.Graph.Edges.Count - edges, Model.Graph.Edges.Count);
		}

		[Fact]
		public void EdgeWindowSetsItsSwitchesAtOnceAndItsFieldsOnApply()
		{
			Start();
			Play.Do("mouse 560 360", "key N", "press Mouse1", "mouse 640 360", "release Mouse1", "press Mouse1", "mouse 720 360", "release Mouse1");
			Edge first = Model.Graph.Edges[0], edge = Model.Graph.Edges[1];
			Play.Do(Mouse(edge.Point(0.5f)), "key Mouse0");
			Play.Shows("Window \"Edge (1)\"");
			Play.Do(Gui("click", " Left"), Gui("click", " Layer 2"), Field("click", "Toggle", 200, 13), Gui("click", " Dashed", 1));
			Assert.Equal(Edge.IndicatorType.Left, edge.Indicator);
			Assert.Equal(2, edge.Layer);
			Assert.True(edge.IsStop);
			Assert.Equal(Edge.EdgeSideType.DashedLine, edge.RightSide);

			// Approach speed, reset time, lock tolerance, speed limit, higher-priority edges, traffic lights.
			string[] values = { "20", "2", "1", "50", "0,99", "1,7" };
			for (int i = 0; i < values.Length; i++)
				Play.Do(Field("type", "TextField", 200, i, values[i]));
			Play.Do(Gui("click", "Apply"));
			Assert.Equal(20f, edge.ApproachSpeed);
			Assert.Equal(50f, edge.SpeedLimit);
			Assert.Equal(50f, edge.ComputedSpeedLimit);
			Assert.Equal(new[] { first }, edge.HigherPriorityEdges);
			Assert.Equal(new[] { 1 }, edge.TrafficLights.Select(l => l.id));

			// A field that is not a number stops Apply before anything is written; an id that is not a number is dropped.
			Play.Do(Field("type", "TextField", 200, 0, "rychle"), Field("type", "TextField", 200, 3, "70"), Gui("click", "Apply"));
			Assert.Equal(50f, edge.SpeedLimit);
			Assert.Equal(20f, edge.ApproachSpeed);
			Play.Do(Field("type", "TextField", 200, 0, "20"), Field("type", "TextField", 200, 4, "x"), Gui("click", "Apply"), "wait 0.1");
			Assert.Equal(70f, edge.SpeedLimit);
			Assert.Empty(edge.HigherPriorityEdges);
		}

		[Fact]
		public void TriggerMissionPointLightsAndTrafficLightWindowsEditTheirObjects()
		{
			Start();
			// A new object is selected, and its window opens.
			Play.Do("mouse 560 360", "key T");
			Play.Do(Gui("click", "Add"));
			Play.Do(Gui("click", "Warp Car"));
			Game.Traffic.Trigger trigger = Model.Triggers[0];
			Assert.Equal("WarpCar", trigger.Events[0].Type);
			Play.Do(Field("type", "TextArea", 100, 0, "EdgeId=5;EdgeDistance=10"));
			Assert.Equal("EdgeId=5;EdgeDistance=10", trigger.Events[0].Code);
			Play.Do(Gui("click", "Add"));
			Play.Do(Gui("click", "Destroy Car"));
			Play.Do(Gui("click", "Prev"), Gui("click", "Remove"), "wait 0.1");
			Assert.Equal("DestroyCar", Assert.Single(trigger.Events).Type);
			Play.Shows("Event: 1 / 1");

			Play.Do("mouse 640 250", "key P");
			MissionPoint point = Model.MissionPoints[0];
			Play.Do(Field("click", "Toggle", 400, 3), Field("type", "TextField", 400, 0, "Start"), Gui("click", "COPY"));
			Assert.Equal(3, point.Layer);
			Assert.Equal("Start", point.Description);
			Assert.Equal("<X>" + Mathf.Round(point.Position.x * 100f) / 100f + "</X>\n<Y>0</Y>\n<Z>" + Mathf.Round(point.Position.z * 100f) / 100f + "</Z>", ClipboardHelper.Clipboard);

			// A programme for the lights of crossroads J5: lights 1 green and 2 red for 5 s, then the other way.
			Play.Do("mouse 720 360", "key L");
			Play.Do(Field("type", "TextField", 400, 0, "J5"), Gui("click", "Add"));
			Play.Do(Field("type", "TextField", 400, 1, "5"), Field("type", "TextArea", 400, 0, "1=green;2=red"), Gui("click", "Add"));
			Play.Do(Field("type", "TextArea", 400, 0, "1=red;2=green"), Gui("click", "Start"), "wait 0.5");
			LightsController runner = Graph.lightsControllers[0].lightsController;
			Assert.Equal(2, Model.LightsControllers[0].Frames.Count);
			Assert.Equal(5f, Model.LightsControllers[0].Frames[0].Delay);
			TrafficLights[] lights = UnityEngine.Object.FindObjectsOfType<TrafficLights>().OrderBy(l => l.id).ToArray();
			Assert.True(runner.Running);
			Assert.Equal(TrafficLightsState.Green, lights[0].State);
			Play.Do(Gui("click", "Traffic Lights Manager"), "wait 0.1");
			Play.Shows("Label \"ID 0 [J5]\"");
			Play.Shows("Label \"running\"");
			Play.Do(Gui("click", "Stop All"), "wait 0.1");
			Assert.False(runner.Running);
			Play.Shows("Label \"stopped\"");

			// A traffic light clicked in the scene opens its window.
			Play.Do(Mouse(lights[1].transform.position + new Vector3(0f, 2f, 0f)), "key Mouse0");
			Play.Shows("Window \"Traffic Lights (2)\"");
			Play.Do(Gui("click", "Green"));
			Assert.Equal(TrafficLightsState.Green, lights[1].State);
			Play.Do(Gui("click", "Go Red"), "wait 5");
			Assert.Equal(TrafficLightsState.Red, lights[1].State);
			Play.Shows("State: Red");
		}

		[Fact]
		public void ToolbarSimulatesClearsAndReportsAFileItCannotLoad()
		{
			Start();
			Play.Do("mouse 560 360", "key N", "press Mouse1", "mouse 720 360", "release Mouse1", "key F5");
			Play.Do(Gui("click", "Nodes"));
			Assert.DoesNotContain("Id: N0", Play.Screen());
			Play.Shows("Id: E0");

			Play.Do(Gui("click", "Edit | Simulate", typed: "1"));
			Assert.False(Graph.nodes[0].gameObject.activeSelf);
			Assert.False(Graph.edges[0].geometry.activeSelf);
			Play.Do(Gui("click", "Hide Lines"), "mouse 600 300", "key N");
			Assert.False(Graph.edges[0].lineRenderer.gameObject.activeInHierarchy);
			Assert.Equal(2, Model.Graph.Nodes.Count);
			Play.Do(Gui("click", "Edit | Simulate", typed: "0"));
			Assert.True(Graph.nodes[0].gameObject.activeSelf);

			Play.Do(Gui("click", "New"));
			Assert.Empty(Model.Graph.Nodes);
			Assert.Empty(Graph.objects);
			Assert.Same(Model, CoreController.Instance.simulator.TrafficModel);

			SaveLoad("Load", "nic");
			Play.Shows("Label \"Can't load file.\" (window 1)");
			Play.Do(Gui("click", "Close"), "wait 0.1");
			Assert.DoesNotContain("Error", Play.Screen());
		}
	}
}
