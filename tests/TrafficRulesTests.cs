// The rules the traffic jobs rest on: edge locks and right of way, a traffic-light programme's cycle, car-profile
// balancing, trigger codes with their If*EdgeId conditions, console parsing, and the level and pedestrian-area XML
// round trips; each on a small model driven through the game's own classes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Game.Traffic;
using Game.TrafficSimulator;
using Player;
using UnityEngine;
using Xunit;
using AICarPrefabs = Game.Core.AICarPrefabs;
using LightsController = Game.TrafficSimulator.LightsController;
using Trigger = Game.TrafficSimulator.Trigger;

namespace Tests
{
	/// <summary>
	/// Checks the traffic rules on a small crossroads level built in code, saved with XMLModelSaver
	/// and loaded back through SimulatorLoader, so every assertion runs against what came out of
	/// the XML. Crossroads stores the loaded scene in the static simulator and lights fields, which
	/// the tests then read. The tests add AI cars, step the engine frame by frame or for a span of
	/// seconds, and check right-of-way waits, a stop line, a lights programme, car-profile counts
	/// and trigger events. The console, level and pedestrian-area tests build their own scene
	/// instead; the two round-trip tests compare Dump strings taken before saving and after
	/// loading. Each test begins with Crossroads or with Play.Start on the Loader scene followed by
	/// Engine.Reset, because the static fields and the scene carry over from one test to the next.
	/// </summary>
	public class TrafficRulesTests
	{
		/// <summary>
		/// Set inside Crossroads' build callback and replaced on each call; it holds the loaded
		/// level's model, cars and lights controller.
		/// </summary>
		static Simulator simulator;
		/// <summary>
		/// Index 0 holds light id 1, which Crossroads puts on edge 1 of the main road; index 1
		/// holds light id 2, on edge 4 of the side road.
		/// </summary>
		static TrafficLights[] lights;

		// The crossroads on a "Simulator" object as the game scene holds it (Simulator and SimulatorLoader, an AI car
		// prefab, trigger and lights-controller prefabs) with traffic lights 1 and 2. Main road: edges 0, 1 (the
		// crossing, light 1), 2 west to east; side road: edges 3, 4 (the crossing, light 2, gives way to edge 1), 5
		// south to north. The level goes through XMLModelSaver and SimulatorLoader.LoadFromFile as an edited level.
		static Edge[] Crossroads(bool stop = false, params LightsFrame[] frames)
		{
			Play.Start(scene: "Loader");
			Engine.Reset();
			// Captured out of the build callback so that LoadFromFile can run once the scene
			// objects exist.
			SimulatorLoader loader = null;
			Engine.Build(() =>
			{
				// The lights exist before the model refers to them, because the saved edges name
				// their lights by these ids and loading looks them up in the scene.
				lights = new[] { Light(1), Light(2) };
				GameObject go = Kit.Object("Simulator");
				simulator = go.AddComponent<Simulator>();
				loader = go.AddComponent<SimulatorLoader>();
				simulator.carPlacementMarkerPrefab = Kit.Prefab("CarPlacementMarker");
				simulator.aiCarPrefabs = Kit.Add<AICarPrefabs>("AICarPrefabs");
				// Only one prefab is given, so this simulator can only spawn that car's layer; the
				// profile test relies on this.
				simulator.aiCarPrefabs.aiCarPrefabs = new[] { CarPrefab() };
				loader.triggerPrefab = Kit.Prefab("Trigger").AddComponent<Trigger>();
				loader.lightsControllerPrefab = Kit.Prefab("LightsController").AddComponent<LightsController>();
			});
			Model model = new Model();
			// Nodes 0 to 3 lie along x at z = 0 and nodes 4 to 7 along z at x = 0. Edge 1 runs
			// from x = -10 to 10, a 20 m crossing, and edge 3 from z = -200 to -10, so a car added
			// 150 m along edge 3 starts 40 m before the crossing.
			Node[] n = new[] { (-200, 0), (-10, 0), (10, 0), (200, 0), (0, -200), (0, -10), (0, 10), (0, 200) }
				.Select(p => new Node(new Vector3(p.Item1, 0, p.Item2))).ToArray();
			foreach (Node node in n)
				model.Graph.AddNode(node);
			// Edges are indexed in the order they are added here, so e[0] to e[5] match the pairs
			// listed.
			foreach ((int a, int b) in new[] { (0, 1), (1, 2), (2, 3), (4, 5), (5, 6), (6, 7) })
				model.Graph.AddEdge(new LineEdge(n[a], n[b]));
			List<Edge> e = model.Graph.Edges;
			e[1].TrafficLights.Add(lights[0]);
			e[4].TrafficLights.Add(lights[1]);
			// Edge 4 gives way to edge 1 and to no other edge.
			e[4].HigherPriorityEdges.Add(e[1]);
			e[4].IsStop = stop;
			// A lights controller exists only when frames are passed; otherwise the lights keep
			// whatever state a test sets on them.
			if (frames.Length > 0)
				model.AddLightsController(new Game.Traffic.LightsController { Frames = frames.ToList() });
			string path = Temp("level.xml");
			Assert.True(new XMLModelSaver().SaveModel(model, path));
			Assert.True(loader.LoadFromFile(path));
			// The edges returned come from the simulator's loaded model, not from the model built
			// above, so the tests act on what survived the XML.
			return simulator.TrafficModel.Graph.Edges.ToArray();
		}

