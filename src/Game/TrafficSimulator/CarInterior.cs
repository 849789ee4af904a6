/*
 * Animates the player's in-car view and dashboard each frame. Input from buttons, or from the
 * mouse when the static MouseLook is set, sets target look angles. ProcessLook eases the current
 * angles toward those targets. UpdateViewDynamics then adds a small steering tilt and a throttle
 * or brake shift to the cached base pose of cameraPoint. It also drives the indicator materials,
 * the steering wheel and the two dial needles from the parent PlayerCar and VehicleController.
 * While it is enabled, the GUI tachometer is switched off.
 */
using UnityEngine;
using EVP;

namespace Game.TrafficSimulator
{
	public class CarInterior : MonoBehaviour
	{
		public Transform cameraPoint;
		public Transform steeringWheel;
		public Transform tachometer;
        public Transform otackomer;

        public MeshRenderer leftIndicator;
        public MeshRenderer rightIndicator;
        public Material indicatorOn;
        public Material indicatorOff;

        private PlayerCar playerCar;
        private VehicleController vehicleController;
        private VehicleStandardInput vehicleStandardInput;
        private float currentCameraRotation;
		private float targetCameraRotation;
		private Vector3 cameraLocalPosition;
		private Vector3 cameraLocalRotation;
		private float currentCameraShift;
		private float targetCameraShift;
		private float targetHorizontalRotation;
		private float targetVerticalRotation;
		private float horizontalRotation;
		private float verticalRotation;
		/// <summary>
		/// Static, so it sets mouse versus button look for every instance and is also read by
		/// CarVisualModel.
		/// </summary>
		public static bool MouseLook = false;

		/// <summary>
		/// Zeroes both the target angles and the current angles, so the view snaps straight ahead
		/// instead of easing back.
		/// </summary>
		public void ResetView ()
		{
			this.targetHorizontalRotation = 0.0f;
			this.targetVerticalRotation = 0.0f;
			this.horizontalRotation = 0.0f;
			this.verticalRotation = 0.0f;
		}

		/// <summary>
		/// The base local pose is cached once so that each frame's offsets are added to it rather
		/// than piling up on the previous frame's result.
		/// </summary>
		private void Awake ()
		{
			this.vehicleController = GetComponentInParent<VehicleController> ();
			this.vehicleStandardInput = GetComponentInParent<VehicleStandardInput> ();
			this.playerCar = GetComponentInParent<PlayerCar> ();

			this.cameraLocalPosition = cameraPoint.localPosition;
			this.cameraLocalRotation = cameraPoint.localEulerAngles;
		}

		private void Update ()
		{
			// With no PlayerCar in the parents, nothing is updated. This also keeps the later code
			// away from the playerCar and vehicleController references.
			if (this.playerCar != null) {
				UpdateIndicators ();

				if (CarInterior.MouseLook) {
					ProcessMouseInput ();
				} else {
					// The input step only sets targets. ProcessLook must run next to move the
					// current angles before UpdateViewDynamics writes them to the camera.
					ProcessLookInput ();
				}
				ProcessLook ();

				UpdateViewDynamics ();
				UpdateSteeringWheel ();
				UpdateTachometer ();
			}
		}

		private void OnEnable ()
		{
			// The GUI tachometer is hidden while the interior is active and shown again in
			// OnDisable, so the on-screen and in-car gauges do not appear together.
			Game.Core.CoreController.Instance.gameplay.gameplayGUI.TachometerEnabled = false;
		}

		private void OnDisable ()
		{
			Game.Core.CoreController.Instance.gameplay.gameplayGUI.TachometerEnabled = true;
		}

