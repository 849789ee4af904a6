/*
 * Keeps a pool of static parked cars spread over the StaticCar spots found in the scene. Setting
 * Profile removes every car and spawns a fresh set from the profile's per-group counts. While
 * culling is active, Update checks at random intervals of 0.4 to 0.8 seconds for cars farther from
 * the target than the culling radius and moves them to free spots in a ring nearer to it. A car
 * and its spot reference each other through Position and Car, and a non-null Car is what marks a
 * spot as taken.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game.TrafficSimulator
{
	public class StaticCarsController : MonoBehaviour 
	{
		#region Variables

		public StaticCarPrefabs staticCarPrefabs;

		private bool isActive;
		private float cullingRadius = 150;
		private float lockCounter = 0;
		private float lockInterval;
		private Transform cullingTarget = null;

		private List<StaticCarModel> cars;
		private List<StaticCar> positions;
		
		private string profile = string.Empty;
		public string Profile
		{
			get
			{
				return profile;
			}
			set
			{
				if(profile == value)
				{
					return;
				}

				// RemoveAllCars clears profile, so the new value must be assigned after it.
				RemoveAllCars();
				profile = value;

				SimulatorCarsProfile groupCarsCount = new SimulatorCarsProfile(profile);
				for(int i=0; i<groupCarsCount.Layers.Count; i++)
				{				
					int group = groupCarsCount.Layers[i].Layer;
					int count = groupCarsCount.Layers[i].Cars;

					for(int c=0; c<count; c++)
					{

						// Once every spot is taken, the rest of this layer's count is skipped
						// rather than spawned.
						if(GetFreePositions().Count > 0)
						{
							StaticCarModel staticCar = staticCarPrefabs.InstantiateRandomStaticCar(group);
							if(staticCar != null)
							{
								staticCar.RandomizeColor();
								AddCar(staticCar);
							}
						}
					}
				}
			}
		}

		#endregion
	
		#region Public

		public void RemoveAllCars()
		{
			profile = string.Empty;
			// Spots are cleared before the cars are destroyed so no spot keeps a reference to a
			// destroyed car.
			for(int i=0; i<positions.Count; i++)
			{
				positions[i].Car = null;
			}
			for(int i=0; i<cars.Count; i++)
			{
				Destroy(cars[i].gameObject);
			}
			cars = new List<StaticCarModel>();
		}

		public bool AddCar(StaticCarModel car)
		{
			if(car == null)
			{
				return false;
			}

			// Returns false without placing the car when it is null or no spot is free; otherwise
			// picks a random free spot and links both sides.
			List<StaticCar> freePositions = GetFreePositions();
			StaticCar staticCar = GetRandomPosition(freePositions);
			if(staticCar == null)
			{
				return false;
			}

			staticCar.Car = car;
			car.Position = staticCar;
			cars.Add(car);
			
			return true;
		}

		public Transform CullingTarget
		{
			get
			{
				return cullingTarget;
			}
			set
			{
				// Setting a non-null target turns culling on and setting null turns it off.
				if(cullingTarget != value)
				{
					cullingTarget = value;
					if(cullingTarget == null)
					{
						Active = false;
					}
					else
					{
						Active = true;
					}
				}
			}
		}

		public float CullingRadius
		{
			get
			{
				return cullingRadius;
			}
			set
			{
				cullingRadius = value;
			}
		}

		public bool Active
		{
			get
			{
				return isActive;
			}
			set
			{
				if(isActive != value)
				{
					isActive = value;
				}
			}
		}

		#endregion

		#region Unity

		void Awake()
		{
			ResetLockCounter();

			// Every StaticCar in the scene becomes a spot, and the staticCarBox on each is
			// destroyed.
			StaticCar[] staticCars = FindObjectsOfType<StaticCar>();
			positions = new List<StaticCar>(staticCars);
			for(int i=0; i<positions.Count; i++)
			{
                Destroy(positions[i].staticCarBox);
                positions[i].staticCarBox = null;
            }
			cars = new List<StaticCarModel>();
		}

		void Update()
		{
			if(isActive)
			{
				// Culling runs once per interval rather than every frame, and a new interval is
				// drawn after each run.
				lockCounter += Time.deltaTime;
				if(lockCounter >= lockInterval)
				{
					DoCulling();
					ResetLockCounter();
				}
			}
		}

		#endregion

		#region Private

		void ResetLockCounter()
		{
			lockCounter = 0;
			lockInterval = UnityEngine.Random.Range(0.4f, 0.8f);
		}

		void DoCulling()
		{
			// Squared distances are compared; with the default radius of 150 a car is moved once
			// its squared distance exceeds 22500.
			float cradius = cullingRadius*cullingRadius;
			for(int i=0; i<cars.Count; i++)
			{
				float sqrDistance = (cullingTarget.position - cars[i].transform.position).sqrMagnitude;
				if(sqrDistance > cradius)
				{
					WarpCar(cars[i]);
				}
			}
		}

		bool WarpCar(StaticCarModel car)
		{
			// Only free spots between half the radius and the full radius qualify, 75 to 150 units
			// with the default; if none exists the car stays put and false is returned.
			List<StaticCar> freePositions = GetFreePositions(cullingTarget.position, cullingRadius, cullingRadius*0.5f);
			if(freePositions == null || freePositions.Count == 0)
			{
				return false;
			}

			StaticCar position = freePositions[UnityEngine.Random.Range(0, freePositions.Count)];

			//clear previous car position
			car.Position.Car = null;

			//update car position
			position.Car = car;
			car.Position = position;
			car.RandomizeColor();

			return true;
		}

		private List<StaticCar> GetFreePositions()
		{
			List<StaticCar> freePositions = new List<StaticCar>();
			for(int i=0; i<positions.Count; i++)
			{
				if(positions[i].Car == null)
				{
					freePositions.Add(positions[i]);
				}
			}
			return freePositions;
		}

		private List<StaticCar> GetFreePositions(Vector3 center, float radius, float minRadius)
		{
			List<StaticCar> freePositions = new List<StaticCar>();
			float sqrRadius = radius*radius;
			float sqrMinRadius = minRadius*minRadius;

			for(int i=0; i<positions.Count; i++)
			{
				if(positions[i].Car == null)
				{
					float distance = (positions[i].transform.position - center).sqrMagnitude;
					if(distance <= sqrRadius && distance >= sqrMinRadius)
					{
						freePositions.Add(positions[i]);
					}
				}
			}
			return freePositions;
		}

		private StaticCar GetRandomPosition(List<StaticCar> positions)
		{
			if(positions == null || positions.Count == 0)
			{
				return null;
			}
			return positions[UnityEngine.Random.Range(0, positions.Count)];
		}

		#endregion
	}

}
