/*
 * Holds engine-audio tuning values and moves them between XML and a player car's EVP.VehicleAudio
 * engine settings. Deserialize reads each value from a child element of the same name, and
 * Serialize writes those names in the same order, so its output can be read back.
 * InitFromPlayerCar copies the values from a car, and ApplyToPlayerCar pushes them onto one. A
 * full round trip runs from a car through InitFromPlayerCar and Serialize to text, then through
 * Deserialize and ApplyToPlayerCar back onto a car.
 */
using UnityEngine;
using System.Xml;
using System.Globalization;
using System.Text;

using Game.TrafficSimulator;
using Game.Utils;

namespace Game.Core
{
	public class CarSimulationAudioConfig
	{
		public float idleRpm;
		public float idlePitch;
		public float idleVolume;
		public float maxRpm;
		public float maxPitch;
		public float maxVolume;
		public float throttleRpmBoost;
		public float throttleVolumeBoost;
		public float wheelsToEngineRatio;
		/// <summary>
		/// Stored as a float to match the other values, but applied to the engine as an int,
		/// truncated toward zero, so 4.7 becomes 4 gears.
		/// </summary>
		public float gears;
		public float gearDownRpm;
		public float gearUpRpm;
		public float gearUpRpmRate;
		public float gearDownRpmRate;
		public float volumeChangeRateUp;
		public float volumeChangeRateDown;