		private void UpdateIndicators()
		{
			CarLights lights = playerCar.carLights;
			if (lights != null) {
                if (this.leftIndicator != null && this.rightIndicator != null) {
                    // When IndicatorsNowOn is false, both lamps use the off material. When it is
                    // true, the lamps follow IndicatorsState, and any other state leaves the
                    // materials as they were.
                    if (lights.IndicatorsNowOn)
                    {
                        if (lights.IndicatorsState == CarIndicatorsState.Left)
                        {
                            this.leftIndicator.material = this.indicatorOn;
                            this.rightIndicator.material = this.indicatorOff;
                        }
                        else if (lights.IndicatorsState == CarIndicatorsState.Right)
                        {
                            this.leftIndicator.material = this.indicatorOff;
                            this.rightIndicator.material = this.indicatorOn;
                        }
                        else if (lights.IndicatorsState == CarIndicatorsState.Both)
                        {
                            this.leftIndicator.material = this.indicatorOn;
                            this.rightIndicator.material = this.indicatorOn;
                        }
                    }
                    else
                    {
                        this.leftIndicator.material = this.indicatorOff;
                        this.rightIndicator.material = this.indicatorOff;
                    }
                }
			}
		}

		private void UpdateViewDynamics ()
		{
			float speed = vehicleController.speed;
			// Speeds within ±0.01 count as stopped, so the shift rules below treat a resting car
			// as neither moving forward nor reversing.
			if (speed > -0.01f && speed < 0.01f) {
				speed = 0.0f;
			}

			// Steering past ±0.1 tilts the view by 3 degrees toward the turn; inside that dead
			// zone it returns to 0.
			if (vehicleController.steerInput < -0.1f) {
				this.targetCameraRotation = -3.0f;
			} else if (vehicleController.steerInput > 0.1f) {
				this.targetCameraRotation = 3.0f;
			} else {
				this.targetCameraRotation = 0.0f;
			}
			// Lerp with deltaTime*2 closes a share of the remaining gap each frame. At 60 fps that
			// is about 3.3%, which gives a soft ease-out.
			this.currentCameraRotation = Mathf.Lerp (this.currentCameraRotation, this.targetCameraRotation, Time.deltaTime * 2.0f);
			// Yaw combines the steering tilt with the look angle, and pitch comes only from the
			// look angle. Both are added to the cached base rotation.
			this.cameraPoint.localEulerAngles = this.cameraLocalRotation + new Vector3 (this.verticalRotation, this.currentCameraRotation + this.horizontalRotation, 0.0f);

			// Accelerating in the direction of travel moves the camera 0.02 back along local Z.
			// Braking or handbraking while moving moves it 0.02 the other way. At rest, or with no
			// input, the shift is 0.
			if (vehicleController.throttleInput > 0.1f && speed > 0.0f) {
				this.targetCameraShift = -0.02f;
			} else if (vehicleController.throttleInput < -0.1f && speed < 0.0f) {
				this.targetCameraShift = 0.02f;
			} else if (vehicleController.brakeInput > 0.1f || vehicleController.handbrakeInput > 0.1f) {
				if (speed > 0.0f) {
					this.targetCameraShift = 0.02f;
				} else if (speed < 0.0f) {
					this.targetCameraShift = -0.02f;
				} else {
					this.targetCameraShift = 0.0f;
				}
			} else {
				this.targetCameraShift = 0.0f;
			}

			this.currentCameraShift = Mathf.Lerp (this.currentCameraShift, this.targetCameraShift, Time.deltaTime * 2.0f);
			this.cameraPoint.localPosition = this.cameraLocalPosition + new Vector3 (0.0f, 0.0f, this.currentCameraShift);
		}

		private void ProcessLookInput ()
		{
			// LookLeft wins when both buttons are held. Releasing them returns the target to 0, so
			// the view swings back.
			if (Input.GetButton ("LookLeft")) {
				this.targetHorizontalRotation = -60.0f;
			} else if (Input.GetButton ("LookRight")) {
				this.targetHorizontalRotation = 60.0f;
			} else {
				this.targetHorizontalRotation = 0.0f;
			}
		}

