/*
 * Orbits the camera around a target under mouse control. Dragging with the left button changes yaw
 * and pitch, and the scroll wheel changes distance. Each value glides toward its goal at rate 10
 * every LateUpdate, and the camera sits back from the target along its own forward direction.
 */
using UnityEngine;
using Game.Core;
using Game.Utils;

namespace Game.TrafficSimulator
{
	public class CameraUserFree : MonoBehaviour
	{
		public Transform target;
		
		private float distance = 6.5f;
		private float targetDistance = 6.5f;
		private bool mouseDown = false;
		public float mouseSensitivity = 1.0f;
		private float horizontalRotation = 220;
		private float verticalRotation = 15;
		private float targetHorizontalRotation = 220;
		private float targetVerticalRotation = 15;
		private bool mouseLock = false;
		
		void Start()
		{
			mouseLock = false;
		}

		void LateUpdate()
		{
			ProcessMouseInput();
			
			distance = Mathf.Lerp(distance, targetDistance, Time.deltaTime * 10);
			verticalRotation = Mathf.Lerp(verticalRotation, targetVerticalRotation, Time.deltaTime * 10);
			horizontalRotation = Mathf.Lerp(horizontalRotation, targetHorizontalRotation, Time.deltaTime * 10);
			
			transform.rotation = Quaternion.Euler(new Vector3(verticalRotation, horizontalRotation, 0));
			
			// The target must be assigned before this component runs.
			transform.position = target.position - transform.forward * distance;
		}

		void ProcessMouseInput()
		{
			if (!mouseDown && mouseLock)
				return;
			
			if (Input.GetMouseButton(0))
			{
									
				float inputMouseX = Input.GetAxis("Mouse X") * mouseSensitivity * MouseUtils.PlatformSensitivityMultiplier;
				// The yaw goal is never wrapped to 0-360, so the plain Lerp on it does not jump
				// across the wrap point.
				targetHorizontalRotation = targetHorizontalRotation + inputMouseX;
				
				float inputMouseY = Input.GetAxis("Mouse Y") * mouseSensitivity * MouseUtils.PlatformSensitivityMultiplier;
				// Moving the mouse up lowers the pitch; the goal is kept between 5 and 70 degrees.
				targetVerticalRotation = targetVerticalRotation - inputMouseY;
				
				if (targetVerticalRotation < 5) 
					targetVerticalRotation = 5;
				
				if (targetVerticalRotation > 70)
					targetVerticalRotation = 70;
				
				mouseDown = true;
			}
			else mouseDown = false;
			
			
			float wheel = Input.GetAxis ("Mouse ScrollWheel") * mouseSensitivity * MouseUtils.PlatformSensitivityMultiplier;			
			// Scrolling forward shortens the distance; the goal stays between 3 and 10.
			targetDistance = targetDistance - wheel;
			
			if (targetDistance < 3) targetDistance = 3;
			if (targetDistance > 10) targetDistance = 10;
		}
	}
}