		/// <summary>
		/// Every child element must be present, or the lookup returns null and reading InnerText
		/// throws. Numbers are read and written in the invariant culture, so files move between
		/// machines whatever their locales.
		/// </summary>
		public void Deserialize(XmlNode node)
		{
			// Each path selects the first child element with that name under the given node, so
			// the order of elements in the file does not matter. float.Parse throws on text that
			// is not a number.
			idleRpm = float.Parse(node.SelectSingleNode("./IdleRpm").InnerText, CultureInfo.InvariantCulture);
			idlePitch = float.Parse(node.SelectSingleNode("./IdlePitch").InnerText, CultureInfo.InvariantCulture);
			idleVolume = float.Parse(node.SelectSingleNode("./IdleVolume").InnerText, CultureInfo.InvariantCulture);
			maxRpm = float.Parse(node.SelectSingleNode("./MaxRpm").InnerText, CultureInfo.InvariantCulture);
			maxPitch = float.Parse(node.SelectSingleNode("./MaxPitch").InnerText, CultureInfo.InvariantCulture);
			maxVolume = float.Parse(node.SelectSingleNode("./MaxVolume").InnerText, CultureInfo.InvariantCulture);
			throttleRpmBoost = float.Parse(node.SelectSingleNode("./ThrottleRpmBoost").InnerText, CultureInfo.InvariantCulture);
			throttleVolumeBoost = float.Parse(node.SelectSingleNode("./ThrottleVolumeBoost").InnerText, CultureInfo.InvariantCulture);
			wheelsToEngineRatio = float.Parse(node.SelectSingleNode("./WheelsToEngineRatio").InnerText, CultureInfo.InvariantCulture);			
			// Any fractional part read here survives until ApplyToPlayerCar truncates it.
			gears = float.Parse(node.SelectSingleNode("./Gears").InnerText, CultureInfo.InvariantCulture);
			gearDownRpm = float.Parse(node.SelectSingleNode("./GearDownRpm").InnerText, CultureInfo.InvariantCulture);
			gearUpRpm = float.Parse(node.SelectSingleNode("./GearUpRpm").InnerText, CultureInfo.InvariantCulture);
			gearUpRpmRate = float.Parse(node.SelectSingleNode("./GearUpRpmRate").InnerText, CultureInfo.InvariantCulture);
			gearDownRpmRate = float.Parse(node.SelectSingleNode("./GearDownRpmRate").InnerText, CultureInfo.InvariantCulture);
			volumeChangeRateUp = float.Parse(node.SelectSingleNode("./VolumeChangeRateUp").InnerText, CultureInfo.InvariantCulture);
			volumeChangeRateDown = float.Parse(node.SelectSingleNode("./VolumeChangeRateDown").InnerText, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Writes one tag per value at the given indent, using the element names that Deserialize
		/// expects.
		/// </summary>
		public void Serialize(StringBuilder xmlText, int leadingSpaces)
		{
			// Invariant formatting always uses '.' as the decimal separator, matching the
			// invariant parsing in Deserialize.
			XmlUtils.GenerateCustomTag(xmlText, "IdleRpm", idleRpm.ToString(CultureInfo.InvariantCulture), leadingSpaces, false);
			XmlUtils.GenerateCustomTag(xmlText, "IdlePitch", idlePitch.ToString(CultureInfo.InvariantCulture), leadingSpaces, false);
			XmlUtils.GenerateCustomTag(xmlText, "IdleVolume", idleVolume.ToString(CultureInfo.InvariantCulture), leadingSpaces, false);
			XmlUtils.GenerateCustomTag(xmlText, "MaxRpm", maxRpm.ToString(CultureInfo.InvariantCulture), leadingSpaces, false);
			XmlUtils.GenerateCustomTag(xmlText, "MaxPitch", maxPitch.ToString(CultureInfo.InvariantCulture), leadingSpaces, false);
			XmlUtils.GenerateCustomTag(xmlText, "MaxVolume", maxVolume.ToString(CultureInfo.InvariantCulture), leadingSpaces, false);
			XmlUtils.GenerateCustomTag(xmlText, "ThrottleRpmBoost", throttleRpmBoost.ToString(CultureInfo.InvariantCulture), leadingSpaces, false);
			XmlUtils.GenerateCustomTag(xmlText, "ThrottleVolumeBoost", throttleVolumeBoost.ToString(CultureInfo.InvariantCulture), leadingSpaces, false);
			XmlUtils.GenerateCustomTag(xmlText, "WheelsToEngineRatio", wheelsToEngineRatio.ToString(CultureInfo.InvariantCulture), leadingSpaces, false);
			XmlUtils.GenerateCustomTag(xmlText, "Gears", gears.ToString(CultureInfo.InvariantCulture), leadingSpaces, false);
			XmlUtils.GenerateCustomTag(xmlText, "GearDownRpm", gearDownRpm.ToString(CultureInfo.InvariantCulture), leadingSpaces, false);
			XmlUtils.GenerateCustomTag(xmlText, "GearUpRpm", gearUpRpm.ToString(CultureInfo.InvariantCulture), leadingSpaces, false);
			XmlUtils.GenerateCustomTag(xmlText, "GearUpRpmRate", gearUpRpmRate.ToString(CultureInfo.InvariantCulture), leadingSpaces, false);
			XmlUtils.GenerateCustomTag(xmlText, "GearDownRpmRate", gearDownRpmRate.ToString(CultureInfo.InvariantCulture), leadingSpaces, false);
			XmlUtils.GenerateCustomTag(xmlText, "VolumeChangeRateUp", volumeChangeRateUp.ToString(CultureInfo.InvariantCulture), leadingSpaces, false);
			XmlUtils.GenerateCustomTag(xmlText, "VolumeChangeRateDown", volumeChangeRateDown.ToString(CultureInfo.InvariantCulture), leadingSpaces, false);
		}

		/// <summary>
		/// The car must carry an EVP.VehicleAudio component. Every value is copied from its engine
		/// settings.
		/// </summary>
		public void InitFromPlayerCar(PlayerCar playerCar)
		{
			EVP.VehicleAudio vehicleAudio = playerCar.GetComponent<EVP.VehicleAudio>();
			idleRpm = vehicleAudio.engine.idleRpm;
			idlePitch = vehicleAudio.engine.idlePitch;
			idleVolume = vehicleAudio.engine.idleVolume;
			maxRpm = vehicleAudio.engine.maxRpm;
			maxPitch = vehicleAudio.engine.maxPitch;
			maxVolume = vehicleAudio.engine.maxVolume;
			throttleRpmBoost = vehicleAudio.engine.throttleRpmBoost;
			throttleVolumeBoost = vehicleAudio.engine.throttleVolumeBoost;
			wheelsToEngineRatio = vehicleAudio.engine.wheelsToEngineRatio;
			// The engine's integer gear count widens to float here without any loss.
			gears = vehicleAudio.engine.gears;
			gearDownRpm = vehicleAudio.engine.gearDownRpm;
			gearUpRpm = vehicleAudio.engine.gearUpRpm;
			gearUpRpmRate = vehicleAudio.engine.gearUpRpmRate;
			gearDownRpmRate = vehicleAudio.engine.gearDownRpmRate;
			volumeChangeRateUp = vehicleAudio.engine.volumeChangeRateUp;
			volumeChangeRateDown = vehicleAudio.engine.volumeChangeRateDown;
		}

		/// <summary>
		/// Overwrites all sixteen engine settings on the car's EVP.VehicleAudio component, which
		/// the car must carry.
		/// </summary>
		public void ApplyToPlayerCar(PlayerCar playerCar)
		{
			EVP.VehicleAudio vehicleAudio = playerCar.GetComponent<EVP.VehicleAudio>();
			vehicleAudio.engine.idleRpm = idleRpm;
			vehicleAudio.engine.idlePitch = idlePitch;
			vehicleAudio.engine.idleVolume = idleVolume;
			vehicleAudio.engine.maxRpm = maxRpm;
			vehicleAudio.engine.maxPitch = maxPitch;
			vehicleAudio.engine.maxVolume = maxVolume;
			vehicleAudio.engine.throttleRpmBoost = throttleRpmBoost;
			vehicleAudio.engine.throttleVolumeBoost = throttleVolumeBoost;
			vehicleAudio.engine.wheelsToEngineRatio = wheelsToEngineRatio;
			// The cast drops any fraction rather than rounding it, so 3.9 becomes 3.
			vehicleAudio.engine.gears = (int)gears;
			vehicleAudio.engine.gearDownRpm = gearDownRpm;
			vehicleAudio.engine.gearUpRpm = gearUpRpm;
			vehicleAudio.engine.gearUpRpmRate = gearUpRpmRate;
			vehicleAudio.engine.gearDownRpmRate = gearDownRpmRate;
			vehicleAudio.engine.volumeChangeRateUp = volumeChangeRateUp;
			vehicleAudio.engine.volumeChangeRateDown = volumeChangeRateDown;
		}
	}
}
