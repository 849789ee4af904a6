/*
 * Switches play between the player car and an on-foot FPS avatar. Init and SwitchToCar go through
 * InitCarController, which either activates a requested camera-point set once or picks a player
 * car. In gameplay modes it also points the simulator's three culling targets, tachometer and
 * minimap at that object. SwitchToFPS moves the same targets to the avatar, and Release clears all
 * of them. Update copies the culling radii to the simulator every frame.
 */
using UnityEngine;

using Game.TrafficSimulator;

namespace Game.Core
{
	public class Gameplay : MonoBehaviour
	{
		public CarController carController;
		public FPSController fpsController;

		public GameplayGUI gameplayGUI;

		public TrafficViolationsController trafficViolationsController;
		public DangerousSituationsController dangerousSituationsController;
		public MissionController missionController;

		/// <summary>
		/// Consumed by the next InitCarController and set to null there, so it takes effect only
		/// once.
		/// </summary>
		public CarCameraPoints requestedCarCameraPoints;
		/// <summary>
		/// When set, it wins over any other PlayerCar in the scene.
		/// </summary>
		public PlayerCar preferredPlayerCar;

		public float pedestriansCullingRadius = 150;
		public float pedestriansCullingSafeZone = 30;
		public float carsCullingRadius = 150;
		public float carsCullingSafeZone = 30;
		public float staticCarsCullingRadius = 150;

		/// <summary>
		/// Set by SwitchToCar and reset at the end of InitCarController, so only the next car
		/// activation animates its camera from flyInFromPosition and flyInFromRotation.
		/// </summary>
		public bool flyIn = false;
		public Vector3 flyInFromPosition;
		public Quaternion flyInFromRotation;

		/// <summary>
		/// Leaves the simulator and GUI without a target, so Init or SwitchToCar must run before
		/// gameplay resumes.
		/// </summary>
		public void Release()
		{
			carController.DeactivatePlayerCar();
			fpsController.Deactivate();

			carController.gameObject.SetActive(false);
			fpsController.gameObject.SetActive(false);

			CoreController.Instance.simulator.pedestriansController.CullingTarget = null;
			CoreController.Instance.simulator.CarsAreaCulling.CullingTarget = null;
			CoreController.Instance.simulator.staticCarsController.CullingTarget = null;

			CoreController.Instance.gameplay.gameplayGUI.tachometer.PlayerCar = null;
			CoreController.Instance.gameplay.gameplayGUI.minimap.Target = null;
		}

		public void Init()
		{
			InitCarController();
		}

		public void SwitchToFPS()
		{
			AudioController.Listener = fpsController.fpsAvatar.avatarCamera.transform;

			PlayerCar playerCar = carController.PlayerCar;
			
			// On-foot mode needs a current car, which is passed to fpsController.Activate. Without
			// one the switch does nothing.
			if (playerCar == null)
			{
				Debug.LogWarning("FPS rezim lze aktivovat pouze pokud je hrac v aute.");
				return;
			}

			CoreController.Instance.simulator.pedestriansController.CullingTarget = fpsController.fpsAvatar.transform;
			CoreController.Instance.simulator.CarsAreaCulling.CullingTarget = fpsController.fpsAvatar.transform;
			CoreController.Instance.simulator.staticCarsController.CullingTarget = fpsController.fpsAvatar.transform;

			gameplayGUI.TachometerEnabled = false;
			gameplayGUI.MinimapEnabled = true;

			CoreController.Instance.gameplay.gameplayGUI.tachometer.PlayerCar = null;
			CoreController.Instance.gameplay.gameplayGUI.minimap.Target = fpsController.fpsAvatar.transform;

			// The car is deactivated before its controller object is switched off and the avatar
			// is activated.
			carController.DeactivatePlayerCar();

			carController.gameObject.SetActive(false);
			fpsController.gameObject.SetActive(true);
			fpsController.Activate(playerCar);
		}

		public void SwitchToCar()
		{
			// Saves the avatar's camera pose so the car camera can fly in from it.
			flyInFromPosition = fpsController.fpsAvatar.CameraPosition;
			flyInFromRotation = fpsController.fpsAvatar.CameraRotation;
			gameplayGUI.TachometerEnabled = true;
			flyIn = true;

			fpsController.Deactivate();

			fpsController.gameObject.SetActive(false);

			InitCarController();
		}
	
