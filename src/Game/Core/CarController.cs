/*
 * Controls which player car is being driven. Activation first releases any previous car, then sets
 * up dangerous situations from the new car's generator, reparents the car under this object and
 * points carCamera at its camera points. Deactivation reverses each of these steps. The fly-in
 * variant starts a camera flight from a given pose and enables the engine and input one second
 * later. The camera can also follow an AI car's points with no player car attached, which
 * ControlsAICar then reports.
 */
using UnityEngine;

using Game.TrafficSimulator;

namespace Game.Core
{
	public class CarController : MonoBehaviour {
	public CarCamera carCamera;

	private PlayerCar playerCar;
	/// <summary>
	/// Saved so that deactivation can put the car back under its previous parent.
	/// </summary>
	private Transform playerCarOriginalParent;
	
	public void ActivatePlayerCar(PlayerCar newPlayerCar)
	{
		// Releasing first leaves at most one car reparented, with only its dangerous-situation
		// setup active.
		DeactivatePlayerCar ();

		DangerousSituationsGenerator dangerousSituationsGenerator = newPlayerCar.GetComponent<DangerousSituationsGenerator> ();
		if (dangerousSituationsGenerator != null) {
			CoreController.Instance.gameplay.dangerousSituationsController.InitDangerousSituationsSetup(dangerousSituationsGenerator.DangerousSituations);
		}

		playerCar = newPlayerCar;
		playerCar.EngineStart ();
		playerCar.InputEnabled = true;

		playerCarOriginalParent = playerCar.transform.parent;
		playerCar.transform.parent = transform;

		carCamera.CarCameraMode = CarCameraMode.FollowClose;
		carCamera.CarCameraPoints = playerCar.carCameraPoints;
	}

	public void ActivatePlayerCarFlyIn(PlayerCar newPlayerCar, Vector3 fromPosition, Quaternion fromRotation)
	{
		DeactivatePlayerCar ();

		DangerousSituationsGenerator dangerousSituationsGenerator = newPlayerCar.GetComponent<DangerousSituationsGenerator> ();
		if (dangerousSituationsGenerator != null) {
			CoreController.Instance.gameplay.dangerousSituationsController.InitDangerousSituationsSetup(dangerousSituationsGenerator.DangerousSituations);
		}
		
		playerCar = newPlayerCar;

		playerCarOriginalParent = playerCar.transform.parent;
		playerCar.transform.parent = transform;
		
		carCamera.CarCameraMode = CarCameraMode.FollowClose;
		carCamera.CarCameraPoints = playerCar.carCameraPoints;

		carCamera.FlyIn (fromPosition, fromRotation, CarCameraMode.FollowClose);

		// If the car is released within that second, playerCar is null and the delayed start does
		// nothing.
		Invoke ("StartPlayerCarEngine", 1.0f);
	}

	public void DeactivatePlayerCar()
	{
		if (playerCar != null) {

			CoreController.Instance.gameplay.dangerousSituationsController.ReleaseDangerousSituationsSetup();
			// A released car is never left frozen.
			playerCar.Frozen = false;

			// stop camera follow only if still associated with this particular player car!
			if (carCamera.CarCameraPoints == playerCar.carCameraPoints)
				carCamera.CarCameraPoints = null;

			playerCar.InputEnabled = false;
			playerCar.EngineStop ();

			if (playerCarOriginalParent != null) {
				playerCar.transform.parent = playerCarOriginalParent;
				playerCarOriginalParent = null;
			}

			playerCar = null;
		}
	}

	public void ActivateCarCamera(CarCameraPoints carCameraPoints)
	{
		carCamera.CarCameraMode = CarCameraMode.FollowClose;
		carCamera.CarCameraPoints = carCameraPoints;
	}

	public void ActivateCarCameraFlyIn(CarCameraPoints carCameraPoints, Vector3 fromPosition, Quaternion fromRotation)
	{
		ActivateCarCamera (carCameraPoints);
		carCamera.FlyIn (fromPosition, fromRotation, CarCameraMode.FollowClose);
	}

	public PlayerCar PlayerCar {
		get { return playerCar; }
	}

	public bool ControlsPlayerCar(PlayerCar playerCar)
	{
		if (this.playerCar == null)
			return false;

		return this.playerCar == playerCar;
	}

	/// <summary>
	/// True only when no player car is active and the camera is following this AI car's own camera
	/// points.
	/// </summary>
	public bool ControlsAICar(AICar aiCar)
	{
		if (playerCar != null) 
			return false;

		if (carCamera.CarCameraPoints == null) 
			return false;

		return carCamera.CarCameraPoints == aiCar.carCameraPoints;
	}

	public void FreezePlayerCar()
	{
		if (playerCar != null)
			playerCar.Frozen = true;
	}
	
	public void UnfreezePlayerCar()
	{
		if (playerCar != null)
			playerCar.Frozen = false;
	}

	private void StartPlayerCarEngine()
	{
		if (playerCar != null) {
			playerCar.InputEnabled = true;
			playerCar.EngineStart();
		}
	}

}
}
