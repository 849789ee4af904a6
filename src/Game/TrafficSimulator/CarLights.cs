/*
 * Holds a car's light and indicator state and forwards each change to overridable hooks that
 * subclasses use to show it. Property setters act only when the value changes and pass both the
 * new and old values, while Start pushes the initial values once with new and old equal. Indicator
 * blinking, delayed switch-off and timed disabling all run through Unity's name-based Invoke calls
 * on this component, so each method cancels the timers it would otherwise conflict with.
 */
using UnityEngine;
using Game.Core;


namespace Game.TrafficSimulator
{
	public class CarLights : MonoBehaviour {
		public const float IndicatorsInterval = 0.5f;
        public const float IndicatorsDeactivationDelay = 1.0f;

		CarLightsState lightsState;
		CarIndicatorsState indicatorsState;
		bool indicatorsNowActive;
		CarLightsQuality lightsQuality;
		bool stopLightsOn;
		bool reversingLightsOn;
		bool indicatorsDisabled;

		/// <summary>
		/// CancelInvoke with no name stops every pending timer here, including blinking, and the
		/// disabled flag is cleared before DeactivateIndicators because the IndicatorsState setter
		/// ignores writes while disabled.
		/// </summary>
		public void Reset()
		{
            CancelInvoke();
            indicatorsDisabled = false;

            DeactivateIndicators();
        }

        public bool IsPlayeCarLighs
        {
            get
            {
                // The component is looked up on each call, so every blink tick of SwitchIndicators
                // repeats the search.
                return GetComponent<PlayerCar>() != null;
            }
        }

        public bool StopLightsOn { 
			get {
				return stopLightsOn;
			} 
			set {
				if( stopLightsOn != value )
				{
					stopLightsOn = value;

					ApplyStopLights(stopLightsOn, !stopLightsOn);
				}
			} 
		}

		public bool ReversingLightsOn { 
			get {
				return reversingLightsOn;
			} 
			set {
				if( reversingLightsOn != value )
				{
					reversingLightsOn = value;

					ApplyReversingLights(reversingLightsOn, !reversingLightsOn);
				}
			} 
		}
		
		public CarIndicatorsState IndicatorsState { 
			get {
				return indicatorsState;
			} 
			set {
				if( indicatorsState != value && !indicatorsDisabled )
				{
					// A new indicator state cancels any pending delayed switch-off from
					// DeactivateIndicatorsDelayed.
					CancelInvoke ("DeactivateIndicators");

					CarIndicatorsState oldIndicatorsState = indicatorsState;
					indicatorsState = value;

					ApplyIndicatorsState(indicatorsState, oldIndicatorsState);
				}
			} 
		}

        public CarLightsState LightsState
        { 
			get {
				return lightsState;
			} 
			set {
				if( lightsState != value )
				{
					CarLightsState oldLightsState = lightsState;
					lightsState = value;

					ApplyLightsState(lightsState, oldLightsState);
				}
			} 
		}

		public CarLightsQuality LightsQuality { 
			get {
				return lightsQuality;
			} 
			set {
				if( lightsQuality != value )
				{
					CarLightsQuality oldLightsQuality = lightsQuality;
					lightsQuality = value;

					ApplyLightsQuality(lightsQuality, oldLightsQuality);
				}
			} 
		}

		/// <summary>
		/// The indicators are turned off before the flag is set, since the setter would drop the
		/// Off write afterwards. A time of zero or less leaves them disabled until EnableIndicators
		/// or Reset is called.
		/// </summary>
		public void DisableIndicators(float time)
		{
			CancelInvoke("EnableIndicators");

			DeactivateIndicators();
			indicatorsDisabled = true;

			if(time>0)
				Invoke("EnableIndicators", time);
		}

		public void EnableIndicators()
		{
			indicatorsDisabled = false;
		}

		public void DeactivateIndicators()
        {
			IndicatorsState = CarIndicatorsState.Off;
		}

        /// <summary>
        /// Restarts a one-second timer, so repeated calls keep pushing the switch-off back.
        /// </summary>
        public void DeactivateIndicatorsDelayed()
        {
            CancelInvoke("DeactivateIndicators");
            Invoke("DeactivateIndicators", IndicatorsDeactivationDelay);
        }

		public bool IndicatorsNowOn
		{
			get
			{
				return indicatorsNowActive;
			}
		}

		protected virtual void Start()
		{
			ApplyStopLights(stopLightsOn, stopLightsOn);
			ApplyReversingLights(reversingLightsOn, reversingLightsOn);
			ApplyLightsState (lightsState, lightsState);
			ApplyLightsQuality (lightsQuality, lightsQuality);

			FlashIndicators(false, CarIndicatorsState.Off);
		}

		protected virtual void ApplyStopLights(bool newValue, bool oldValue)
        {
        }

		protected virtual void ApplyReversingLights(bool newValue, bool oldValue)
        {
        }

		protected virtual void ApplyLightsState(CarLightsState newValue, CarLightsState oldValue)
        {
		}

		protected virtual void ApplyLightsQuality(CarLightsQuality newValue, CarLightsQuality oldValue)
        {
		}

		protected virtual void FlashIndicators(bool on, CarIndicatorsState indicatorsState)
        {
		}

		void ApplyIndicatorsState(CarIndicatorsState newValue, CarIndicatorsState oldValue)
        {
			CancelInvoke("SwitchIndicators");

			if( newValue == CarIndicatorsState.Off )
			{
				indicatorsNowActive = false;
				FlashIndicators (false, CarIndicatorsState.Off);
			}
			else
			{
				// Starting from false makes the first tick, which fires immediately, switch the
				// lights on, and they then toggle every 0.5 seconds.
				indicatorsNowActive = false;

				InvokeRepeating ("SwitchIndicators", 0f, IndicatorsInterval); 
			}
		}

		void SwitchIndicators()
		{
			indicatorsNowActive = !indicatorsNowActive;
			FlashIndicators (indicatorsNowActive, indicatorsState);
            // Only the player's car plays the tick sounds.
            if (IsPlayeCarLighs)
            {
                if (IndicatorsNowOn)
                {
                    AudioController.PlayIndicatorOn();
                }
                else
                {
                    AudioController.PlayIndicatorOff();
                }
            }
        }
    }
}
