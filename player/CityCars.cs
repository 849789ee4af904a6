// The prefabs of the game scenes' cars and walkers: the player's car (named by its CarType, the EVP
// replacement, lights, interior, camera points, detector and trigger sensor), the AI car ("AICar" +
// CarType), the static (parked) car, the pedestrian with its models and animators.
using EVP;
using Game.Core;
using Game.TrafficSimulator;
using Game.Tutorial;
using HighlightingSystem;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
	public static partial class Scenes
	{
		/// <summary>
		/// Wheel names in the order front left, front right, rear left, rear right. Both car
		/// builders walk this array with the same 0 to 3 loop, so an even index means the left side
		/// and an index below 2 means the front.
		/// </summary>
		static readonly string[] CityWheels = { "WheelFL", "WheelFR", "WheelRL", "WheelRR" };

		/// <summary>
		/// Builds the player's drivable car around a 1300 kg rigidbody. Each WheelCollider goes
		/// into both car.wheelColliders and vehicle.wheels, so PlayerCar and VehicleController
		/// refer to the same four wheels. PlayerCar then gets references to the lights, body,
		/// audio, camera points and sensors built below.
		/// </summary>
		static PlayerCar CityPlayerCar(string name)
		{
			GameObject go = Kit.Prefab(name, typeof(Rigidbody), typeof(AudioSource));
			go.GetComponent<Rigidbody>().mass = 1300f;
			AudioSource engine = go.GetComponent<AudioSource>();
			engine.clip = new AudioClip("Engine", 2f);
			// With looping on and playOnAwake off, the engine source makes no sound when the
			// object wakes, and once something plays it the clip repeats.
			engine.loop = true;
			engine.playOnAwake = false;
			VehicleController vehicle = go.AddComponent<VehicleController>();
			go.AddComponent<VehicleStandardInput>();
			go.AddComponent<VehicleAudio>();
			PlayerCar car = go.AddComponent<PlayerCar>();
			car.carLights = Kit.Fill(go.AddComponent<SkodaOctaviaCombiCarLights>());
			car.carVisualModel = go.AddComponent<CarVisualModel>();
			car.carVisualModel.bodyRenderer = CityBody(go.transform);
			car.carAudio = go.AddComponent<CarAudio>();
			car.carAudio.engineAudio = engine;
			car.carAudio.globalAudio = Kit.Object("GlobalAudio", go.transform, typeof(AudioSource));
			// The GlobalAudio child starts inactive in the prefab, so its AudioSource stays silent
			// until the object is activated.
			car.carAudio.globalAudio.SetActive(false);

			GameObject collider = CityAt("MainCollider", go.transform, 0f, 0f, 0f, typeof(BoxCollider));
			// Only the player's main collider gets the Player tag. The AI cars' main colliders
			// share the Car layer but have no tag.
			collider.tag = "Player";
			collider.layer = LayerMask.NameToLayer("Car");
			CitySizeBox(collider.GetComponent<BoxCollider>());
			car.wheelColliders = new WheelCollider[4];
			vehicle.wheels = new Wheel[4];
			for (int i = 0; i < 4; i++)
			{
				// The index sets the position: i = 0 gives (-0.75, 0.35, 1.3), front left, and i =
				// 3 gives (0.75, 0.35, -1.3), rear right. A centre height equal to the 0.35 m
				// radius puts each wheel's lowest point at the car's local y 0. The front and rear
				// wheels are 2.6 m apart, matching FrontAxlesCenter at z 1.3.
				WheelCollider wheel = CityAt(CityWheels[i], go.transform, i % 2 == 0 ? -0.75f : 0.75f, 0.35f, i < 2 ? 1.3f : -1.3f, typeof(WheelCollider)).GetComponent<WheelCollider>();
				wheel.radius = 0.35f;
				car.wheelColliders[i] = wheel;
				// The front wheels (i < 2) steer and drive, the rear wheels take the handbrake,
				// and all four brake.
				vehicle.wheels[i] = new Wheel { wheelCollider = wheel, steer = i < 2, drive = i < 2, brake = true, handbrake = i >= 2 };
			}
			car.frontAxlesCenter = CityAt("FrontAxlesCenter", go.transform, 0f, 0f, 1.3f).transform;
			CarInterior interior = Kit.Fill(Kit.Add<CarInterior>("Interior", go.transform));
			// This is the same local spot as the driverLook camera point set in CityCameraPoints.
			interior.cameraPoint.localPosition = new Vector3(-0.35f, 1.2f, 0.1f);
			car.carVisualModel.carInterior = interior;
			car.carCameraPoints = CityCameraPoints(go.transform);
			// The detector sits at z 2.3, 0.1 m ahead of the front face of the 4.4 m body box
			// (half length 2.2), at a height of 0.75 m.
			GameObject detector = CityAt("AICarDetector", go.transform, 0f, 0.75f, 2.3f, typeof(LineRenderer));
			car.playerAICarDetector = detector.AddComponent<PlayerAICarDetector>();
			car.playerAICarDetector.detectorLineRenderer = detector.GetComponent<LineRenderer>();
			car.playerAICarDetector.directSensor = detector.AddComponent<CarDirectSensor>();
			// The car's own main collider goes into ignoreColliders, so the sensor does not report
			// the car's own body.
			car.playerAICarDetector.directSensor.ignoreColliders = new Collider[] { collider.GetComponent<BoxCollider>() };
			// At y 1.5 the trigger sensor is level with the top of the body box (0.1 + 1.4 m),
			// just inside its front end.
			car.triggerSensor = CityAt("TriggerSensor", go.transform, 0f, 1.5f, 1.495f).AddComponent<TriggerSensor>();
			return car;
		}

		/// <summary>
		/// Builds an AI car prefab. Its kinematic rigidbody means physics forces do not move it.
		/// Its wheel colliders are only placed and stored here, not driven as on the player's car.
		/// </summary>
		static AICar CityAICar(string name)
		{
			GameObject go = Kit.Prefab(name, typeof(Rigidbody));
			go.GetComponent<Rigidbody>().isKinematic = true;
			go.GetComponent<Rigidbody>().mass = 1300f;
			AICar car = go.AddComponent<AICar>();
			car.carMovement = go.AddComponent<AICarMovement>();
			car.carSound = Kit.Fill(go.AddComponent<AICarSound>());
			car.carSound.engineAudio.clip = new AudioClip("Engine", 2f);
			car.carSound.engineAudio.playOnAwake = false;
			car.carSound.generalAudio.playOnAwake = false;
			Game.Utils.GroundAligner aligner = go.AddComponent<Game.Utils.GroundAligner>();
			aligner.rotate = false;
			aligner.dropFrames = true;
			car.highlighter = go.AddComponent<Highlighter>();
			car.carLights = Kit.Fill(go.AddComponent<ComplexCarLights>());
			car.carVisualModel = go.AddComponent<CarVisualModel>();
			car.carVisualModel.bodyRenderer = CityBody(go.transform);

			GameObject collider = CityAt("MainCollider", go.transform, 0f, 0f, 0f, typeof(BoxCollider));
			collider.layer = LayerMask.NameToLayer("Car");
			car.mainCollider = CitySizeBox(collider.GetComponent<BoxCollider>());
			car.wheels = new Transform[4];
			car.wheelColliders = new Collider[4];
			for (int i = 0; i < 4; i++)
			{
				GameObject pivot = CityAt(CityWheels[i], go.transform, i % 2 == 0 ? -0.75f : 0.75f, 0.35f, i < 2 ? 1.3f : -1.3f, typeof(WheelCollider));
				car.wheelColliders[i] = pivot.GetComponent<WheelCollider>();
				// The visible wheel is a child of its WheelCollider pivot, so car.wheels[i].parent
				// is that pivot. The pivot lines below rely on this.
				car.wheels[i] = Kit.Object("Wheel", pivot.transform, typeof(MeshRenderer)).transform;
			}
			// Given the order of CityWheels, indices 0 and 1 are the two front pivots.
			car.frontWheelsPivots = new[] { car.wheels[0].parent, car.wheels[1].parent };
			AICarGroundAligner ground = go.AddComponent<AICarGroundAligner>();
			ground.frontLeftWheelPivot = car.wheels[0].parent;
			ground.frontRightWheelPivot = car.wheels[1].parent;
			ground.rearLeftWheelPivot = car.wheels[2].parent;
			ground.rearRightWheelPivot = car.wheels[3].parent;
			// This matches the 0.35 m height at which the pivots were placed.
			ground.wheelRadius = 0.35f;
			// The centre of mass sits 0.4 m up. The axle centres at z 1.3 and -1.3 line up with
			// the wheel pivots, and carCenter stays at the origin.
			car.centerOfMass = CityAt("CenterOfMass", go.transform, 0f, 0.4f, 0f).transform;
			car.frontAxlesCenter = CityAt("FrontAxlesCenter", go.transform, 0f, 0f, 1.3f).transform;
			car.rearAxlesCenter = CityAt("RearAxlesCenter", go.transform, 0f, 0f, -1.3f).transform;
			car.carCenter = CityAt("CarCenter", go.transform, 0f, 0f, 0f).transform;
			car.carCameraPoints = CityCameraPoints(go.transform);

			GameObject sensors = CityAt("Sensors", go.transform, 0f, 0.75f, 2.3f, typeof(LineRenderer));
			car.sensorsPivot = sensors.transform;
			car.carDetector = sensors.AddComponent<AICarDetector>();
			car.carDetector.detectorLineRenderer = sensors.GetComponent<LineRenderer>();
			car.carDetector.directSensor = sensors.AddComponent<CarDirectSensor>();
			// As on the player's car, the sensor ignores this car's own main collider.
			car.carDetector.directSensor.ignoreColliders = new Collider[] { car.mainCollider };
			// Unlike the player's trigger sensor, this one shares the sensors' position at (0,
			// 0.75, 2.3).
			car.triggerSensor = CityAt("TriggerSensor", go.transform, 0f, 0.75f, 2.3f).AddComponent<TriggerSensor>();
			return car;
		}

		// A parked car of the static-cars profile, named by its CarType (its body colours come from Cars.xml).
		static StaticCarModel CityStaticCar(string name)
		{
			GameObject go = Kit.Prefab(name, typeof(Rigidbody));
			go.GetComponent<Rigidbody>().isKinematic = true;
			StaticCarModel car = go.AddComponent<StaticCarModel>();
			go.AddComponent<StaticCarRandomColor>().bodyRenderer = CityBody(go.transform);
			CitySizeBox(CityAt("Collider", go.transform, 0f, 0f, 0f, typeof(BoxCollider)).GetComponent<BoxCollider>());
			return car;
		}

		// A car's box (4.4 m long), clear of the ground by 0.1 m.
		static BoxCollider CitySizeBox(BoxCollider box)
		{
			box.center = new Vector3(0f, 0.8f, 0f);
			box.size = new Vector3(1.8f, 1.4f, 4.4f);
			return box;
		}

		/// <summary>
		/// CityAsset creates a new Material on each call, so every car body gets its own Paint
		/// material rather than a shared instance.
		/// </summary>
		static Renderer CityBody(Transform car)
		{
			MeshRenderer body = Kit.Add<MeshRenderer>("Body", car);
			body.sharedMaterial = CityAsset<Material>("Paint");
			return body;
		}

		/// <summary>
		/// All camera points are local to the car. carCenter sits at the body box's centre height
		/// of 0.8 m, driverLook matches the interior camera point, and the front and rear looks are
		/// 3 m ahead and 3 m behind at a height of 1 m.
		/// </summary>
		static CarCameraPoints CityCameraPoints(Transform car)
		{
			CarCameraPoints points = Kit.Fill(Kit.Add<CarCameraPoints>("CameraPoints", car));
			points.carCenter.localPosition = new Vector3(0f, 0.8f, 0f);
			points.driverLook.localPosition = new Vector3(-0.35f, 1.2f, 0.1f);
			points.carFrontLook.localPosition = new Vector3(0f, 1f, 3f);
			points.carRearLook.localPosition = new Vector3(0f, 1f, -3f);
			return points;
		}

		// The walkers: the pedestrian prefab (navigation agent, model container with its ground aligner),
		// every model the controller names and the animator controllers it looks up by name.
		static PedestriansController CityPedestrians(Transform simulator)
		{
			// The pedestrians object goes under the simulator. PedestriansController and
			// PedestrianAreasController share it, and the areas controller gets its own canvas
			// with a text.
			GameObject go = Kit.Object("Pedestrians", simulator);
			PedestriansController pedestrians = go.AddComponent<PedestriansController>();
			PedestrianAreasController areas = go.AddComponent<PedestrianAreasController>();
			areas.loaderCanvas = Kit.UI<Canvas>("AreasLoader", go.transform);
			areas.loaderText = Kit.Text("Text", areas.loaderCanvas.transform);
			pedestrians.pedestrianAreasController = areas;

			GameObject prefab = Kit.Prefab("Pedestrian");
			Pedestrian pedestrian = prefab.AddComponent<Pedestrian>();
			pedestrian.navigationAgent = Kit.Add<PedestrianNavigationAgent>("NavigationAgent", prefab.transform);
			pedestrian.modelContainer = Kit.Add<PedestrianModelContainer>("Model", prefab.transform);
			// The ground aligner goes on the Model container object, not on the prefab root.
			pedestrian.groundAligner = pedestrian.modelContainer.gameObject.AddComponent<PedestrianGroundAligner>();
			pedestrians.pedestrianPrefab = pedestrian;

			// Each name yields a prefab named name + "PedestrianModel". pedestrianModels keeps
			// this order, so index 0 is the Default model and the array has 13 entries.
			string[] models = { "Default", "RobotKyle", "TeddyBear", "Teddy", "Carl", "Justin", "Vincent", "Mia", "Joan", "Joan2", "Joan3", "Joan4", "Alexis" };
			pedestrians.pedestrianModels = new PedestrianModel[models.Length];
			for (int i = 0; i < models.Length; i++)
			{
				GameObject model = Kit.Prefab(models[i] + "PedestrianModel", typeof(Animator), typeof(CapsuleCollider), typeof(MeshRenderer));
				CapsuleCollider capsule = model.GetComponent<CapsuleCollider>();
				// A trigger capsule with its centre at 1 m and a height of 1.7 m spans about 0.15
				// to 1.85 m above the model's origin, with a 0.3 m radius.
				capsule.isTrigger = true;
				capsule.center = new Vector3(0f, 1f, 0f);
				capsule.height = 1.7f;
				capsule.radius = 0.3f;
				pedestrians.pedestrianModels[i] = model.AddComponent<PedestrianModel>();
			}
			// Each entry is a newly created controller object carrying the listed name, in a fixed
			// order: default, male, female.
			pedestrians.pedestrianAnimations = new[]
			{
				CityAsset<RuntimeAnimatorController>("DefaultPedestrianAnimation"),
				CityAsset<RuntimeAnimatorController>("DefaultMalePedestrianAnimation"),
				CityAsset<RuntimeAnimatorController>("DefaultFemalePedestrianAnimation"),
			};
			return pedestrians;
		}
	}
}
