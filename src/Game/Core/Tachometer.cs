/*
 * Drives the HUD speedometer from the assigned player car. Each frame it shows the absolute speed
 * converted with PlayerCar.MsToKmh and turns the needle one degree per unit of that value. The
 * highlighter comes on when the car's speeding level is above 1. Setting PlayerCar also hands the
 * car's lights to the indicator component.
 */
using UnityEngine;
using UnityEngine.UI;
using Game.TrafficSimulator;

namespace Game.Core
{
	public class Tachometer : MonoBehaviour 
	{
		// nastaveni v editoru
		public Text speedText;
		public RectTransform pointer;

		// referencni promene
		private PlayerCar playerCar;

		// cache
		private HUDCircularHighlighter highlighter;
		private TachometerIndicators indicators;



		public PlayerCar PlayerCar 
		{
			get { return playerCar; }
			set {
				playerCar = value;
				if (playerCar != null) {
					// Only a non-null car updates the indicators, so clearing the car leaves the
					// previous lights assigned there.
					indicators.CarLights = playerCar.carLights;
				}
				speedText.text = "0";
			}
		}


		// Update is called once per frame
		void Update () 
		{
			if (playerCar != null)
			{
				// Abs makes reversing read as positive; e.g. if ComputedSpeed is -5 and MsToKmh is
				// 3.6, the text reads 18.
				float speed = Mathf.Round(Mathf.Abs(playerCar.ComputedSpeed) * PlayerCar.MsToKmh);
				speedText.text = speed + "";

				Quaternion rotation = pointer.rotation;
				// A negative z angle turns the needle clockwise by the displayed value, e.g. 50
				// gives -50 degrees.
				rotation.eulerAngles = new Vector3(0.0f, 0.0f, -speed);
				pointer.rotation = rotation;

				// Speeding levels 0 and 1 leave the highlight off.
				if (playerCar.SpeedingLevel <= 1) {
					highlighter.Active = false;
				}
				else {
					highlighter.Active = true; 
				}
			}
		}


		void Start () 
		{
			speedText.text = "0";
			Quaternion rotation = pointer.rotation;
			rotation.eulerAngles = new Vector3(0.0f, 0.0f, 0f);
			pointer.rotation = rotation;
		}


		private void Awake () {
			// Both components are looked up on this same object; the PlayerCar setter and Update
			// use them.
			highlighter = GetComponent<HUDCircularHighlighter>();
			indicators = GetComponent<TachometerIndicators>();
		}
	}
}
