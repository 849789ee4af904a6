/*
 * Records the chosen camera mode and announces each change to this object and its ancestors.
 */
using UnityEngine;

namespace Game.Situations
{
	public class CameraSelection : MonoBehaviour
	{
		//0: driver look, 1: car look, 2: cinematic look
		public int cameraMode = 2;
		/// <summary>
		/// Each setter acts only when passed true; false leaves the mode unchanged and sends no
		/// message.
		/// </summary>
		public void SetDriverLook (bool value)
		{
			if (!value) {
				return;
			}
			cameraMode = 0;
			// DontRequireReceiver lets the message go out even when no CameraModeChanged handler
			// exists.
			SendMessageUpwards ("CameraModeChanged", SendMessageOptions.DontRequireReceiver);
		}
		public void SetCarLook (bool value)
		{
			if (!value) {
				return;
			}
			cameraMode = 1;
			SendMessageUpwards ("CameraModeChanged", SendMessageOptions.DontRequireReceiver);
		}
		public void SetCinematicLook (bool value)
		{
			if (!value) {
				return;
			}
			cameraMode = 2;
			SendMessageUpwards ("CameraModeChanged", SendMessageOptions.DontRequireReceiver);
		}
	}

}