		static TrafficLights Light(int id)
		{
			TrafficLights l = Kit.Add<TrafficLights>("TrafficLights" + id);
			l.id = id;
			l.redBulb = Bulb("Red", l);
			l.orangeBulb = Bulb("Orange", l);
			l.greenBulb = Bulb("Green", l);
			return l;
		}

		static TrafficLightsBulb Bulb(string name, TrafficLights l)
		{
			return Kit.Fill(Kit.Object(name, l.transform, typeof(MeshRenderer), typeof(TrafficLightsBulb)).GetComponent<TrafficLightsBulb>());
		}

		// An AI car prefab named "AICar" + the one CarType of Cars.xml, with the parts AICar reaches.
		static AICar CarPrefab()
		{
			GameObject go = Kit.Prefab("AICarSkodaOctaviaCombi", typeof(Rigidbody), typeof(BoxCollider), typeof(HighlightingSystem.Highlighter),
				typeof(AICarMovement), typeof(AICarDetector), typeof(AICarSound), typeof(CarLights), typeof(CarVisualModel), typeof(Game.Utils.GroundAligner));
			AICar car = go.AddComponent<AICar>();
			car.mainCollider = go.GetComponent<BoxCollider>();
			car.highlighter = go.GetComponent<HighlightingSystem.Highlighter>();
			car.carMovement = go.GetComponent<AICarMovement>();
			car.carDetector = go.GetComponent<AICarDetector>();
			car.carSound = Kit.Fill(go.GetComponent<AICarSound>());
			car.carLights = go.GetComponent<CarLights>();
			car.carVisualModel = go.GetComponent<CarVisualModel>();
			car.carDetector.directSensor = Kit.Add<CarDirectSensor>("Sensors", go.transform);
			car.triggerSensor = Kit.Add<TriggerSensor>("TriggerSensor", go.transform);
			return Kit.Fill(car);
		}

