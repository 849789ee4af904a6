/*
 * A parking spot in the scene that holds one static car; assigning Car moves that car under this
 * spot, resets its local position and rotation, stops its rigidbody and may flip it.
 */
using UnityEngine;

namespace Game.TrafficSimulator
{ 

	public class StaticCar : MonoBehaviour 
	{

		#region Variables

		public static float randomMove = 0.4f;
		public static float randomAngle = 10;

		public GameObject staticCarBox;
		public bool enableRandomFlip = true;

		private StaticCarModel car;
		public StaticCarModel Car
		{
			get
			{
				return car;
			}
			set
			{
				car = value;
				if(car != null)
				{
					car.GetComponent<Rigidbody>().velocity = Vector3.zero;
					car.transform.SetParent(gameObject.transform, false);
					car.transform.localPosition = Vector3.zero;
					car.transform.localRotation = Quaternion.identity;
					car.GetComponent<Rigidbody>().velocity = Vector3.zero;
					AlignCar();
				}
			}
		}

		#endregion

		private void AlignCar()
		{
			// Random.Range with int bounds excludes the upper one, so this yields 0 or 1 and the
			// car is turned 180 degrees with even odds.
			if(enableRandomFlip && Random.Range(0, 2) == 1) 
			{
				car.transform.Rotate(car.transform.up, 180);
			}
		}

	}

}