		void Awake()
		{
			carController.gameObject.SetActive(false);
			fpsController.gameObject.SetActive(false);
		}

		void Update()
		{
			// Written every frame, so changes to the public radius fields take effect while the
			// game runs.
			CoreController.Instance.simulator.pedestriansController.CullingRadius = pedestriansCullingRadius;
			CoreController.Instance.simulator.pedestriansController.CullingSafeZone = pedestriansCullingSafeZone;
			CoreController.Instance.simulator.CarsAreaCulling.CullingRadius = carsCullingRadius;
			CoreController.Instance.simulator.CarsAreaCulling.CullingSafeZone = carsCullingSafeZone;
			CoreController.Instance.simulator.staticCarsController.CullingRadius = staticCarsCullingRadius;
		}

		void InitCarController()
		{
			AudioController.Listener = carController.carCamera.transform;

			carController.gameObject.SetActive(true);
			
			if (requestedCarCameraPoints != null)
			{
				// Outside these two modes only the camera is activated, and culling targets and
				// GUI stay as they were.
				if (CoreController.Instance.CoreMode == CoreMode.Gameplay || CoreController.Instance.CoreMode == CoreMode.GameplayWithEditor)
				{
					CoreController.Instance.simulator.pedestriansController.CullingTarget = requestedCarCameraPoints.transform;
					CoreController.Instance.simulator.CarsAreaCulling.CullingTarget = requestedCarCameraPoints.transform;
					CoreController.Instance.simulator.staticCarsController.CullingTarget = requestedCarCameraPoints.transform;

					// A camera-point view shows neither tachometer nor minimap, but the minimap
					// still follows these points.
					gameplayGUI.TachometerEnabled = false;
					gameplayGUI.MinimapEnabled = false;

					CoreController.Instance.gameplay.gameplayGUI.tachometer.PlayerCar = null;
					CoreController.Instance.gameplay.gameplayGUI.minimap.Target = requestedCarCameraPoints.transform;

					// The tutorial preset hides both GUI elements.
					if (CoreControllerProxy.Preset == "tutorial")
					{
						gameplayGUI.TachometerEnabled = false;
						gameplayGUI.MinimapEnabled = false;
					}
				}

				if (flyIn)
				{
					carController.ActivateCarCameraFlyIn(requestedCarCameraPoints, flyInFromPosition, flyInFromRotation);
				}
				else
				{
					carController.ActivateCarCamera(requestedCarCameraPoints);
				}

				requestedCarCameraPoints = null;
			}
			else
			{
				PlayerCar playerCar = GetSuitablePlayerCar();
				
				// With no player car found, the car controller object stays active but no car or
				// camera is activated.
				if (playerCar != null)
				{
					if (CoreController.Instance.CoreMode == CoreMode.Gameplay || CoreController.Instance.CoreMode == CoreMode.GameplayWithEditor)
					{
						CoreController.Instance.simulator.pedestriansController.CullingTarget = playerCar.transform;
						CoreController.Instance.simulator.CarsAreaCulling.CullingTarget = playerCar.transform;
						CoreController.Instance.simulator.staticCarsController.CullingTarget = playerCar.transform;

						gameplayGUI.TachometerEnabled = true;
						gameplayGUI.MinimapEnabled = true;

						CoreController.Instance.gameplay.gameplayGUI.tachometer.PlayerCar = playerCar;
						CoreController.Instance.gameplay.gameplayGUI.minimap.Target = playerCar.transform;

						// As in the camera-point branch, the tutorial preset hides both GUI
						// elements after they were enabled above.
						if (CoreControllerProxy.Preset == "tutorial")
						{
							gameplayGUI.TachometerEnabled = false;
							gameplayGUI.MinimapEnabled = false;
						}
					}

					if (flyIn)
					{
						carController.ActivatePlayerCarFlyIn(playerCar, flyInFromPosition, flyInFromRotation);
					}
					else
					{
						carController.ActivatePlayerCar(playerCar);
					}
				}
			}

			flyIn = false;
		}

		PlayerCar GetSuitablePlayerCar()
		{
			PlayerCar[] playerCars = FindObjectsOfType<PlayerCar>();

			if (preferredPlayerCar != null)
			{
				return preferredPlayerCar;
			}
			else if (playerCars != null && playerCars.Length > 0)
			{
				// Without a preferred car, the first car the scene search returns is used; null
				// when the scene has none.
				return playerCars[0];
			}

			return null;
		}
	}
}
