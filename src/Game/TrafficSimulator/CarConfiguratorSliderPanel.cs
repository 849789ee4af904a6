/*
 * Keeps a slider and a text field in step over one float. Slider moves round to three decimals and
 * rewrite the text, while typed text is parsed, clamped to the slider range and pushed into the
 * slider.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Game.TrafficSimulator
{
	public class CarConfiguratorSliderPanel:MonoBehaviour
	{
		public Slider slider;
		public InputField input;

		private float value = 0;
		private bool inputLocked = false;
		private bool sliderLocked = false;

		public float Value
		{
			get {
				return value;
			}
			set {
				this.value = value;
				input.text = this.value + string.Empty;
			}
		}

		public void SliderValueChanged(float value)
		{
			// Rounds to three decimals: 0.12345 becomes 123.45, rounds to 123, and ends as 0.123.
			value = Mathf.Round(value * 1000)/1000;
			this.value = value;
			// The lock makes the text handlers skip the change this code causes.
			inputLocked = true;
			input.text = this.value + string.Empty;
			inputLocked = false;
		}
		public void InputValueChanged(string value)
		{
			if (inputLocked)
			{
				return;
			}

			float valueFloat = 0;

			try
			{
				valueFloat = float.Parse(input.text);
			}
			catch (Exception)
			{ 
				valueFloat = 0;
			}

			if (valueFloat < slider.minValue)
			{
				valueFloat = slider.minValue;
			}
			
			if (valueFloat > slider.maxValue)
			{
				valueFloat = slider.maxValue;
			}

			this.value = valueFloat;
			slider.value = valueFloat;

		}

		/// <summary>
		/// The text is also rewritten to the clamped value, so typing 5 with a maximum of 1 leaves
		/// 1 shown. Empty text gives 0, which is then clamped to the minimum.
		/// </summary>
		public void InputValueEnd(string value)
		{
			if (inputLocked)
			{
				return;
			}
			float valueFloat = 0;

			try
			{
				valueFloat = float.Parse(input.text);
			}
			catch (Exception)
			{ 
				valueFloat = 0;
			}
			
			if (valueFloat < slider.minValue)
			{
				valueFloat = slider.minValue;
			}
			
			if (valueFloat > slider.maxValue)
			{
				valueFloat = slider.maxValue;
			}

			this.value = valueFloat;
			inputLocked = true;			
			input.text = this.value + string.Empty;
			inputLocked = false;
			slider.value = valueFloat;			
			
		}

	}
}
