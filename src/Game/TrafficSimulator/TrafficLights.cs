/*
 * Drives a three-bulb traffic light through the TrafficLightsState values. Every change of State
 * goes through ApplyState, which switches the bulbs, copies the state into requestedState and
 * cancels any pending Invoke. GoRed and GoGreen pass through Orange or OrangeRed for a fixed delay
 * when an orange bulb exists, then finish with a delayed call. An edit to requestedState, for
 * example in the Inspector, is picked up by Update and applied like any other state change.
 */
using UnityEngine;
using Game.Traffic;

namespace Game.TrafficSimulator
{
	public class TrafficLights : MonoBehaviour 
	{
		#region Variables

		public const float OrangeFlashingInterval = 0.5f;
		public const float GreenToRedDelay = 2.0f;
		public const float RedToGreenDelay = 1.0f;

		public TrafficLightsState requestedState;
		public TrafficLightsBulb redBulb;
		public TrafficLightsBulb orangeBulb;
		public TrafficLightsBulb greenBulb;

		/// <summary>
		/// Negative means no id is assigned; GenerateUniqueId fills it in.
		/// </summary>
		public int id = -1;
		private TrafficLightsState state;
		public TrafficLightsState State
		{
			get
			{
				return state;
			}
			set
			{
				if(state == value)
				{
					return;
				}
				state = value;
				ApplyState();
			}
		}

		#endregion

		#region Proprties

		/// <summary>
		/// Keeps the current id when it is non-negative and held by exactly one light, returning
		/// false; otherwise assigns one more than the highest id found and returns true. The count
		/// includes this light when the search returns it, so if this light and one other both hold
		/// 3 and 3 is the highest id, the count is 2 and this light takes 4.
		/// </summary>
		public bool GenerateUniqueId()
		{
			TrafficLights[] lights = FindObjectsOfType<TrafficLights>();
			if(lights == null)
			{
				id = -1;
				return false;
			}

			//search id
			int existingIdCount = 0;
			int maxId = -1;
			for(int i=0; i<lights.Length; i++)
			{
				if(id >= 0 && lights[i].id == id)
				{
					existingIdCount++;
				}

				if(lights[i].id > maxId)
				{
					maxId = lights[i].id;
				}
			}

			//keep our id if it is valid and unique
			if(id >= 0 && existingIdCount == 1)
			{
				return false;
			}

			//generate new id
			id = maxId+1;
			return true;
		}

		#endregion

		#region Public methods

		public void GoRed()
		{
			if(State == TrafficLightsState.Green && HasOrange)
			{
				State = TrafficLightsState.Orange;
				// The Invoke comes after the state change because ApplyState cancels pending
				// invokes; in the other order the delayed switch to red would be lost.
				Invoke("FinishGoRed", GreenToRedDelay);
			}
			else
			{
				State = TrafficLightsState.Red;
			}
		}

		public void GoGreen()
		{
			if(State == TrafficLightsState.Red && HasOrange)
			{
				State = TrafficLightsState.OrangeRed;
				Invoke("FinishGoGreen", RedToGreenDelay);
			}
			else
			{
				State = TrafficLightsState.Green;
			}
		}

		public void TurnOff()
		{
			State = TrafficLightsState.TurnedOff;
		}

		public void FlashOrange()
		{
			State = TrafficLightsState.FlashingOrange;
		}

		public bool HasRed
		{
			get
			{
				return redBulb != null;
			}
		}

		public bool HasOrange
		{
			get
			{
				return orangeBulb != null;
			}
		}

		public bool HasGreen
		{
			get
			{
				return greenBulb != null;
			}
		}
		#endregion

		#region Unity

		void Start()
		{
			// Assigns the field directly and applies it, so the bulbs are set even when the
			// requested state equals the default.
			state = requestedState;
			ApplyState();
		}

		void Update()
		{
			if(state != requestedState) State = requestedState;
		}

		#endregion

		#region Private

		private void ApplyState()
		{
			requestedState = state;
			CancelInvoke();

			switch(state)
			{
				case TrafficLightsState.TurnedOff:

					if(redBulb != null) redBulb.On = false;
					if(orangeBulb != null) orangeBulb.On = false;
					if(greenBulb != null) greenBulb.On = false;
					break;

				case TrafficLightsState.Red:

					if(redBulb != null) redBulb.On = true;
					if(orangeBulb != null) orangeBulb.On = false;
					if(greenBulb != null) greenBulb.On = false;
					break;
			
				case TrafficLightsState.Orange:

					if(redBulb != null) redBulb.On = false;
					if(orangeBulb != null) orangeBulb.On = true;
					if(greenBulb != null) greenBulb.On = false;
					break;
				
				
				case TrafficLightsState.Green:

					if(redBulb != null) redBulb.On = false;
					if(orangeBulb != null) orangeBulb.On = false;
					if(greenBulb != null) greenBulb.On = true;
					break;

				case TrafficLightsState.OrangeRed:

					if(redBulb != null) redBulb.On = true;
					if(orangeBulb != null) orangeBulb.On = true;
					if(greenBulb != null) greenBulb.On = false;
					break;

				case TrafficLightsState.FlashingOrange:
					if(redBulb != null) redBulb.On = false;
					if(orangeBulb != null) orangeBulb.On = true;
					if(greenBulb != null) greenBulb.On = false;
					InvokeRepeating("SwitchFlashingOrange", OrangeFlashingInterval, OrangeFlashingInterval);
					break;
			}
		}

		private void SwitchFlashingOrange()
		{
			if(orangeBulb != null)
			{
				orangeBulb.On = !orangeBulb.On;
			}
		}

		private void FinishGoRed()
		{
			State = TrafficLightsState.Red;
		}

		private void FinishGoGreen()
		{
			State = TrafficLightsState.Green;
		}

		#endregion
	}


}
