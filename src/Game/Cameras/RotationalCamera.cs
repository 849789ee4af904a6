/*
 * Orbits the camera around the player car until Space is pressed, then hands that car and the
 * camera's current pose to the core gameplay state as a fly-in start and destroys itself. Start
 * places the camera behind and above the car, and Update keeps turning it about the vertical axis
 * through the car.
 */
using UnityEngine;

using Game.Core;

namespace Game.Cameras
{
	public class RotationalCamera : MonoBehaviour {
	public Game.TrafficSimulator.PlayerCar playerCar;
	public float distance = 10.0f;
	public float height = 5.0f;
	
	public float angularSpeed = 10.0f;

	private bool rotating = true;

	// Use this for initialization
	void Start () {
		// With the car at the origin and the default distance and height, the camera starts at (0,
		// 5, -10), looking at the car.
		transform.position = playerCar.transform.position - Vector3.forward * distance;
		transform.position += Vector3.up * height;
		transform.LookAt (playerCar.transform.position);
	}
	
	// Update is called once per frame
	void Update () {
		ProcessKeyboardInput();

		if (rotating) {
			// RotateAround takes degrees, so angularSpeed is degrees per second and the orbit is
			// frame-rate independent.
			transform.RotateAround (playerCar.transform.position, Vector3.up, Time.deltaTime * angularSpeed);
		}
	}

	private void ProcessKeyboardInput()
	{
		// if console is visible, ignore any gameplay related keys!
		if (Game.Console.Console.visible)
			return;
		
		if (Input.GetKeyDown (KeyCode.Space)) {
			// Clearing rotating stops the orbit in any frame that runs before the object is
			// destroyed.
			rotating = false;
			FlyToCar();
		}
	}

	private void FlyToCar()
	{
		CoreController.Instance.gameplay.preferredPlayerCar = playerCar;
		CoreController.Instance.gameplay.flyIn = true;
		// The fly-in starts from the camera's pose at the moment Space was pressed.
		CoreController.Instance.gameplay.flyInFromPosition = transform.position;
		CoreController.Instance.gameplay.flyInFromRotation = transform.rotation;
		CoreController.Instance.CoreMode = CoreMode.Gameplay;

		// destroy rotational camera
		Object.Destroy (gameObject);
	}
}
}
