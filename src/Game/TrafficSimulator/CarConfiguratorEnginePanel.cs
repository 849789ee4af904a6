/*
 * Edits the car's handling in one panel. Init copies the Rigidbody mass and the
 * VehicleController's drive, brake, aero, steering and assist settings into fields, sliders and
 * toggles, and Apply writes them back in the same pairing. The brake and the handbrake each have a
 * single limit field whose meaning follows the selected mode: it holds the ratio limit in Ratio
 * mode and the slip limit otherwise. Apply needs the car stored by Init and overwrites every
 * listed setting whether or not it was edited.
 */
using EVP;
using UnityEngine;
using UnityEngine.UI;

namespace Game.TrafficSimulator
{
	public class CarConfiguratorEnginePanel:MonoBehaviour
	{
		public CarConfiguratorValuePanel carWeight;
		public CarConfiguratorSliderPanel tireFriction;
		public CarConfiguratorSliderPanel antiRoll;
		public CarConfiguratorSliderPanel maxSteerAngle;
		public CarConfiguratorValuePanel aeroDrag;
		public CarConfiguratorValuePanel aeroDownForce;
		public CarConfiguratorValuePanel aeroAppPointOffset;
		public CarConfiguratorValuePanel maxSpeedForward;
		public CarConfiguratorValuePanel maxSpeedReverse;
		public CarConfiguratorValuePanel maxDriveForce;
		public CarConfiguratorValuePanel maxDriveSlip;
		public CarConfiguratorValuePanel driveForceToMaxSlip;
		public CarConfiguratorSliderPanel forceCurveShape;
		public CarConfiguratorValuePanel maxBrakeForce;
		public CarConfiguratorValuePanel brakeForceToMaxSlip;
		public CarConfiguratorBrakeModePanel brakeMode;
		public CarConfiguratorValuePanel maxBrake;		
		public CarConfiguratorBrakeModePanel handbrakeMode;		
		public CarConfiguratorValuePanel maxHandbrake;
		public Toggle tcEnabled;
		public CarConfiguratorSliderPanel tcRatio;
		public Toggle absEnabled;
		public CarConfiguratorSliderPanel absRatio;
		public Toggle espEnabled;
		public CarConfiguratorSliderPanel espRatio;
		
		private PlayerCar playerCar;

		public void Init(PlayerCar playerCar)
		{
			this.playerCar = playerCar;

			var rigidbody = playerCar.GetComponent<Rigidbody>();

			// Mass lives on the Rigidbody, not the controller, so it is read and written
			// separately.
			carWeight.Value = rigidbody.mass;

			var vehicleController = playerCar.GetComponent<VehicleController>();

			tireFriction.Value = vehicleController.tireFriction;
			antiRoll.Value = vehicleController.antiRoll;
			maxSteerAngle.Value = vehicleController.maxSteerAngle;
			aeroDrag.Value = vehicleController.aeroDrag;
			aeroDownForce.Value = vehicleController.aeroDownforce;
			aeroAppPointOffset.Value = vehicleController.aeroAppPointOffset;
			maxSpeedForward.Value = vehicleController.maxSpeedForward;
			maxSpeedReverse.Value = vehicleController.maxSpeedReverse;
			maxDriveForce.Value = vehicleController.maxDriveForce;
			maxDriveSlip.Value = vehicleController.maxDriveSlip;
			driveForceToMaxSlip.Value = vehicleController.driveForceToMaxSlip;
			forceCurveShape.Value = vehicleController.forceCurveShape;
			maxBrakeForce.Value = vehicleController.maxBrakeForce;
		    brakeForceToMaxSlip.Value = vehicleController.brakeForceToMaxSlip;
			brakeMode.Value = vehicleController.brakeMode;

			// Only the limit for the current mode is shown; the other one stays untouched on the
			// controller.
			if (vehicleController.brakeMode == VehicleController.BrakeMode.Ratio)
			{
				maxBrake.Value = vehicleController.maxBrakeRatio;
			}
			else
			{
				maxBrake.Value = vehicleController.maxBrakeSlip;
			}

			handbrakeMode.Value = vehicleController.handbrakeMode;

			if (vehicleController.handbrakeMode == VehicleController.BrakeMode.Ratio)
			{
				maxHandbrake.Value = vehicleController.maxHandbrakeRatio;
			}
			else
			{
				maxHandbrake.Value = vehicleController.maxHandbrakeSlip;
			}
			
			tcEnabled.isOn = vehicleController.tcEnabled;
			tcRatio.Value = vehicleController.tcRatio;

			absEnabled.isOn = vehicleController.absEnabled;
			absRatio.Value = vehicleController.absRatio;

			espEnabled.isOn = vehicleController.espEnabled;
			espRatio.Value = vehicleController.espRatio;
		}

		public void Apply()
		{
			var rigidbody = playerCar.GetComponent<Rigidbody>();

			// Value panels read 0 from unparsable text, so a blank weight field sets the mass to
			// 0.
			rigidbody.mass = carWeight.Value;

			var vehicleController = playerCar.GetComponent<VehicleController>();

			vehicleController.tireFriction = tireFriction.Value;
			vehicleController.antiRoll = antiRoll.Value;
			vehicleController.maxSteerAngle = maxSteerAngle.Value;
			vehicleController.aeroDrag = aeroDrag.Value;
			vehicleController.aeroDownforce = aeroDownForce.Value;
			vehicleController.aeroAppPointOffset = aeroAppPointOffset.Value;
			vehicleController.maxSpeedForward = maxSpeedForward.Value;
			vehicleController.maxSpeedReverse = maxSpeedReverse.Value;
			vehicleController.maxDriveForce = maxDriveForce.Value;
			vehicleController.maxDriveSlip = maxDriveSlip.Value;
			vehicleController.driveForceToMaxSlip = driveForceToMaxSlip.Value;
			vehicleController.forceCurveShape = forceCurveShape.Value;
			vehicleController.maxBrakeForce = maxBrakeForce.Value;
		    vehicleController.brakeForceToMaxSlip = brakeForceToMaxSlip.Value;
			// The mode is written before the branch below, so the limit goes to whichever mode is
			// now selected. For example, in Ratio mode with 0.8 shown, switching the toggles to
			// Slip and applying sets maxBrakeSlip to 0.8 and leaves maxBrakeRatio as it was.
			vehicleController.brakeMode = brakeMode.Value;

			if (vehicleController.brakeMode == VehicleController.BrakeMode.Ratio)
			{
				vehicleController.maxBrakeRatio = maxBrake.Value;
			}
			else
			{
				vehicleController.maxBrakeSlip = maxBrake.Value;
			}

			vehicleController.handbrakeMode = handbrakeMode.Value;

			// The brake rule holds here too: the handbrake limit field goes to the ratio or slip
			// limit of the newly selected handbrake mode.
			if (vehicleController.handbrakeMode == VehicleController.BrakeMode.Ratio)
			{				
				vehicleController.maxHandbrakeRatio = maxHandbrake.Value;
			}
			else
			{				
				vehicleController.maxHandbrakeSlip = maxHandbrake.Value;
			}

			// Each assist's toggle and ratio slider are separate, so the ratio is kept and written
			// even while the assist is off.
			vehicleController.tcEnabled = tcEnabled.isOn;
			vehicleController.tcRatio = tcRatio.Value;

			vehicleController.absEnabled = absEnabled.isOn;
			vehicleController.absRatio = absRatio.Value;

			vehicleController.espEnabled = espEnabled.isOn;
			vehicleController.espRatio = espRatio.Value;

		}
	}
}
