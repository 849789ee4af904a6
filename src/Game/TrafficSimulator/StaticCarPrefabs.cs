/*
 * Holds three groups of static car prefabs and spawns an active copy of a random prefab from the
 * requested group.
 */
using UnityEngine;
using System;

namespace Game.TrafficSimulator
{
	public class StaticCarPrefabs : MonoBehaviour 
	{
		#region Static

		public static int Group0Weight = 10;
		public static int Group1Weight = 5;
		public static int Group2Weight = 2;
		
		#endregion

		#region Fields

		public StaticCarModel[] group0;
		public StaticCarModel[] group1;
		public StaticCarModel[] group2;

		#endregion

		public StaticCarModel InstantiateRandomStaticCar(int groupIndex)
		{
			StaticCarModel[] group = null;
			// Any index other than 0, 1 or 2 leaves group null, so the method returns null, as it
			// does for an empty group.
			switch(groupIndex)
			{
				case 0: group = group0; break;
				case 1: group = group1; break;
				case 2: group = group2; break;
			}

			if(group == null || group.Length == 0)
			{
				return null;
			}

			StaticCarModel prefab = group[UnityEngine.Random.Range(0, group.Length)];
			StaticCarModel staticCar = (StaticCarModel) Instantiate(prefab);
			// Restores the prefab's name in place of Unity's "(Clone)" suffix;
			// StaticCarRandomColor matches this name against configured car types.
			staticCar.name = prefab.name;
			staticCar.gameObject.SetActive(true);
			
			return staticCar;
		}



	}

}
