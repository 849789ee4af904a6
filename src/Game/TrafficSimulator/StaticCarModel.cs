/*
 * Marks a spawned static car, records the spot it occupies, and forwards color changes to the
 * StaticCarRandomColor component fetched in Awake.
 */
using UnityEngine;

namespace Game.TrafficSimulator
{ 
	public class StaticCarModel : MonoBehaviour 
	{
		#region Variables

		private StaticCarRandomColor staticCarRandomColor;

		public StaticCar Position { get; set; }
		
		#endregion

		public void RandomizeColor()
		{
			staticCarRandomColor.InitColor();
		}

		#region Unity

		void Awake()
		{
			staticCarRandomColor = GetComponent<StaticCarRandomColor>();
		}

		#endregion
	}

}
