// Test scenes for the demo components that need the game: the city of the game scene (City, with the preset
// the menu would have set) or its car prefabs, with the demo component added.
using System;
using System.Reflection;
using Game.Cameras;
using Game.Core;
using Game.TrafficSimulator;
using UnityEngine;

namespace Player
{
	public static partial class Scenes
	{
		static void RegisterGameDemos()
		{
			Engine.RegisterScene("FPSGameplay", FPSGameplayScene);
			Engine.RegisterScene("DemoCarLightsTest", DemoCarLightsTestScene);
			Engine.RegisterScene("DemoAIBreaking", DemoAIBreakingScene);
			Engine.RegisterScene("DemoCullingCube", DemoCullingCubeScene);
			Engine.RegisterScene("DemoMission", DemoMissionScene);
			Engine.RegisterScene("DemoPedestrianWarp", DemoPedestrianWarpScene);
			Engine.RegisterScene("Gameplay", GameplayScene);
			Engine.RegisterScene("DemoCinema", DemoCinemaScene);
		}

		static Simulator DemoSimulator
		{
			get { return CoreController.Instance ? CoreController.Instance.simulator : null; }
		}

		// The walking view's HUD: Escape or its Editor button leaves it for the traffic camera (inactive
		// until then).
		static void FPSGameplayScene()
		{
			Persistent();
			DemoKit.Camera(new Vector3(0f, 1.7f, 0f), Vector3.zero).gameObject.name = "AvatarCamera";
			GameObject traffic = Kit.Object("TrafficCamera", null, typeof(Camera), typeof(GameCameraControl));
			traffic.transform.position = new Vector3(0f, 50f, -40f);
			traffic.SetActive(false);
			GameObject fps = Kit.Object("FPSGameplay");
			fps.AddComponent<Game.FPSGameplay>().trafficCamera = traffic.GetComponent<GameCameraControl>();
			DemoKit.Readout(() => "Walking " + fps.activeSelf + ", traffic camera " + traffic.activeSelf + ", cursor " + CursorController.Type
				+ (CursorController.Locked ? " locked" : " free"));
		}

		// An AI car (the game's prefab) in front of the camera; the IMGUI buttons on the right set its lights.
		static void DemoCarLightsTestScene()
		{
			Persistent();
			DemoKit.Camera(new Vector3(0f, 2f, -8f), new Vector3(10f, 0f, 0f));
			AICar car = UnityEngine.Object.Instantiate(CityAICar("AICarSkodaOctaviaCombi"));
			car.name = "AICar";
			car.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
			Kit.Add<DemoCarLightsTest>("LightsTest").aiCar = car;
			CarLights lights = car.carLights;
			DemoKit.Readout(() => "Lights " + lights.LightsState + ", quality " + lights.LightsQuality + ", reversing " + lights.ReversingLightsOn
				+ ", stop " + lights.StopLightsOn + ", indicators " + lights.IndicatorsState + "; car " + (car.enabled ? "driving" : "disabled"));
		}

		// The free-ride city; the text shows how many AI cars brake because of the player's car.
		static void DemoAIBreakingScene()
		{
			CoreControllerProxy.PresetAsFreeRide();
			City("city-v-03");
			Kit.Add<DemoAIBreaking>("AIBreaking").text = Kit.Text("BreakingCars", DemoKit.Canvas("DemoCanvas"));
		}

		// The city with the simulator alone (the gameplay would set its own culling radius every frame) and a
		// cube at the crossroads J5: 5 s after the start walkers farther than 25 m from it are moved near it.
		static void DemoCullingCubeScene()
		{
			CoreControllerProxy.PresetAsFreeRide();
			CoreControllerProxy.OverrideInitialMode = CoreMode.SimulatorOnly;
			City("city-v-03");
			GameObject cube = DemoKit.Box("CullingCube", null, new Vector3(-75f, 1f, 140f), Vector3.one * 2f);
			cube.AddComponent<DemoCullingCube>();
			DemoKit.Readout(() =>
			{
				if (DemoSimulator == null)
					return "";
				PedestriansController walkers = DemoSimulator.pedestriansController;
				int near = walkers.Pedestrians.FindAll(p => Vector3.Distance(p.modelContainer.transform.position, cube.transform.position) <= 25f).Count;
				return "Walkers " + walkers.Pedestrians.Count + ", " + near + " within 25 m of the cube; culling radius " + walkers.CullingRadius
					+ " around " + (walkers.CullingTarget ? walkers.CullingTarget.name : "nothing");
			}, "DemoCanvas");
		}

		// The gameplay city: at 2 s and 3 s a red-light violation is shown, at 3 s a mission of three
		// steps is added.
		static void DemoMissionScene()
		{
			CoreControllerProxy.PresetAsGameplay();
			City("city-v-03");
			Kit.Add<DemoMission>("DemoMission");
			Vector3 start = new Vector3(-157f, 0f, 187f);
			DemoKit.Readout(() => "Demo mission start checkpoint " + (Array.Exists(UnityEngine.Object.FindObjectsOfType<MissionCheckpoint>(),
				c => Vector3.Distance(c.transform.position, start) < 1f) ? "placed" : "not placed"), "DemoCanvas");
		}

