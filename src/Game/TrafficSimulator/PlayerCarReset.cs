/*
 * Resets the player car after it has had no wheel on the ground for two seconds. It snaps the car
 * to the nearest road edge when the traffic graph has edges, and otherwise rights it in place.
 */
using Game.Core;
using UnityEngine;

namespace Game.TrafficSimulator
{
	public class PlayerCarReset: MonoBehaviour
	{
		private PlayerCar playerCar;

		private EVP.VehicleController vehicleController;

		private bool invoking = false;
		private float resetDelay = 2.0f;

		private void Awake()
		{
			playerCar = GetComponent<PlayerCar>();

			vehicleController = GetComponent<EVP.VehicleController>();
		}

		private void Update()
		{
			if (vehicleController.wheelData != null)
			{
				int groundedWheelsCount = 0;
				for (int i = 0; i < vehicleController.wheelData.Length; i++)
				{
					if (vehicleController.wheelData[i].grounded)
					{
						groundedWheelsCount++;
					}
				}
				if (groundedWheelsCount == 0)
				{
					if(!invoking)
					{
						// The invoking flag stops the timer from being rescheduled each frame, and
						// any grounded wheel cancels it.
						Invoke("ResetCar", resetDelay);
						invoking = true;
					}
				}
				else
				{
					if(invoking)
					{
						CancelInvoke();
						invoking = false;
					}
				}
			}
		}

		private void ResetCar()
		{
			invoking = false;
			var model = CoreController.Instance.simulator.TrafficModel;

			if (model != null &&
			    model.Graph != null &&
			    model.Graph.Edges != null &&
			    model.Graph.Edges.Count > 0)
			{
				playerCar.ResetToNearestEdge(true);
			}
			else
			{
				// Keeps position and yaw only, so pitch and roll are dropped.
				playerCar.ResetTo(playerCar.transform.position, playerCar.transform.rotation.eulerAngles.y, true);

			}
		}
	}	
}
