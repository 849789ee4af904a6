/*
 * Shows car light state by switching GameObjects on and off. Each light has an optional single
 * light object, which is activated only when LightsQuality is Medium or High and the cached
 * quality level is above 1. Each light also has paired on and off group arrays, and the off group
 * always gets the opposite of the on group. Stop lights also tint the tail and stop renderers, and
 * changing LightsQuality switches every single light object off and then reapplies all current
 * states, so the objects match the new quality.
 */
using UnityEngine;

namespace Game.TrafficSimulator
{
    public class ComplexCarLights : CarLights
	{
		public static Color HighIntensityColor = new Color(1f, 1f, 1f);
		public static Color LowIntensityColor = new Color(0.5f, 0.5f, 0.5f);

		public GameObject lightsLeftIndicator;
		public GameObject lightsRightIndicator;
		public GameObject lightsStop;
		public GameObject lightsReversing;
		public GameObject lightsHead;
		public GameObject lightsTail;
		public GameObject lightsFog;
		public GameObject lightsSpotHead;

		public GameObject[] groupLeftIndicatorOn;
		public GameObject[] groupLeftIndicatorOff;

		public GameObject[] groupRightIndicatorOn;
		public GameObject[] groupRightIndicatorOff;

		public GameObject[] groupStopLightsOn;
		public GameObject[] groupStopLightsOff;

		public GameObject[] groupReversingLightsOn;
		public GameObject[] groupReversingLightsOff;

		public GameObject[] groupFogLightsOn;
		public GameObject[] groupFogLightsOff;

		public GameObject[] groupHeadLightsOn;
		public GameObject[] groupHeadLightsOff;

		public GameObject[] groupTailLightsOn;
		public GameObject[] groupTailLightsOff;

		public Renderer[] rendererTailStopLights;

		int qualityLevel = -1;
		/// <summary>
		/// QualitySettings is read only on first use, so later changes to the quality level are not
		/// picked up by this component.
		/// </summary>
		int QualityLevel
		{
			get {
				if( qualityLevel == -1 )
					qualityLevel = QualitySettings.GetQualityLevel();

				return qualityLevel;
			}
		}

        /// <summary>
        /// At Low quality, or at a level of 1 or below, the single stop object is left alone, and
        /// ApplyLightsQuality has already switched it off.
        /// </summary>
        protected override void ApplyStopLights(bool newValue, bool oldValue)
		{
			if (lightsStop != null)
            {
				if (LightsQuality == CarLightsQuality.Medium || LightsQuality == CarLightsQuality.High)
                { 
					if(QualityLevel > 1)
						lightsStop.SetActive(newValue);
				}
			}

			SetGroupActive (groupStopLightsOn, groupStopLightsOff, newValue);

			// Braking brightens the tail and stop renderers to white, and releasing dims them to
			// half grey.
			SetRenderersIntensity(rendererTailStopLights, newValue);
		}

        protected override void ApplyReversingLights(bool newValue, bool oldValue)
		{
			if (lightsReversing != null)
            {
				if (LightsQuality == CarLightsQuality.Medium || LightsQuality == CarLightsQuality.High)
                {
					if(QualityLevel > 1)
						lightsReversing.SetActive(newValue);
				}
			}
			
			SetGroupActive (groupReversingLightsOn, groupReversingLightsOff, newValue);
		}

		/// <summary>
		/// CarLightsState values other than Off, On, MainBeamHeadlights and Daytime leave the
		/// lights untouched, and On and MainBeamHeadlights are shown identically.
		/// </summary>
		protected override void ApplyLightsState(CarLightsState newValue, CarLightsState oldValue)
        {
			if (newValue == CarLightsState.Off) 
            {
				SetLightsOff();
			} 
            else if (newValue == CarLightsState.On || newValue == CarLightsState.MainBeamHeadlights) 
            {
				SetLightsOn();
			} 
            else if (newValue == CarLightsState.Daytime) 
            {
				SetLightsDaytime();
			}
		}

        protected override void ApplyLightsQuality(CarLightsQuality newValue, CarLightsQuality oldValue)
        {
			if (lightsLeftIndicator != null)
				lightsLeftIndicator.SetActive(false);
			if (lightsRightIndicator != null)
				lightsRightIndicator.SetActive(false);

			if (lightsStop != null)
				lightsStop.SetActive(false);

			if (lightsReversing != null)
				lightsReversing.SetActive(false);

			if (lightsHead != null)
				lightsHead.SetActive(false);
			if (lightsTail != null)
				lightsTail.SetActive(false);
			if (lightsFog != null)
				lightsFog.SetActive(false);
			if (lightsSpotHead != null)
				lightsSpotHead.SetActive(false);

			// The current values are reapplied with new equal to old, so the hooks rebuild every
			// light under the new quality.
			ApplyStopLights (StopLightsOn, StopLightsOn);
			ApplyReversingLights (ReversingLightsOn, ReversingLightsOn);
			ApplyLightsState (LightsState, LightsState);
			FlashIndicators (IndicatorsNowOn, IndicatorsState);
		}

