/*
 * Shows indicator blinking by toggling two arrays of GameObjects. The other light hooks keep the
 * empty base versions, so stop, reversing and head lights show nothing here.
 */
using UnityEngine;

namespace Game.TrafficSimulator
{
    public class SimpleCarLights : CarLights
	{
		public GameObject[] leftIndicators;
		public GameObject[] rightIndicators;

        protected override void FlashIndicators(bool on, CarIndicatorsState indicatorsState)
        {
			if (indicatorsState == CarIndicatorsState.Off) 
            {
				SetLeftIndicators(false);
				SetRightIndicators(false);
			} 
            else 
            { 
				// Left and Right touch only their own side and leave the other side as it was,
				// while Both drives the two sides together.
				if (indicatorsState == CarIndicatorsState.Left || indicatorsState == CarIndicatorsState.Both)
					SetLeftIndicators(on);

				if (indicatorsState == CarIndicatorsState.Right || indicatorsState == CarIndicatorsState.Both)
					SetRightIndicators(on);
			}
		}

		void SetLeftIndicators (bool on)
        {
			if (leftIndicators != null) 
            {
				for (int i = 0; i < leftIndicators.Length; i++) 
                {
					leftIndicators [i].SetActive (on);
				}
			}
		}

		void SetRightIndicators (bool on)
        {
			if (rightIndicators != null) 
            {
				for (int i = 0; i < rightIndicators.Length; i++) 
                {
					rightIndicators [i].SetActive (on);
				}
			}
		}
	}
}
