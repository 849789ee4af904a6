// The CoreController prefab of the game scenes: the simulator with its loader, pedestrians, static cars and AI
// car prefabs; the traffic editor with its camera and object prefabs; gameplay (car camera, walking, GUI,
// violations, situations, missions); the developer console with SimulatorConsole.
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
		/// <summary>
		/// Builds the CoreController prefab. The order of steps matters: the console reads
		/// core.simulator, so CitySimulator has to run first.
		/// </summary>
		static CoreController CityCore(DaytimeController daytime)
		{
			GameObject go = Kit.Prefab("CoreController");
			CoreController core = go.AddComponent<CoreController>();
			core.simulator = CitySimulator(go.transform);
			core.editor = CityEditor(go.transform);
			// The editor's camera control lives on a child object that CityEditor created. Passing
			// true lets GetComponentInChildren find it even when that object is inactive.
			core.editorCamera = core.editor.GetComponentInChildren<GameCameraControl>(true);
			core.gameplay = CityGameplay(go.transform);
			// The console gets the whole controller and reads simulator from it, which is already
			// set at this point.
			core.console = CityConsole(go.transform, core);
			// The scene's DaytimeController, which the CoreController also finds by name 0.1 s after it wakes.
			core.daytimeController = daytime;
			core.situationsControllerPrefab = CitySituations();
			core.carConfiguratorPrefab = CityCarConfigurator();
			return core;
		}

		/// <summary>
		/// Simulator and SimulatorLoader are added to one object, so CityConsole can fetch the
		/// loader with GetComponent on the simulator.
		/// </summary>
		static Simulator CitySimulator(Transform core)
		{
			GameObject go = Kit.Object("Simulator", core);
			Simulator simulator = go.AddComponent<Simulator>();
			SimulatorLoader loader = go.AddComponent<SimulatorLoader>();
			// CityBox returns the CarPlacementMarker child (2 x 0.2 x 4 m at the origin), not the
			// prefab root, and the simulator stores that child.
			simulator.carPlacementMarkerPrefab = CityBox("CarPlacementMarker", Kit.Prefab("CarPlacementMarkerPrefab").transform, Vector3.zero, new Vector3(2f, 0.2f, 4f));
			Trigger trigger = Kit.Prefab("Trigger", typeof(BoxCollider)).AddComponent<Trigger>();
			trigger.gameObject.layer = LayerMask.NameToLayer("Trigger");
			BoxCollider box = trigger.GetComponent<BoxCollider>();
			box.isTrigger = true;
			// A centre at 1 m and a height of 3 m make the box span y -0.5 to 2.5 over a 2.5 x 2.5
			// m footprint, on the Trigger layer.
			box.center = new Vector3(0f, 1f, 0f);
			box.size = new Vector3(2.5f, 3f, 2.5f);
			loader.triggerPrefab = trigger;
			loader.lightsControllerPrefab = Kit.Prefab("LightsController").AddComponent<LightsController>();

			simulator.aiCarPrefabs = Kit.Add<AICarPrefabs>("AICarPrefabs", go.transform);
			simulator.aiCarPrefabs.aiCarPrefabs = new[] { CityAICar("AICarSkodaOctaviaCombi"), CityAICar("AICarSkodaFabia") };
			simulator.staticCarsController = Kit.Add<StaticCarsController>("StaticCars", go.transform);
			StaticCarPrefabs statics = simulator.staticCarsController.gameObject.AddComponent<StaticCarPrefabs>();
			statics.group0 = new[] { CityStaticCar("SkodaOctaviaCombi") };
			statics.group1 = new[] { CityStaticCar("SkodaFabia") };
			// group2 gets an empty array rather than null, so it holds zero static cars.
			statics.group2 = new StaticCarModel[0];
			simulator.staticCarsController.staticCarPrefabs = statics;
			simulator.pedestriansController = CityPedestrians(go.transform);
			return simulator;
		}

		static Gameplay CityGameplay(Transform core)
		{
			GameObject go = Kit.Object("Gameplay", core);
			Gameplay gameplay = go.AddComponent<Gameplay>();
			gameplay.carController = Kit.Add<CarController>("CarController", go.transform);
			gameplay.carController.carCamera = CityCarCamera(gameplay.carController.transform);
			gameplay.fpsController = Kit.Add<FPSController>("FPSController", go.transform);
			// The avatar stands 1 m above the FPSController and its camera 0.7 m above that, which
			// puts the view 1.7 m up.
			GameObject avatar = CityAt("FPSAvatar", gameplay.fpsController.transform, 0f, 1f, 0f, typeof(CharacterMotor));
			FPSAvatar fps = avatar.AddComponent<FPSAvatar>();
			fps.avatarCamera = CityAt("Camera", avatar.transform, 0f, 0.7f, 0f, typeof(Camera)).GetComponent<Camera>();
			fps.avatarCamera.tag = "MainCamera";
			gameplay.fpsController.fpsAvatar = fps;
			gameplay.gameplayGUI = CityGui(go.transform);
			gameplay.trafficViolationsController = Kit.Add<TrafficViolationsController>("TrafficViolationsController", go.transform);
			DangerousSituationsController situations = Kit.Fill(Kit.Add<DangerousSituationsController>("DangerousSituationsController", go.transform));
			// CitySituationsSetup takes the static canvas, so the gameplay GUI has to exist before
			// this line.
			situations.dangerousSituationsSetup = CitySituationsSetup(gameplay.gameplayGUI.staticCanvas.transform);
			gameplay.dangerousSituationsController = situations;
			MissionController missions = Kit.Add<MissionController>("MissionController", go.transform);
			MissionCheckpoint checkpoint = Kit.Fill(Kit.Add<MissionCheckpoint>("Checkpoint", missions.transform));
			BoxCollider box = checkpoint.gameObject.AddComponent<BoxCollider>();
			box.isTrigger = true;
			// With a centre at 1.5 m and a height of 3 m, the checkpoint trigger runs from the
			// ground to 3 m over a 9 x 9 m area.
			box.center = new Vector3(0f, 1.5f, 0f);
			box.size = new Vector3(9f, 3f, 9f);
			missions.checkpointPrefab = checkpoint;
			gameplay.missionController = missions;
			return gameplay;
		}

		// The car camera: the camera and every behaviour CarCamera switches between.
		static CarCamera CityCarCamera(Transform parent)
		{
			// Every camera behaviour is added to this one Camera object. CarCamera comes last and
			// is given references to the behaviours already added.
			GameObject go = Kit.Object("CarCamera", parent, typeof(Camera));
			go.tag = "MainCamera";
			FlyInCamera flyIn = go.AddComponent<FlyInCamera>();
			CameraSmoothFollow follow = go.AddComponent<CameraSmoothFollow>();
			follow.viewCollision = go.AddComponent<CameraSimpleCollision>();
			follow.carCeilingCollision = go.AddComponent<CameraCarCeilingCollision>();
			follow.lookAngleCorrector = go.AddComponent<CameraLookAngleCorrector>();
			CarCamera camera = go.AddComponent<CarCamera>();
			camera.cameraFlyIn = flyIn;
			camera.cameraSmoothFollow = follow;
			camera.cameraFixTo = go.AddComponent<CameraFixTo>();
			camera.cameraTopDown = go.AddComponent<CameraTopDown>();
			camera.cameraUserFree = go.AddComponent<CameraUserFree>();
			return camera;
		}

		// The developer console (BackQuote opens it in devel builds) with the simulator's commands on
		// the same object, so that the console's SendMessage reaches them.
		static Game.Console.Console CityConsole(Transform core, CoreController controller)
		{
			// The console is a UI object with its own Canvas. Its panel holds the text and the
			// input field.
			GameObject go = Kit.UI("Console", core, typeof(Canvas));
			Game.Console.Console console = go.AddComponent<Game.Console.Console>();
			console.activeKeyCode = KeyCode.BackQuote;
			console.panel = Kit.UI("Panel", go.transform).GetComponent<RectTransform>();
			console.text = Kit.Text("Text", console.panel, "KONZOLE (help = seznam prikazu)");
			console.input = Kit.Input("Input", console.panel);
			SimulatorConsole commands = go.AddComponent<SimulatorConsole>();
			// The command component gets the core, its simulator and the loader from that
			// simulator's object. All three are set only after CityCore has assigned simulator.
			commands.coreController = controller;
			commands.simulator = controller.simulator;
			commands.simulatorLoader = controller.simulator.GetComponent<SimulatorLoader>();
			return console;
		}
	}
}
