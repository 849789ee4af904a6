/*
 * Exposes a numeric input field as a float: each read parses the current text and gives 0 when it
 * cannot, and each write replaces the text.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Game.TrafficSimulator
{
	public class CarConfiguratorValuePanel:MonoBehaviour
	{
		public InputField input;

		private float value = 0;

		public float Value
		{
			get
			{
			    float valueFloat = 0;

				try
				{
					valueFloat = float.Parse(input.text);
				}
				catch (Exception)
				{ 					
					valueFloat = 0;
				}

				return valueFloat;			
			}
			set {
				input.text = value + string.Empty;
			}
		}
	}
}
