/*
 * Shows a bulb as lit or unlit by swapping the renderer's material; the material changes only when
 * On actually changes, and Start always begins with the unlit one.
 */
using UnityEngine;

namespace Game.TrafficSimulator
{ 
	public class TrafficLightsBulb : MonoBehaviour 
	{
		#region Variables

		public Material lightsOff;
		public Material lightsOn;

		private bool on = false;
		public bool On
		{
			get
			{
				return on;
			}
			set
			{
				if(on == value)
				{
					return;
				}
				on = value;
				ApplyOn();
			}
		}

		#endregion

		#region Unity

		void Start()
		{
			//apply turned off bulb material
			GetComponent<Renderer>().material = lightsOff;
		}

		#endregion

		#region Private

		private void ApplyOn()
		{
			if(on)
			{
				GetComponent<Renderer>().material = lightsOn;
			}
			else
			{
				GetComponent<Renderer>().material = lightsOff;
			}
		}

		#endregion
	}

}
