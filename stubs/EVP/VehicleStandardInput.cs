// Replacement for EVP (Edy's Vehicle Physics, a third-party asset not in the repository): VehicleStandardInput, which drives the VehicleController from the input axes.
using UnityEngine;

namespace EVP
{
	/// <summary>
	/// Each frame feeds the VehicleController on the same object: "Horizontal" steers, "Jump" pulls
	/// the handbrake, and "Vertical" is the pedal. Pushing the pedal in the direction the car is
	/// moving (or at a standstill) is throttle, forward or reverse (negative throttle); pushing it
	/// against the motion brakes. Disabling the component releases every input.
	/// </summary>
	public class VehicleStandardInput : MonoBehaviour
	{
		// Below this speed (m/s) the car counts as stopped, so the pedal drives either way.
		const float StandstillSpeed = 0.5f;

		private VehicleController target;

		private void Awake()
		{
			target = GetComponent<VehicleController>();
		}

		private void Update()
		{
			if (target == null)
			{
				target = GetComponent<VehicleController>();
				if (target == null)
				{
					return;
				}
			}
			float pedal = Mathf.Clamp(Input.GetAxis("Vertical"), -1.0f, 1.0f);
			float speed = target.speed;
			bool againstMotion = (speed > StandstillSpeed && pedal < 0.0f) || (speed < -StandstillSpeed && pedal > 0.0f);

			target.steerInput = Mathf.Clamp(Input.GetAxis("Horizontal"), -1.0f, 1.0f);
			target.throttleInput = againstMotion ? 0.0f : pedal;
			target.brakeInput = againstMotion ? Mathf.Abs(pedal) : 0.0f;
			target.handbrakeInput = Input.GetButton("Jump") ? 1.0f : 0.0f;
		}

		private void OnDisable()
		{
			if (target != null)
			{
				target.steerInput = 0.0f;
				target.throttleInput = 0.0f;
				target.brakeInput = 0.0f;
				target.handbrakeInput = 0.0f;
			}
		}
	}
}