		private void ProcessMouseInput ()
		{
			// While GUI windows are open, the look targets and the winker clicks are frozen, so
			// clicking in menus does not turn the view or signal.
			if (Game.Core.CoreController.Instance.gameplay.gameplayGUI.IsWindowsDisplayed) {
				return;
			}
            ProcessMouseIndicators();

            float horizontalMouseSensitivity = 0.3f;
			float horizontalMove = Input.GetAxis ("Mouse X") * horizontalMouseSensitivity * Game.Utils.MouseUtils.PlatformSensitivityMultiplier;
			this.targetHorizontalRotation += horizontalMove;

			float verticalMouseSensitivity = 0.3f;
			float verticalMove = Input.GetAxis ("Mouse Y") * verticalMouseSensitivity * Game.Utils.MouseUtils.PlatformSensitivityMultiplier;
			// The value is subtracted because moving the mouse up should pitch the view up, which
			// is a negative Euler X.
			this.targetVerticalRotation -= verticalMove;

			// Clamping the targets keeps mouse look within ±60 degrees of yaw and ±25 degrees of
			// pitch.
			if (this.targetHorizontalRotation > 60.0f) {
				this.targetHorizontalRotation = 60.0f;
			}
			if (this.targetHorizontalRotation < -60.0f) {
				this.targetHorizontalRotation = -60.0f;
			}

			if (this.targetVerticalRotation > 25.0f) {
				this.targetVerticalRotation = 25.0f;
			}
			if (this.targetVerticalRotation < -25.0f) {
				this.targetVerticalRotation = -25.0f;
			}
		}

		private void ProcessLook ()
		{
			float multiplier = 10.0f;
			// Mouse look follows twice as fast as button look, at 10 versus 5 per second.
			if (!CarInterior.MouseLook) {
				multiplier = 5.0f;
			}
			this.verticalRotation = Mathf.Lerp (this.verticalRotation, this.targetVerticalRotation, Time.deltaTime * multiplier);
			this.horizontalRotation = Mathf.Lerp (this.horizontalRotation, this.targetHorizontalRotation, Time.deltaTime * multiplier);
		}

		private void ProcessMouseIndicators()
        {
            // GetMouseButtonDown fires only on the frame of the press, so holding a button toggles
            // the winker once.
            if (Input.GetMouseButtonDown(0))
            {
				this.playerCar.LeftWinker ();
			}
			if (Input.GetMouseButtonDown(1))
            {
				this.playerCar.RightWinker ();
			}
        }

        private void UpdateSteeringWheel ()
		{
			// A steerInput of 1 turns the wheel by half of SteerAngleRange, and -1 turns it the
			// same amount the other way.
			float steeringAngle = Core.Settings.SteerAngleRange * 0.5f;
			float steeringAngleTarget = vehicleController.steerInput * steeringAngle;

			this.steeringWheel.localEulerAngles = new Vector3 (0.0f, steeringAngleTarget, 0.0f);
		}

		private void UpdateTachometer ()
		{
			//calculate speed
			float speed = this.playerCar.ComputedSpeed * PlayerCar.MsToKmh;

			// calculate engine force
			float rpm = this.playerCar.VehicleAudio.simulatedEngineRpm;
			float gear = this.playerCar.VehicleAudio.simulatedGear;

			// Reversing gives a negative speed. It is made positive so the speed needle never goes
			// below its rest position.
			if (speed < 0.0f) {
				speed *= -1.0f;
			}

            //engine
            Vector3 originalEulerAngles = otackomer.localEulerAngles;
            // The needle angle is -(rpm*0.044+4). For example, 3000 rpm gives -136 degrees about
            // local Z.
            Vector3 newEulerAngles = new Vector3(originalEulerAngles.x, originalEulerAngles.y, -(rpm * 0.044f + 4));
            otackomer.localEulerAngles = newEulerAngles;

            //speed
            originalEulerAngles = tachometer.localEulerAngles;
            // otackomer shows rpm, while tachometer shows speed as -(kmh*1.1+4). For example, 100
            // km/h gives -114 degrees.
            newEulerAngles = new Vector3(originalEulerAngles.x, originalEulerAngles.y, -(speed * 1.1f + 4));
			tachometer.localEulerAngles = newEulerAngles;
		}
	}
}
