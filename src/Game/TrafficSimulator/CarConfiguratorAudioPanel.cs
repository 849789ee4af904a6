/*
 * Mirrors the sixteen engine sound settings of the car's VehicleAudio component in value panels.
 * Init copies each setting into its field, and Apply writes the fields back in the same pairing.
 * Value panels read their text on demand, so a field left unparsable is written to the car as 0.
 */
using EVP;
using UnityEngine;

namespace Game.TrafficSimulator
{
	public class CarConfiguratorAudioPanel:MonoBehaviour
	{
		public CarConfiguratorValuePanel idleRpm;		
		public CarConfiguratorValuePanel idlePitch;
		public CarConfiguratorValuePanel idleVolume;
		public CarConfiguratorValuePanel maxRpm;		
		public CarConfiguratorValuePanel maxPitch;
		public CarConfiguratorValuePanel maxVolume;
		public CarConfiguratorValuePanel throttleRpmBoost;
		public CarConfiguratorValuePanel throttleVolumeBoost;
		public CarConfiguratorValuePanel wheelsToEngineRatio;
		public CarConfiguratorValuePanel gears;
		public CarConfiguratorValuePanel gearDownRpm;
		public CarConfiguratorValuePanel gearUpRpm;
		public CarConfiguratorValuePanel gearUpRpmRate;
		public CarConfiguratorValuePanel gearDownRpmRate;
		public CarConfiguratorValuePanel volumeChangeRateUp;
		public CarConfiguratorValuePanel volumeChangeRateDown;

		private PlayerCar playerCar;

		/// <summary>
		/// This must run before Apply, which uses the car stored here.
		/// </summary>
		public void Init(PlayerCar playerCar)
		{
			this.playerCar = playerCar;

			var vehicleAudio = playerCar.GetComponent<VehicleAudio>();

			idleRpm.Value = vehicleAudio.engine.idleRpm;
			idlePitch.Value = vehicleAudio.engine.idlePitch;
			idleVolume.Value = vehicleAudio.engine.idleVolume;
			maxRpm.Value = vehicleAudio.engine.maxRpm;
			maxPitch.Value = vehicleAudio.engine.maxPitch;
			maxVolume.Value = vehicleAudio.engine.maxVolume;
			throttleRpmBoost.Value = vehicleAudio.engine.throttleRpmBoost;
			throttleVolumeBoost.Value = vehicleAudio.engine.throttleVolumeBoost;
			wheelsToEngineRatio.Value = vehicleAudio.engine.wheelsToEngineRatio;
			// The gear count is shown as a float here and turned back into an int by Apply.
			gears.Value = vehicleAudio.engine.gears;
			gearDownRpm.Value = vehicleAudio.engine.gearDownRpm;
			gearUpRpm.Value = vehicleAudio.engine.gearUpRpm;
			gearUpRpmRate.Value = vehicleAudio.engine.gearUpRpmRate;
			gearDownRpmRate.Value = vehicleAudio.engine.gearDownRpmRate;
			volumeChangeRateUp.Value = vehicleAudio.engine.volumeChangeRateUp;
			volumeChangeRateDown.Value = vehicleAudio.engine.volumeChangeRateDown;
		}

		public void Apply()
		{
			// Every value is written whether edited or not, so Apply also undoes any change made
			// to these audio settings elsewhere since the last Init.
			var vehicleAudio = playerCar.GetComponent<VehicleAudio>();

			vehicleAudio.engine.idleRpm = idleRpm.Value;			
			vehicleAudio.engine.idlePitch = idlePitch.Value;
			vehicleAudio.engine.idleVolume = idleVolume.Value;
			vehicleAudio.engine.maxRpm = maxRpm.Value;			
			vehicleAudio.engine.maxPitch = maxPitch.Value;
			vehicleAudio.engine.maxVolume = maxVolume.Value;
			vehicleAudio.engine.throttleRpmBoost =throttleRpmBoost.Value;
			vehicleAudio.engine.throttleVolumeBoost = throttleVolumeBoost.Value;
			vehicleAudio.engine.wheelsToEngineRatio = wheelsToEngineRatio.Value;
			// The cast truncates toward zero, so an entry of 4.7 sets 4 gears and 0.9 sets 0.
			vehicleAudio.engine.gears = (int)gears.Value;
			vehicleAudio.engine.gearDownRpm = gearDownRpm.Value;
			vehicleAudio.engine.gearUpRpm = gearUpRpm.Value;
			vehicleAudio.engine.gearUpRpmRate = gearUpRpmRate.Value;
			vehicleAudio.engine.gearDownRpmRate = gearDownRpmRate.Value;
			vehicleAudio.engine.volumeChangeRateUp = volumeChangeRateUp.Value;
			vehicleAudio.engine.volumeChangeRateDown = volumeChangeRateDown.Value;
		}
	}
}
