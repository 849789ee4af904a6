/*
 * Mirrors a car's turn indicators on two HUD arrows. Each frame, while a CarLights is assigned,
 * the arrows follow IndicatorsNowOn and IndicatorsState. Both are hidden when the lights are off
 * or none are assigned.
 */
using UnityEngine;
using UnityEngine.UI;
using Game.TrafficSimulator;

namespace Game.Core
{
	public class TachometerIndicators : MonoBehaviour
	{
		// objekty z editoru
		public Image leftIdicator;
		public Image rightIdicator;



		private CarLights carLights;


		public CarLights CarLights {
			get { return carLights; }
			set {
				carLights = value;
				// Only a null assignment hides the arrows here; a new non-null source takes effect
				// on the next Update.
				if (carLights == null) {
					leftIdicator.gameObject.SetActive(false);
					rightIdicator.gameObject.SetActive(false);
				}
			}
		}

		
		// Update is called once per frame
		void Update () {
			if (carLights != null) {
				// When IndicatorsNowOn is false both arrows are hidden whatever the state.
				if (carLights.IndicatorsNowOn) {
					if (carLights.IndicatorsState == CarIndicatorsState.Left) {
						leftIdicator.gameObject.SetActive(true);
						rightIdicator.gameObject.SetActive(false);
					}
					else if (carLights.IndicatorsState == CarIndicatorsState.Right) {
						leftIdicator.gameObject.SetActive(false);
						rightIdicator.gameObject.SetActive(true);
					}
					else if (carLights.IndicatorsState == CarIndicatorsState.Both) {
						leftIdicator.gameObject.SetActive(true);
						rightIdicator.gameObject.SetActive(true);
					}
				}
				else {
					leftIdicator.gameObject.SetActive(false);
					rightIdicator.gameObject.SetActive(false);
				}
			}
		}


		/// <summary>
		/// Arrows start hidden until assigned lights report them on.
		/// </summary>
		public void Awake () {
			leftIdicator.gameObject.SetActive(false);
			rightIdicator.gameObject.SetActive(false);
		}
	}
}
