/*
 * Periodically recycles simulator cars that drift outside a circular area by warping them onto a
 * road edge at the opposite side of that area. Init must run before any property or activation is
 * used, because the culler it creates backs the center, radius and safe-zone properties and
 * DoCulling reads the simulator. Setting CullingTarget to a non-null transform switches the
 * component on, and each pass re-centers the circle on that target. Update runs a pass every 0.1
 * to 0.2 seconds, and a pass warps at most one car.
 */
using System;
using UnityEngine;
using Game.Traffic;

namespace Game.TrafficSimulator {
	public class CarsAreaCulling : MonoBehaviour {
    
		private Simulator simulator;

		private CircularAreaCuller areaCuller;

		private bool isActive;
		
		private float lockCounter;
		private float lockInterval;

		Transform cullingTarget;


		// defaultni stav
		public CarsAreaCulling () {
		}


		public void Init (Simulator simulator) {
			
			this.simulator = simulator;

			// Radius 100 and safe zone 30 give full certainty inside 100 units and none beyond
			// 130.
			areaCuller = new CircularAreaCuller (100f, 30f);

			ResetLockCounter ();
			
		}

		public Transform CullingTarget {
			get {
				return cullingTarget;
			}
			set {

				if (cullingTarget != value) {

					cullingTarget = value;

					if (cullingTarget == null) {
						Active = false;
					} else {
						Active = true;
					}

				}
			}

		}

		public Vector3 CullingCenter {
			get {
				return areaCuller.Center;
			}
			set {
				areaCuller.Center = value;
			}
		}

		public float CullingRadius {
			get {
				return areaCuller.Radius;
			}
			set {
				areaCuller.Radius = value;
			}
		}

		public float CullingSafeZone {
			get {
				return areaCuller.SafeZone;
			}
			set {
				areaCuller.SafeZone = value;
			}
		}

		public bool Active {
			get {
				return isActive;
			}
			set {

				if (isActive != value) {
				
					isActive = value;

					if (isActive) {
						Activate ();
					} else {
						Deactivate ();
					}

				}

			}
		}

		
		void Update () {

			if (isActive) {
				
				lockCounter = lockCounter + Time.deltaTime;
				
				if (lockCounter >= lockInterval) {
					DoCulling ();
					ResetLockCounter ();
				}
				
			}

		}
		
		
		
		private void ResetLockCounter () {
			lockCounter = 0f;
			// The random interval staggers passes over frames instead of running them at a fixed
			// rate.
			lockInterval = UnityEngine.Random.Range (0.1f, 0.2f);
		}
		
		
		
		private void DoCulling () {
			
			if (simulator.Cars == null) return;
			
			// Je-li definovan culling target, nastavim jeho polohu jako stred
			if (cullingTarget != null) {
				areaCuller.Center = cullingTarget.position;
			}
			
			
			// The index is advanced before its first use, so with 5 cars and a start of 4 the
			// first car checked is index 0, then 1, and so on; each car is visited once per pass.
			int iStart = UnityEngine.Random.Range (0, simulator.Cars.Count);
			
			for (int i = 0; i < simulator.Cars.Count; i ++) {
				
				iStart = iStart + 1;
				
				if (iStart >= simulator.Cars.Count) {
					iStart = 0;
				}
				
				
				if (simulator.Cars [iStart].WarpLocked) {
					continue;
				}
				
				
				Vector3 point = (simulator.Cars [iStart]).transform.position;
				
				
				// Pokud jsem nasel bod mimo maximalni vzdalenost, zkusim jej presunout k cili
				float probability = areaCuller.GetPointProbability (point);
				
				// Cars inside the radius get probability 1 and are never warped. For example, a
				// car 115 units away gets (16900 − 13225) / 6900 ≈ 0.53, so it is warped about 47%
				// of the time.
				if (probability < 1) {
					
					// random
					float randomVal = UnityEngine.Random.Range (0f, 1f);
					
					if (randomVal > probability) {
						// Do targetu
						if (WarpCar (simulator.Cars [iStart])) {
							
							// A warped car is locked longer (2 to 4 s) so it is not immediately
							// re-culled from its new spot.
							simulator.Cars [iStart].LockWarp (UnityEngine.Random.Range (2f, 4f));
							
							// vysedl jsem z metody, protoze se zde meni pole aut v prubehu
							// metoda je volana opakovane, takze problem nevadi
							return;
							
						}	
					}
					
				}
				
				// Cars that were not warped, including failed warps, are locked for 0.8 to 1.6 s,
				// spreading checks across passes.
				simulator.Cars [iStart].LockWarp (UnityEngine.Random.Range (0.8f, 1.6f));
				
			}
			
		}
		
		
		
		
		// Vycentruje auto na polohu dordani, kde tedy zmeni prislusnost ke grafu a posune jej do resene polohy
		// povedlo-li se vse, bude vracet true, jinak false
		private bool WarpCar (AICar car) {
			
			float edgeDistance;
			
			Vector3 oldPosition = (car).transform.position;
			Vector3 carDirection = car.ComputedDirection;
			
			Edge targetEdge = areaCuller.OppositeBorderEdge (simulator.TrafficModel.Graph, oldPosition, carDirection, out edgeDistance);
			
			if (targetEdge == null) {
				return false;
			}
			
			
			// The warp is refused if any car already stands within 10 units of the target point on
			// the edge.
			if (!IsAreaClear (targetEdge, edgeDistance, 10)) {
				return false;
			}
			
			
			car.WarpTo (targetEdge, edgeDistance);
			car.SetRandomBodyColor ();
			
			return true;
		}
		
		
		private bool IsAreaClear (Edge edge, float edgeDistance, float radius)  {

			Vector3 position = edge.LengthPoint (edgeDistance);
			
			// Comparing squared distances avoids a square root; radius 10 compares against 100.
			float radiusSquared = radius * radius;
			
			for (int i = 0; i < simulator.Cars.Count; i ++) {
				
				float dist = (position - simulator.Cars[i].transform.position).sqrMagnitude;

				if (dist <= radiusSquared) {
					return false;
				}
			}
			
			return true;
			
		}
		
		
		// metody pro aktivaci a deaktivaci culleru

		private void Activate () {

		}

		private void Deactivate () {

		}

	}


}