        /// <summary>
        /// Every listed indicator case sets both sides, so switching from Left to Right turns the
        /// left side off, while unlisted states change nothing.
        /// </summary>
        protected override void FlashIndicators(bool on, CarIndicatorsState indicatorsState)
        {
			switch (indicatorsState) 
            {
				case CarIndicatorsState.Off:
					SetLeftIndicators(false);
					SetRightIndicators(false);
					break;
				case CarIndicatorsState.Both:
					SetLeftIndicators(on);
					SetRightIndicators(on);
					break;
				case CarIndicatorsState.Left:
					SetLeftIndicators(on);
					SetRightIndicators(false);
					break;
				case CarIndicatorsState.Right:
					SetLeftIndicators(false);
					SetRightIndicators(on);
					break;
			}
		}

		void SetLeftIndicators (bool on)
        {
			if (lightsLeftIndicator != null)
            {
				if (LightsQuality == CarLightsQuality.Medium || LightsQuality == CarLightsQuality.High)
                {
					if(QualityLevel > 1)
						lightsLeftIndicator.SetActive(on);
				}
			}

			SetGroupActive (groupLeftIndicatorOn, groupLeftIndicatorOff, on);
		}

		void SetRightIndicators (bool on)
        {
			if (lightsRightIndicator != null)
            {
				if (LightsQuality == CarLightsQuality.Medium || LightsQuality == CarLightsQuality.High)
                {
					if(QualityLevel > 1)
						lightsRightIndicator.SetActive(on);
				}
			}

			SetGroupActive (groupRightIndicatorOn, groupRightIndicatorOff, on);
		}

		void SetLightsOff ()
        {
			if (lightsFog != null)
				lightsFog.SetActive(false);
			if (lightsHead != null)
				lightsHead.SetActive (false);
			if (lightsSpotHead != null)
				lightsSpotHead.SetActive (false);
			if (lightsTail != null)
				lightsTail.SetActive (false);
			
			SetGroupActive (groupFogLightsOn, groupFogLightsOff, false);
			SetGroupActive (groupHeadLightsOn, groupHeadLightsOff, false);
			SetGroupActive (groupTailLightsOn, groupTailLightsOff, false);
		}
		
		/// <summary>
		/// High quality adds the tail and spot head objects, Medium adds only the spot head, and
		/// Low adds neither. Fog is switched off and the head and tail groups on.
		/// </summary>
		void SetLightsOn ()
        {

			if (lightsFog != null)
				lightsFog.SetActive(false);	

			if (LightsQuality == CarLightsQuality.High)
            {
				if( QualityLevel > 1)
				{
					if (lightsTail != null)
						lightsTail.SetActive(true);
					
					if (lightsSpotHead != null)
						lightsSpotHead.SetActive(true);
				}
			}
			else if (LightsQuality == CarLightsQuality.Medium)
            {
				if (QualityLevel > 1 && lightsSpotHead != null)
					lightsSpotHead.SetActive(true);
			}

			SetGroupActive (groupFogLightsOn, groupFogLightsOff, false);
			SetGroupActive (groupHeadLightsOn, groupHeadLightsOff, true);
			SetGroupActive (groupTailLightsOn, groupTailLightsOff, true);
		}
		
		/// <summary>
		/// Matches SetLightsOn for the groups but turns the spot head object off and shows the tail
		/// object only at High quality.
		/// </summary>
		void SetLightsDaytime ()
        {

			if (lightsSpotHead != null)
				lightsSpotHead.SetActive(false);
			if (lightsFog != null)
				lightsFog.SetActive(false);

			if (LightsQuality == CarLightsQuality.High && QualityLevel > 1)
            {
				if (lightsTail != null)
					lightsTail.SetActive(true);
			}

			SetGroupActive (groupFogLightsOn, groupFogLightsOff, false);
			SetGroupActive (groupHeadLightsOn, groupHeadLightsOff, true);
			SetGroupActive (groupTailLightsOn, groupTailLightsOff, true);
		}

		public void SetRenderersIntensity(Renderer[] renderers, bool highIntensity)
		{
			if (highIntensity) {
				SetRenderersColor (renderers, HighIntensityColor);
			} else {
				SetRenderersColor (renderers, LowIntensityColor);
			}
		}

		public void SetRenderersColor(Renderer[] renderers, Color color)
		{
			if (renderers != null)
			{
				for(int i=0; i<renderers.Length;i++)
				{

					// Renderer.material gives each renderer its own material instance, so the
					// color change does not reach other renderers that share the original
					// material.
					renderers[i].material.color = color;
				}
			}
		}

		/// <summary>
		/// The off group always receives the opposite state of the on group.
		/// </summary>
		public void SetGroupActive(GameObject[] groupOn, GameObject[] groupOff, bool active)
		{
			SetGroupActive (groupOn, active);
			SetGroupActive (groupOff, !active);
		}

		/// <summary>
		/// A null group is skipped, but a null element inside it throws.
		/// </summary>
		public void SetGroupActive(GameObject[] group, bool active)
		{
			if (group != null)
			{
				for(int i=0; i<group.Length;i++)
				{
					group[i].SetActive(active);
				}
			}
		}
	}
}