		static string Temp(string name)
		{
			// Each call makes a new GUID folder, so saved levels from different tests or runs
			// don't share a path.
			string folder = Path.Combine(Path.GetTempPath(), "program-tests", Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			return Path.Combine(folder, name);
		}

		static string P(Vector3 v)
		{
			// The "R" format writes each float so that it parses back to the same value, letting
			// the Dump comparisons catch any precision lost in the XML.
			return v.x.ToString("R") + "," + v.y.ToString("R") + "," + v.z.ToString("R");
		}

		// The car stands at the end of the edge, before the next one.
		static void Waits(AICar car, Edge edge)
		{
			AICarProxy proxy = car.AICarProxy;
			// All three must hold: the car is still on the given edge, less than 5 m from its end,
			// and slower than 0.1 m/s.
			Assert.True(proxy.Edge == edge && proxy.CurrentEdgeRemainingDistance < 5f && proxy.Speed < 0.1f,
				"edge " + proxy.Edge?.Id + ", " + proxy.CurrentEdgeRemainingDistance + " m before its end at " + proxy.Speed + " m/s");
		}

		static void Crossed(AICar car, Edge[] e)
		{
			// Being on edge 4 or 5 means the car has left edge 3 and entered or passed the
			// crossing.
			Assert.True(car.AICarProxy.Edge == e[4] || car.AICarProxy.Edge == e[5], "the car is still on edge " + car.AICarProxy.Edge?.Id);
		}

		[Fact]
		public void ACarGivesWayWhileTheHigherPriorityEdgeIsTakenAndGoesWhenItIsFree()
		{
			Edge[] e = Crossroads();
			AICarProxy priority = new AICarProxy();
			e[1].AddArrivingCar(priority);
			// Starts 40 m before the crossing; 12 s gives it time to reach the line and stop while
			// edge 1 has an arriving car.
			AICar car = simulator.AddCar(0, e[3], 150f, true);
			Engine.Run(12f);
			Waits(car, e[3]);
			e[1].RemoveArrivingCar(priority);
			Engine.Run(4f);
			Crossed(car, e);

			// A car arriving at its red light takes no priority; a car already in the crossing does, red or not,
			// until the model lets it go.
			lights[0].State = TrafficLightsState.Red;
			e[1].AddArrivingCar(priority);
			car = simulator.AddCar(0, e[3], 150f, true);
			// With light 1 red, the car arriving on edge 1 is ignored, so the side car crosses
			// within 8 s.
			Engine.Run(8f);
			Crossed(car, e);
			// A car registered as already on edge 1 keeps the crossing taken despite the red
			// light.
			e[1].AddEdgeCar(priority);
			car = simulator.AddCar(0, e[3], 150f, true);
			Engine.Run(12f);
			Waits(car, e[3]);
			// Removing the car from the model frees edge 1, and the waiting car crosses within 4
			// s.
			simulator.TrafficModel.RemoveCar(priority);
			Engine.Run(4f);
			Crossed(car, e);
		}

		[Fact]
		public void AStopSignHoldsACarUntilItHasStoppedAtTheLine()
		{
			Edge[] e = Crossroads(stop: true);
			AICar car = simulator.AddCar(0, e[3], 150f, true);
			float slowest = float.MaxValue;
			// The loop runs for at most 900 frames and stops once the car leaves edge 3; it keeps
			// the lowest speed seen within 4 m of the line.
			for (int i = 0; i < 900 && car.AICarProxy.Edge == e[3]; i++)
			{
				Engine.Frame();
				if (car.AICarProxy.CurrentEdgeRemainingDistance < 4f)
					slowest = Mathf.Min(slowest, car.AICarProxy.Speed);
			}
			Assert.True(slowest <= 0.5f, "slowest at the line: " + slowest + " m/s");
			Crossed(car, e);
		}

		[Fact]
		public void ALightsProgrammeRunsItsFramesInOrderForTheirDelaysAndWrapsAround()
		{
			// The frames last 6, 4 and 2 s, so one full cycle takes 12 s.
			Edge[] e = Crossroads(false, new LightsFrame { Code = "1=green;2=red", Delay = 6 }, new LightsFrame { Code = "1=red;2=green", Delay = 4 },
				new LightsFrame { Code = "1=flash;2=off", Delay = 2 });
			LightsController controller = simulator.GetComponentInChildren<LightsController>();
			TrafficLights main = lights[0], side = lights[1];
			void Shows(int frame, TrafficLightsState mainState, TrafficLightsState sideState)
			{
				Assert.Equal((frame, mainState, sideState), (controller.CurrentFrameIndex, main.State, side.State));
			}
			Shows(0, TrafficLightsState.Green, TrafficLightsState.Red);
			// While its light is green, edge 1 is not locked.
			Assert.False(e[1].Locked);
			Assert.True(e[4].BlockedByTrafficLightsRedOnly && side.redBulb.On && !side.greenBulb.On);
			Engine.Run(5.5f);
			Shows(0, TrafficLightsState.Green, TrafficLightsState.Red);
			Engine.Run(1f);
			// At 6.5 s frame 1 has begun, but the lights pass through orange states first: the
			// side light shows red and orange, and the main light shows orange.
			Shows(1, TrafficLightsState.Orange, TrafficLightsState.OrangeRed);
			Assert.True(e[1].BlockedByTrafficLights && !e[1].BlockedByTrafficLightsRedOnly && e[4].BlockedByTrafficLights);
			Assert.True(side.redBulb.On && side.orangeBulb.On);
			Engine.Run(1f);
			// By 7.5 s the side light has reached green and edge 4 unlocks; by 8.5 s the main
			// light has reached red.
			Shows(1, TrafficLightsState.Orange, TrafficLightsState.Green);
			Assert.False(e[4].Locked);
			Engine.Run(1f);
			Shows(1, TrafficLightsState.Red, TrafficLightsState.Green);

			// The simulator's pause holds the frame; the rest of its delay runs on after the resume.
			simulator.PauseTrafficLights();
			// Paused at 8.5 s with 1.5 s of frame 1 left; those 5 s of pause don't count towards
			// the delay.
			Engine.Run(5f);
			Shows(1, TrafficLightsState.Red, TrafficLightsState.Green);
			simulator.ResumeTrafficLights();
			Engine.Run(1f);
			Shows(1, TrafficLightsState.Red, TrafficLightsState.Green);
			// After resuming, 1 s leaves 0.5 s of frame 1, and another 1 s moves on to frame 2 at
			// an effective 10.5 s.
			Engine.Run(1f);
			Shows(2, TrafficLightsState.FlashingOrange, TrafficLightsState.TurnedOff);
			bool orange = main.orangeBulb.On;
			Engine.Run(0.5f);
			// Flashing orange toggles the bulb, so it changes within half a second.
			Assert.NotEqual(orange, main.orangeBulb.On);
			// The effective time reaches 13 s, which is past the 12 s cycle, so frame 0 is back.
			Engine.Run(2f);
			Shows(0, TrafficLightsState.Green, TrafficLightsState.Red);
			controller.StopController();
			// A stopped controller reports frame -1, turns both lights off and leaves no edge
			// locked.
			Shows(-1, TrafficLightsState.TurnedOff, TrafficLightsState.TurnedOff);
			Assert.False(e[1].Locked || e[4].Locked);
		}

		[Fact]
		public void TheSimulatorKeepsEachLayerAtItsProfileCountAddingOneCarAFrame()
		{
			Edge[] e = Crossroads();
			// Each entry is layer:count. Cars are added one per frame, so after the first frame
			// there is one car and after a second there are 20.
			simulator.CarsProfile = new SimulatorCarsProfile("0:20,1:10");
			Engine.Frame();
			Assert.Equal(1, simulator.NumberOfCars);
			Engine.Run(1f);
			// This simulator holds the prefab of layer 0's car only, so only layer 0 fills.
			Assert.Equal(20, simulator.NumberOfCars);
			Assert.All(simulator.Cars, c => Assert.Equal(0, c.CarConfig.Layer));
			Assert.All(simulator.Cars, c => Assert.Contains(c.AICarProxy, simulator.TrafficModel.Cars));

			// The malformed "x" entry and the empty count of layer 2 still leave layer 0 at 5. The
			// drop from 20 to 5 happens within a single frame, unlike the one-car-per-frame
			// growth.
			simulator.CarsProfile = new SimulatorCarsProfile("0:5,x,2:");
			Engine.Frame();
			Assert.Equal(5, simulator.NumberOfCars);
			Assert.Equal(5, simulator.TrafficModel.Cars.Count);
			simulator.CarsProfile.AddCarsToLayer(0, 3);
			Engine.Run(1f);
			Assert.Equal(8, simulator.NumberOfCars);
			// The 20 AICar objects remain children of the simulator, counting inactive ones, after
			// the profile shrank.
			Assert.Equal(20, simulator.GetComponentsInChildren<AICar>(true).Length);

			// A car added by hand counts in NumberOfCars as well, making 9.
			AICar added = simulator.AddCar(0, e[0], 5f, true);
			Engine.Run(0.5f);
			Assert.Equal(9, simulator.NumberOfCars);
			simulator.RemoveCar(added, true);
			simulator.CarsProfile.RemoveCarsFromLayer(0, 100);
			Engine.Frame();
			Assert.Equal(0, simulator.NumberOfCars);
			simulator.CarsProfile.AddCarsToLayer(0, 2);
			Engine.Run(0.5f);
			Assert.Equal(2, simulator.NumberOfCars);
			simulator.RemoveAllCars();
			Engine.Run(0.5f);
			Assert.Equal(0, simulator.NumberOfCars);
			// RemoveAllCars also clears the profile, so nothing refills afterwards.
			Assert.Null(simulator.CarsProfile);
		}

		// Receives the ExecuteScript trigger event, as the cinematic camera does.
		class ScriptReceiver : MonoBehaviour
		{
			public ExecuteScriptOptions options;

			void Script(ExecuteScriptOptions options)
			{
				// The trigger reaches this by the name given in Method=, and the options carry the
				// car and the remaining parameters.
				this.options = options;
			}
		}

		static void Apply(AICar car, string type, string code)
		{
			// The trigger holds a single event of the given type and code. ApplyToCar runs it on
			// the car directly, without the car having to drive into the trigger.
			Trigger trigger = Kit.Add<Trigger>("Trigger");
			trigger.Simulator = simulator;
			trigger.SourceTrigger = new Game.Traffic.Trigger { Events = new List<TriggerEvent> { new TriggerEvent { Type = type, Code = code } } };
			trigger.ApplyToCar(car);
		}

		[Fact]
		public void EachTriggerEventActsOnTheCarOnlyWhenItsEdgeConditionsHold()
		{
			Edge[] e = Crossroads();
			AICar car = simulator.AddCar(0, e[0], 170f, true);
			AICarProxy proxy = car.AICarProxy;
			// Runs for at most 600 frames until the car enters edge 1; freezing then keeps
			// previous, current and next edge fixed at 0, 1 and 2.
			for (int i = 0; i < 600 && proxy.Edge != e[1]; i++)
				Engine.Frame();
			simulator.FreezeCars();
			Assert.Equal((0, 1, 2), (proxy.PrevEdge.Id, proxy.Edge.Id, proxy.NextEdge.Id));
			void Limit(string conditions, bool acts)
			{
				car.carMovement.maxSpeed = 1f;
				// MaxSpeed is in km/h: 36 / 3.6 = 10 m/s. The limit is first reset to 1 m/s so
				// that it is visible whether the event acted.
				Apply(car, "SetCarSpeedLimit", "MaxSpeed=36;" + conditions);
				Assert.True(acts ? Mathf.Abs(car.carMovement.maxSpeed - 10f) < 0.001f : car.carMovement.maxSpeed == 1f, conditions);
			}
			Limit("", true);
			Limit("IfCurrentEdgeId=1", true);
			Limit("IfCurrentEdgeId=0", false);
			Limit("IfNextEdgeId=2", true);
			Limit("IfNextEdgeId=1", false);
			Limit("IfPrevEdgeId=0", true);
			Limit("IfPrevEdgeId=3", false);
			Limit("IfPathEdgeId=1", true);
			Limit("IfPathEdgeId=2", true);
			Limit("IfPathEdgeId=4", false);
			// Prev edge 3 does not match, so the event does nothing even though the other two
			// conditions hold.
			Limit("IfCurrentEdgeId=1;IfNextEdgeId=2;IfPrevEdgeId=3", false);
			// A matching IfPathEdgeId lets the event act here even though IfCurrentEdgeId=4 does
			// not match.
			Limit("IfPathEdgeId=2;IfCurrentEdgeId=4", true);
			// Conditions of -1 and a token with no "=" leave the event acting.
			Limit("IfCurrentEdgeId=-1;IfNextEdgeId=-1;IfPathEdgeId=-1;note", true);

			// EdgeId takes a comma-separated list; the car becomes a blocker on both edges 4 and
			// 5.
			Apply(car, "AddEdgeBlocker", "EdgeId=4,5;IfCurrentEdgeId=1");
			Assert.True(e[5].Locked && e[4].Blockers.Contains(proxy));
			Apply(car, "RemoveEdgeBlocker", "EdgeId=4,5");
			Assert.False(e[5].Locked || e[4].Blockers.Count > 0);
			// The current edge is 1, so the IfCurrentEdgeId=0 condition fails and edge 5 stays
			// unlocked.
			Apply(car, "AddEdgeBlocker", "EdgeId=5;IfCurrentEdgeId=0");
			Assert.False(e[5].Locked);
			Apply(car, "RemoveEdgeArrivingCar", "EdgeId=2");
			Assert.DoesNotContain(proxy, e[2].ArrivingCars);
			// Given "2,4", the car is added to edge 2's arriving cars but not to edge 4's.
			Apply(car, "AddEdgeArrivingCar", "EdgeId=2,4");
			Assert.Contains(proxy, e[2].ArrivingCars);
			Assert.DoesNotContain(proxy, e[4].ArrivingCars);

			Apply(car, "ActivateLeftIndicators", "");
			Assert.Equal(CarIndicatorsState.Left, car.carLights.IndicatorsState);
			Apply(car, "ActivateRightIndicators", "IfNextEdgeId=2");
			Assert.Equal(CarIndicatorsState.Right, car.carLights.IndicatorsState);
			Apply(car, "DeactivateIndicators", "");
			Assert.Equal(CarIndicatorsState.Off, car.carLights.IndicatorsState);
			Apply(car, "SetCarDynamic", "");
			Assert.False(car.Kinematic || car.GetComponent<Rigidbody>().isKinematic);
			Apply(car, "SetCarKinematic", "");
			Assert.True(car.Kinematic && car.GetComponent<Rigidbody>().isKinematic);

			ScriptReceiver receiver = Kit.Add<ScriptReceiver>("Receiver");
			Apply(car, "ExecuteScript", "Target=Receiver;Method=Script;MoveTime=2");
			Assert.Same(car, receiver.options.AICar);
			Assert.Equal("2", receiver.options.Parameters["MoveTime"]);

			// Moves the car to 30 m along edge 5, within half a metre.
			Apply(car, "WarpCar", "EdgeId=5;EdgeDistance=30");
			Assert.Equal(e[5], proxy.Edge);
			Assert.InRange(proxy.EdgeLengthPosition, 30f, 30.5f);
			simulator.UnfreezeCars();
			// Edge 5 runs along x = 0, so a diversion of 2 over 1 s leaves the car about 2 m off
			// the axis on x.
			Apply(car, "DivertCar", "Diversion=2;Time=1");
			Engine.Run(1.5f);
			Assert.Equal(2f, Mathf.Abs(proxy.Position.x), 1);
			Apply(car, "DriveToOpposite", "Time=1");
			Assert.True(car.DrivingInTheOpposite && !car.Kinematic);

			Apply(car, "CrashCar", "IfCurrentEdgeId=4");
			Assert.False(car.Crashed);
			Apply(car, "CrashCar", "");
			Assert.True(car.Crashed);
			// More than the 5 s after which the wreck goes back to the pool.
			Engine.Run(5.5f);
			// The wreck went back to the pool after 5 s, and the profile brought a car (the same object) back.
			AICar next = simulator.Cars.Single();
			Assert.False(next.Crashed);
			// Edge 99 is not on the car's path, so the car stays.
			Apply(next, "DestroyCar", "IfPathEdgeId=99");
			Assert.Contains(next, simulator.Cars);
			Apply(next, "DestroyCar", "");
			Assert.DoesNotContain(next, simulator.Cars);
			Assert.False(next.gameObject.activeSelf);
		}

		// Receives the console's messages, as SimulatorConsole on the Console's object does.
		class ConsoleReceiver : MonoBehaviour
		{
			public readonly List<string> calls = new List<string>();

			void Record(string name, Dictionary<string, string> parameters)
			{
				// For example, "AddCars count=5 layer=1": the method name followed by key=value in
				// the dictionary's order.
				calls.Add(string.Join(" ", new[] { name }.Concat(parameters.Select(p => p.Key + "=" + p.Value))));
			}

			void AddCars(Dictionary<string, string> parameters) => Record("AddCars", parameters);
			void SaveHeatmap(Dictionary<string, string> parameters) => Record("SaveHeatmap", parameters);
			void ShowSituations(Dictionary<string, string> parameters) => Record("ShowSituations", parameters);
			void Pause(Dictionary<string, string> parameters) => Record("Pause", parameters);
		}

		[Fact]
		public void AConsoleLineBecomesAPascalCaseMessageWithItsTwoWordParameters()
		{
			Play.Start(scene: "Loader");
			Engine.Reset();
			Game.Console.Console console = null;
			Engine.Build(() => console = Kit.Fill(Kit.UI("Console", Kit.Canvas().transform, typeof(Game.Console.Console), typeof(ConsoleReceiver))
				.GetComponent<Game.Console.Console>()));
			// The first segment names the method in PascalCase, and each following "key value"
			// segment becomes a parameter.
			console.ExternalCommand("add cars;count 5;layer 1");
			// "type areas file x" has more than two words and is dropped, leaving only scale=5.
			console.ExternalCommand("save heatmap; type areas file x; scale 5");
			// Extra spaces still yield ShowSituations, while empty segments and the one-word
			// "help" add no parameters.
			console.ExternalCommand("show   situations;;help;;");
			console.ExternalCommand(";;");
			// An unknown command reaches no receiver method and records nothing.
			console.ExternalCommand("no such command;count 1");
			console.Opened = true;
			// With the console open, the line goes through its input field, which is cleared
			// afterwards, and the text log echoes each command.
			Play.Do("console pause; level 2");
			Assert.Equal(new[] { "AddCars count=5 layer=1", "SaveHeatmap scale=5", "ShowSituations", "Pause level=2" },
				console.GetComponent<ConsoleReceiver>().calls);
			Assert.Equal("", console.input.text);
			Assert.Contains("\nadd cars;count 5;layer 1\n", console.text.text);
		}

		static string Dump(Model m)
		{
			// Writes one line per node, per edge in id order, per trigger, per lights controller
			// and per mission point; equal dumps mean every listed field survived the round trip.
			StringBuilder s = new StringBuilder();
			foreach (Node n in m.Graph.Nodes)
				s.AppendLine("node " + n.Id + " " + P(n.Position));
			foreach (Edge e in m.Graph.Edges.OrderBy(e => e.Id))
			{
				s.Append($"edge {e.GetType().Name} {e.Id} {e.StartNode.Id}>{e.EndNode.Id} {e.SpeedLimit:R}/{e.ComputedSpeedLimit:R} {e.Layer} {e.Indicator} ");
				s.Append($"{e.LeftSide} {e.RightSide} {e.ApproachSpeed:R} {e.ApproachSpeedResetTime:R} {e.IsStop} {e.LockTolerance:R} priority ");
				s.Append(string.Join(",", e.HigherPriorityEdges.Select(h => h.Id)) + " lights " + string.Join(",", e.TrafficLights.Select(l => l.id)));
				s.AppendLine(e is BezierEdge b ? " " + P(b.StartTangent) + " " + P(b.EndTangent) : "");
			}
			foreach (Game.Traffic.Trigger t in m.Triggers)
				s.AppendLine("trigger " + t.Id + " " + P(t.Position) + " " + string.Join(" | ", t.Events.Select(v => v.Type + ":" + v.Code)));
			foreach (Game.Traffic.LightsController c in m.LightsControllers)
				s.AppendLine("lights " + c.Id + " " + P(c.Position) + " " + c.UserLabel + " " + string.Join(" | ", c.Frames.Select(f => f.Delay.ToString("R") + ":" + f.Code)));
			foreach (Game.Traffic.MissionPoint p in m.MissionPoints)
				s.AppendLine("point " + p.Id + " " + P(p.Position) + " " + p.Layer + " " + p.Description);
			return s.ToString();
		}

		[Fact]
		public void ALevelSavedAndLoadedBackHasTheSameNodesEdgesLightsTriggersAndMissionPoints()
		{
			Play.Start(scene: "Loader");
			Engine.Reset();
			string xml = ((TextAsset)Resources.Load("Config/Level", typeof(TextAsset))).text;
			// Collects every light id referenced in the level so that matching TrafficLights exist
			// before the level is loaded.
			int[] ids = Regex.Matches(xml, "<TrafficLights>([^<]*)</TrafficLights>")
				.SelectMany(m => m.Groups[1].Value.Split(',', StringSplitOptions.RemoveEmptyEntries)).Select(int.Parse).Distinct().ToArray();
			Engine.Build(() =>
			{
				foreach (int id in ids)
					Kit.Add<TrafficLights>("TrafficLights" + id).id = id;
			});
			Model model = new XMLModelLoader().LoadModelXml(xml);
			Assert.True(model.Graph.Edges.Any(e => e.TrafficLights.Count > 0) && model.Graph.Edges.Any(e => e.HigherPriorityEdges.Count > 0));
			Assert.True(model.Triggers.Count > 0 && model.LightsControllers.Count > 0 && model.MissionPoints.Count > 0);
			// What the level may lack: a curved edge and markup in free text.
			Graph g = model.Graph;
			// Adds a curved edge with explicit tangents, a stop, an indicator, a side type, a
			// priority edge and a light.
			g.AddEdge(new BezierEdge(g.Nodes[0], g.Nodes[1], new Vector3(1.5f, 0, 2.25f), new Vector3(-3, 0.5f, 4.1f))
			{
				SpeedLimit = 30,
				IsStop = true,
				Indicator = Edge.IndicatorType.Left,
				LeftSide = Edge.EdgeSideType.DoubleSolidLine,
				HigherPriorityEdges = { g.Edges[0] },
				TrafficLights = { UnityEngine.Object.FindObjectsOfType<TrafficLights>().First() }
			});
			// Recomputes ComputedSpeedLimit, which Dump prints, so that the model matches what
			// gets saved.
			g.UpdateSpeedLimits();
			// The tags, the ampersand and the accented letter check that the saver escapes free
			// text and the loader restores it.
			model.AddMissionPoint(new Game.Traffic.MissionPoint { Position = new Vector3(0.1f, 0, -7.3f), Layer = 3, Description = "<b>Start & cíl</b>" });
			string path = Temp("level.xml");
			Assert.True(new XMLModelSaver().SaveModel(model, path));
			Assert.Equal(Dump(model), Dump(new XMLModelLoader().LoadModel(path)));
		}

		static string Dump(List<PedestrianArea> areas)
		{
			return string.Join("\n", areas.Select(a => a.CalculatedArea.ToString("R") + ": " + string.Join(" ", a.Points.Select(P))));
		}

		[Fact]
		public void PedestrianAreasSavedAndLoadedBackAreTheSame()
		{
			Play.Start(scene: "Loader");
			Engine.Reset();
			PedestrianAreasController controller = null;
			Engine.Build(() => controller = Kit.Fill(Kit.Add<PedestrianAreasController>("PedestrianAreasController")));
			Assert.True(controller.LoadFromTextAsset("Config/Areas"));
			PedestrianArea far = new PedestrianArea();
			far.SetPoints(new List<Vector3> { new Vector3(5000.1f, 0.25f, 5000.3333f), new Vector3(5010.5f, 0.3f, 5007.77f) }, true);
			controller.PedestrianAreas.Add(far);
			// Taken before saving, so that the loaded areas are compared with the areas as built.
			string before = Dump(controller.PedestrianAreas);
			string path = Temp("areas.xml");
			Assert.True(new PedestrianAreasXMLSaver().SavePedestrianAreas(controller.PedestrianAreas, path));
			Assert.True(controller.LoadFromFile(path));
			Assert.Equal(before, Dump(controller.PedestrianAreas));
			// The query point lies nearest the far area's second point, which comes back exactly,
			// together with the last-added area.
			Assert.True(controller.FindNearestArea(new Vector3(5010f, 0f, 5008f), out Vector3 point, out PedestrianArea area));
			Assert.Equal(P(new Vector3(5010.5f, 0.3f, 5007.77f)), P(point));
			Assert.Same(controller.PedestrianAreas.Last(), area);
		}
	}
}