		// The free-ride city: a click on the ground puts a walker at the nearest pavement point, the next
		// clicks move it there.
		static void DemoPedestrianWarpScene()
		{
			CoreControllerProxy.PresetAsFreeRide();
			City("city-v-03");
			DemoPedestrianWarp warp = Kit.Add<DemoPedestrianWarp>("PedestrianWarp");
			FieldInfo walker = typeof(DemoPedestrianWarp).GetField("pedestrian", BindingFlags.Instance | BindingFlags.NonPublic);
			Vector3 last = Vector3.zero;
			int warps = 0;
			DemoKit.Readout(() =>
			{
				Pedestrian pedestrian = (Pedestrian)walker.GetValue(warp);
				if (!pedestrian)
					return "No walker";
				Vector3 at = pedestrian.modelContainer.transform.position;
				if (last != Vector3.zero && Vector3.Distance(at, last) > 2f)
					warps++;
				last = at;
				return "Walker at " + DemoKit.Format(at) + ", warped " + warps + " times";
			}, "DemoCanvas");
		}

		// The free-ride city with the old speed HUD (Game.Gameplay), wired to the player's car once it is
		// there; its Editor button hands over to a traffic camera (inactive until then).
		static void GameplayScene()
		{
			CoreControllerProxy.PresetAsFreeRide();
			City("city-v-03");
			GameObject traffic = Kit.Object("TrafficCamera", null, typeof(Camera), typeof(GameCameraControl));
			traffic.transform.position = new Vector3(-220f, 60f, 80f);
			traffic.transform.rotation = Quaternion.Euler(45f, 0f, 0f);
			traffic.SetActive(false);
			GameObject hud = Kit.Object("SpeedHud");
			hud.SetActive(false);
			Game.Gameplay gameplay = hud.AddComponent<Game.Gameplay>();
			gameplay.speedText = Kit.Text("Speed", DemoKit.Canvas("DemoCanvas"));
			gameplay.trafficCamera = traffic.GetComponent<GameCameraControl>();
			DemoKit.When(() => CoreController.Instance && CoreController.Instance.gameplay.carController.PlayerCar, () =>
			{
				gameplay.playerCar = CoreController.Instance.gameplay.carController.PlayerCar;
				hud.SetActive(true);
			});
			DemoKit.Readout(() => "Speed HUD " + (hud.activeSelf ? "on" : "off") + ", traffic camera " + (traffic.activeSelf ? "on" : "off"), "DemoCanvas");
		}

		// The free-ride city watched from the first AI car: once the traffic runs, the car camera follows
		// that car, and two trigger scripts are laid on its way, 15 m ahead (Target=DemoCinema;Method=LookAt;
		// Position= 8 m beside the road, 5 m up) and 60 m ahead (Method=End), as a level's triggers would be.
		static void DemoCinemaScene()
		{
			CoreControllerProxy.PresetAsFreeRide();
			City("city-v-03");
			Kit.Add<Game.DemoCinema>("DemoCinema");
			AICar watched = null;
			DemoKit.When(() => CoreController.Instance && CoreController.Instance.gameplay.carController.PlayerCar && DemoSimulator.Cars.Count > 0, () =>
			{
				// As the situations hand the camera to a car: the gameplay released, then started on its camera points.
				watched = DemoSimulator.Cars[0];
				CoreController.Instance.gameplay.Release();
				CoreController.Instance.gameplay.requestedCarCameraPoints = watched.carCameraPoints;
				CoreController.Instance.gameplay.Init();
				Vector3 at = DemoAhead(watched.AICarProxy, 15f);
				Vector3 eye = at + Vector3.Cross(Vector3.up, watched.AICarProxy.GetAheadDirection(15f)).normalized * 8f + Vector3.up * 5f;
				DemoScript(at, "Target=DemoCinema;Method=LookAt;Position=" + Mathf.RoundToInt(eye.x) + "," + Mathf.RoundToInt(eye.y) + "," + Mathf.RoundToInt(eye.z));
				DemoScript(DemoAhead(watched.AICarProxy, 60f), "Target=DemoCinema;Method=End");
			});
			string looked = "";
			DemoKit.Readout(() =>
			{
				if (watched == null)
					return "";
				CarCamera camera = CoreController.Instance.gameplay.carController.carCamera;
				if (camera.CarCameraMode == CarCameraMode.Free && Vector3.Angle(camera.transform.forward, watched.transform.position + Vector3.up * 1.5f - camera.transform.position) < 1f)
					looked = "; looked at the watched car from " + DemoKit.Format(camera.transform.position);
				return "Car camera " + camera.CarCameraMode + looked;
			}, "DemoCanvas");
		}

		// The point the distance ahead of the car along its edge and path.
		static Vector3 DemoAhead(Game.Traffic.AICarProxy car, float distance)
		{
			float at = car.EdgeLengthPosition + distance;
			Game.Traffic.Edge edge = car.Edge;
			for (int i = 0; at > edge.Length && car.Path != null && i < car.Path.Count; i++)
			{
				at -= edge.Length;
				edge = car.Path[i];
			}
			return edge.LengthPoint(Mathf.Min(at, edge.Length));
		}

		// A trigger of the simulator (its prefab) with one ExecuteScript event.
		static void DemoScript(Vector3 position, string code)
		{
			Game.Traffic.Trigger source = new Game.Traffic.Trigger(position);
			source.Events.Add(new Game.Traffic.TriggerEvent { Type = "ExecuteScript", Code = code });
			Trigger trigger = UnityEngine.Object.Instantiate(DemoSimulator.GetComponent<SimulatorLoader>().triggerPrefab, position, Quaternion.identity);
			trigger.SourceTrigger = source;
			trigger.Simulator = DemoSimulator;
		}
	}
}
