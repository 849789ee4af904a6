/*
 * Script handlers that let one AI car take over the gameplay car camera. LookAt switches the
 * camera to free mode, saves the previous mode and places the camera at an optional position.
 * LateUpdate then keeps the camera aimed at that car, and End restores the saved mode. Both
 * handlers ignore the player and any mode other than Gameplay or GameplayWithEditor, as well as
 * cars the car controller does not control.
 */
namespace Game
{
	using Game.Core;
	using Game.TrafficSimulator;
	using System.Globalization;
	using UnityEngine;

	public class DemoCinema : MonoBehaviour
	{
		/// <summary>
		/// Null when no car is being watched. Only one car can be watched at a time.
		/// </summary>
		private AICar lookedAtCar;
		/// <summary>
		/// Camera mode saved on the first LookAt and restored by End.
		/// </summary>
		private CarCameraMode originalCarCameraMode;

		private void LookAt(ExecuteScriptOptions options)
		{
			if (options.IsPlayer)
			{
				return;
			}
			if (CoreController.Instance.CoreMode != CoreMode.Gameplay && CoreController.Instance.CoreMode != CoreMode.GameplayWithEditor)
			{
				return;
			}
			if (!CoreController.Instance.gameplay.carController.ControlsAICar(options.AICar))
			{
				return;
			}
			// While one car is being watched, LookAt requests from any other car are ignored.
			if (lookedAtCar != null && lookedAtCar != options.AICar)
			{
				return;
			}
			// The camera mode is saved only on the first call, so repeated LookAt calls for the
			// same car move the camera without overwriting the saved mode.
			if (lookedAtCar == null)
			{
				originalCarCameraMode = CoreController.Instance.gameplay.carController.carCamera.CarCameraMode;
				CoreController.Instance.gameplay.carController.carCamera.CarCameraMode = CarCameraMode.Free;
				lookedAtCar = options.AICar;
			}
			Vector3 position = Vector3.zero;
			// Position is read as "x,y,z" with invariant-culture numbers, for example "10.5,2,-3".
			// A missing key or a part count other than three leaves the camera at the world
			// origin. float.Parse throws on non-numeric parts.
			if (options.Parameters.ContainsKey("Position"))
			{
				string[] parts = options.Parameters["Position"].Split(',');
				if (parts.Length == 3)
				{
					float x = float.Parse(parts[0], CultureInfo.InvariantCulture);
					float y = float.Parse(parts[1], CultureInfo.InvariantCulture);
					float z = float.Parse(parts[2], CultureInfo.InvariantCulture);
					position = new Vector3(x, y, z);
				}
			}
			CoreController.Instance.gameplay.carController.carCamera.transform.position = position;
		}

		private void End(ExecuteScriptOptions options)
		{
			if (options.IsPlayer)
			{
				return;
			}
			if (CoreController.Instance.CoreMode != CoreMode.Gameplay && CoreController.Instance.CoreMode != CoreMode.GameplayWithEditor)
			{
				return;
			}
			if (!CoreController.Instance.gameplay.carController.ControlsAICar(options.AICar))
			{
				return;
			}
			// Only the car currently being watched can end the cinema, and its call restores the
			// camera.
			if (lookedAtCar != options.AICar)
			{
				return;
			}
			CoreController.Instance.gameplay.carController.carCamera.CarCameraMode = originalCarCameraMode;
			lookedAtCar = null;
		}

		private void LateUpdate()
		{
			if (lookedAtCar != null)
			{
				// Aims 1.5 units above the car's pivot. Running in LateUpdate means the aim uses
				// the car's position after this frame's Update calls.
				CoreController.Instance.gameplay.carController.carCamera.transform.LookAt(lookedAtCar.transform.position + Vector3.up * 1.5f);
			}
		}
	}
}
