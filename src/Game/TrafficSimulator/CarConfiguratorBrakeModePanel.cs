/*
 * Shows a brake mode as a pair of toggles. It reads as Ratio exactly when the ratio toggle is on,
 * else Slip, and setting any non-Ratio mode turns the slip toggle on.
 */
using EVP;
using UnityEngine;
using UnityEngine.UI;

namespace Game.TrafficSimulator
{
	public class CarConfiguratorBrakeModePanel:MonoBehaviour
	{
		public Toggle ratioToggle;
		public Toggle slipToggle;

		public VehicleController.BrakeMode Value
		{
			get
			{
				if (ratioToggle.isOn)
				{
					return VehicleController.BrakeMode.Ratio;
				}
				else
				{
					return VehicleController.BrakeMode.Slip;
				}
			}
			set
			{
				if (value == VehicleController.BrakeMode.Ratio)
				{
					ratioToggle.isOn = true;
					slipToggle.isOn = false;
				}
				else
				{
					ratioToggle.isOn = false;
					slipToggle.isOn = true;
				}
			}
		}
	}
}
