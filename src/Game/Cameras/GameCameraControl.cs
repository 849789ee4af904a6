using UnityEngine;
using Game.Utils;

namespace Game.Cameras
{
	/// <summary>
	/// Free camera of the traffic editor (and of the simulator-only view). Horizontal/Vertical (WASD
	/// or the arrows) move it over the ground at its height, a middle-button drag turns it, the wheel
	/// moves it along its view (or, when orthographic, changes the view size). Keys and mouse are
	/// ignored while the console is shown.
	/// </summary>
	public class GameCameraControl : MonoBehaviour
	{
		public float moveSpeed = 40.0f;
		public float zoomSpeed = 20.0f;
		public float mouseSensitivity = 1.0f;

		private float horizontalRotation;
		private float verticalRotation;

		/// <summary>
		/// A positive size switches the camera to an orthographic view of that half-height; zero or
		/// less switches it back to perspective.
		/// </summary>
		public void SetOrthoSize(float size)
		{
			Camera gameCamera = GetComponent<Camera>();
			gameCamera.orthographic = size > 0;
			if (size > 0)
				gameCamera.orthographicSize = size;
		}

		/// <summary>
		/// Takes its angles from the pose it was left in (or placed in by the scene).
		/// </summary>
		void OnEnable()
		{
			Vector3 angles = transform.rotation.eulerAngles;
			// Euler angles come as 0..360; a pitch of 350 is 10 degrees up.
			verticalRotation = angles.x > 180 ? angles.x - 360 : angles.x;
			horizontalRotation = angles.y;
		}

		void Update()
		{
			// if console is visible, ignore any camera keys
			if (Game.Console.Console.visible)
				return;

			ProcessMouseInput();
			ProcessKeyboardInput();
		}

		private void ProcessMouseInput()
		{
			if (Input.GetMouseButton(2))
			{
				horizontalRotation += Input.GetAxis("Mouse X") * mouseSensitivity * MouseUtils.PlatformSensitivityMultiplier;
				// Subtracted so that moving the mouse up looks up.
				verticalRotation -= Input.GetAxis("Mouse Y") * mouseSensitivity * MouseUtils.PlatformSensitivityMultiplier;
				verticalRotation = Mathf.Clamp(verticalRotation, -89.0f, 89.0f);
				transform.rotation = Quaternion.Euler(verticalRotation, horizontalRotation, 0);
			}

			float wheel = Input.GetAxis("Mouse ScrollWheel");
			if (wheel != 0)
			{
				Camera gameCamera = GetComponent<Camera>();
				if (gameCamera != null && gameCamera.orthographic)
					gameCamera.orthographicSize = Mathf.Max(1.0f, gameCamera.orthographicSize - wheel * zoomSpeed);
				else
					transform.position += transform.forward * wheel * zoomSpeed;
			}
		}

		/// <summary>
		/// Moves in the ground plane, so the height stays; looking straight down, W moves towards
		/// the top of the picture.
		/// </summary>
		private void ProcessKeyboardInput()
		{
			Vector3 forward = transform.forward;
			forward.y = 0;
			if (forward.sqrMagnitude < 0.0001f)
			{
				forward = transform.up;
				forward.y = 0;
			}
			forward.Normalize();
			Vector3 right = new Vector3(forward.z, 0, -forward.x);

			Vector3 move = right * Input.GetAxis("Horizontal") + forward * Input.GetAxis("Vertical");
			transform.position += move * moveSpeed * Time.deltaTime;
		}
	}
}
