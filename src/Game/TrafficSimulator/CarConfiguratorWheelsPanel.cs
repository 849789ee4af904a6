/*
 * Routes the car's wheels to the four wheel editors by collider GameObject name: WheelFL, WheelFR,
 * WheelRL or WheelRR. Wheels with other names get no editor, and Apply pushes all four editors
 * back.
 */
using EVP;
using UnityEngine;

namespace Game.TrafficSimulator
{
	public class CarConfiguratorWheelsPanel:MonoBehaviour
	{
		public CarConfiguratorWheelConfig frontLeftWheelConfig;
		public CarConfiguratorWheelConfig frontRightWheelConfig;
		public CarConfiguratorWheelConfig rearLeftWheelConfig;
		public CarConfiguratorWheelConfig rearRightWheelConfig;

		public void Init(PlayerCar playerCar)
		{
			var wheels = playerCar.gameObject.GetComponent<VehicleController>().wheels;

			for (int i = 0; i < wheels.Length; i++)
			{
				// If two wheels share a name, the later one in the array wins that editor.
				switch(wheels[i].wheelCollider.name)
				{
					case "WheelFL":
						frontLeftWheelConfig.Init(wheels[i]);
					break;
					case "WheelFR":
						frontRightWheelConfig.Init(wheels[i]);
					break;
					case "WheelRL":
						rearLeftWheelConfig.Init(wheels[i]);
					break;
					case "WheelRR":
						rearRightWheelConfig.Init(wheels[i]);
					break;
					default:
					break;
				}
			}
		}

		public void Apply()
		{
			frontLeftWheelConfig.Apply();
			frontRightWheelConfig.Apply();
			rearLeftWheelConfig.Apply();
			rearRightWheelConfig.Apply();
		}
	}
}
