using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game.TrafficSimulator
{
	public class PlayerAICarDetector : MonoBehaviour
	{
		// Make Debug lines published?
		public static bool						RenderDebugLines = false;
		public static bool						HighlightAICars = false;	// to set highlights at red, etc only used really for testing.....

		public CarDirectSensor					directSensor;
		public LineRenderer						detectorLineRenderer;
		private List <DetectedCar>				detectedCars;

		// Scanning
		private PlayerCar 						playerCar;
		private bool							frozen;
		private float							updateCounter;
		private float							updateInterval;
		private float							scanElapsed;
		/// <summary>
		/// -1 means no car is a possible hit.
		/// </summary>
		private int								collidingCarIndex					= -1;

		// Initialize the AICarDetector
		public void Init (PlayerCar playerCar)
		{
			this.playerCar = playerCar;       // Let this AICarDetector know who the controlling player is.
		}

		#region Public methods

		// Are we frozen?
		public bool Frozen {
			get { return frozen; }
			set { frozen = value; }
		}

		// Returns if an AI car is to our front (a car was detected) and returns the car that is approaching. (Could be used to reduce speed of PC as well!)
		public bool HasCollidingCar ()
		{
			return collidingCarIndex != -1; // Means there is a car close to us
		}

		// Gets the Closest Detected car.
		public DetectedCar GetCollidingCar () { return detectedCars [collidingCarIndex]; }
		public AICar GetCollidingAICar () { return detectedCars [collidingCarIndex].collider.gameObject.GetComponentInParent<AICar> (); }

		#endregion
		#region Private methods

		// Awake is called on start-up
		private void Awake ()
		{
			detectedCars = new List <DetectedCar> ();        
			ResetUpdateCounter ();
		
			// The line renderer is set up only when debug lines are on at Awake. Turning the flag
			// on later uses it without this setup.
			if (RenderDebugLines) {
				// Debug lines of detections for troubleshooting purposes
				detectorLineRenderer.SetWidth (0.1f, 0.1f);
				detectorLineRenderer.SetVertexCount (0);
			}
		}
	
		// ***************************
		// **** AI Scanning code *****
		// ***************************

		// Update the update counter
		private void ResetUpdateCounter ()
		{
			updateCounter = 0;  
			// A random interval between 0.1 and 0.2 seconds spreads scans from many cars across
			// different frames.
			updateInterval = UnityEngine.Random.Range (0.1f, 0.2f);  // each car will scan in every 0.1x or 0.2x seconds.  This is to spread out the scanning across many update frames.
		}
	
		// Update is called for gameplay code
		private void Update ()
		{
			// While frozen, the sensor range, detections and colliding car all keep their last
			// values.
			if (frozen) { return; } // Holds AI in one location!

			// Set the detector range based on the Players car speed
			if (playerCar != null) {       
				// The sensor looks three seconds of travel ahead, for example a speed of 10 gives
				// 30. A speed of 0.5 gives 1.5, which is raised to 3.
				float rayLengthNew = playerCar.ComputedSpeed * 3; // how far ahead to look, based on the speed we are moving
				if (rayLengthNew <= 3) { rayLengthNew = 3; } // Anything less than 3 does not make any sense.
				directSensor.rayLength = rayLengthNew;
			}
		
			// Update car detection and the target car    
			updateCounter += Time.deltaTime;
			if (updateCounter >= updateInterval) {
				// The counter is reset before scanning, so the time spent scanning counts toward
				// the next interval.
				scanElapsed = updateCounter;
				ResetUpdateCounter();
				UpdateDetectedCars (directSensor.DetectCars ());
				CalculateCars ();
			}
		}   
	
		// Updates the given car detection list
		private void UpdateDetectedCars (List <Collider> cars)
		{
			// Set the lost cars
			for (int i = detectedCars.Count - 1; i >= 0; i--) {
				// Every entry is marked invalid first; the next loop marks the ones still detected
				// as valid again, and the last loop removes the rest.
				DetectedCar auxCar = detectedCars [i];
				auxCar.valid = false;
				detectedCars[i]=auxCar;
			}

			// Set the detected cars    
			for (int i = 0; i < cars.Count; i++) {       
				Collider car = cars [i];
				bool carIncluded = false;

				for (int j = 0; j < detectedCars.Count; j++) {
					if (detectedCars [j].collider == car) {
						carIncluded = true;
						DetectedCar detectedCarAux = detectedCars [j];
						detectedCarAux.valid = true;
						detectedCars [j] = detectedCarAux;
						break;
					}
				}

				if (!carIncluded) {
					DetectedCar detectedCar = new DetectedCar (car);
					HighlightDetectedCar (detectedCar);
					detectedCars.Add (detectedCar);
				}
			}

			// Remove the lost cars
			for (int i = detectedCars.Count - 1; i >= 0; i--) {
				if (!detectedCars [i].valid) {                       
					UnhighlightDetectedCar (detectedCars [i]);
					detectedCars.RemoveAt (i);
				}
			}
		}
	
		// Calculates car factors
		private void CalculateCars ()
		{
			// If there are no cars there is no need to continue
			if (detectedCars.Count == 0) {
				if (RenderDebugLines) {
					detectorLineRenderer.SetVertexCount (0);
				}

				// Cleared so the getters never use an index into an empty list.
				collidingCarIndex = -1;
				return;
			}

			// Compute car for each detected car
			float detectedCarDistance = float.MaxValue;
			// The choice is made again on every scan, so an earlier pick never carries over.
			collidingCarIndex = -1;
			for (int i = 0; i < detectedCars.Count; i++) {
				DetectedCar auxCar = detectedCars [i];
				SetGreenHightlight (auxCar); // a good car, set it green!

				// Calculate the distance and the approach speed (as long there was another car in the last calculation). 
				auxCar.closestPoint = auxCar.collider.ClosestPointOnBounds (directSensor.transform.position);
				float distance = Vector3.Distance (auxCar.closestPoint, directSensor.transform.position);

				// A car seen for the first time has no earlier position or distance, so its motion
				// is zeroed and hasValidValues stays false. It cannot become the colliding car
				// until the next scan.
				if (auxCar.justDetected) {
					auxCar.justDetected = false;
					auxCar.moveDirection = Vector3.zero;
					auxCar.approachSpeed = 0;
				} else {
					auxCar.hasValidValues = true;
					auxCar.moveDirection = auxCar.collider.transform.position - auxCar.lastPosition;
					// Positive while the gap to the car shrinks and negative while it grows; the
					// distance used is the one stored on the previous scan.
					auxCar.approachSpeed = (auxCar.distance - distance) / scanElapsed; // How fast is it going toward us.
				}

				auxCar.distance = distance; // Meters -> Clossest point of the car to our POV
				auxCar.lastPosition = auxCar.collider.transform.position;

				// Set the min distance car as a "possibly going to hit us" 
				if (auxCar.hasValidValues && distance < detectedCarDistance) {
					bool isPossibleCarHit = false;
				
					if (playerCar != null) {
						float angle = Vector3.Angle (playerCar.transform.forward, auxCar.moveDirection);                    
						// A car moving more than 120 degrees away from our forward direction is
						// left out. Only cars that are not left out can become the colliding car.
						if (angle > 120) { // if they are facing/moving in almost the opiste direction they can not hit us.
							isPossibleCarHit = true;
						}
					}
					if (!isPossibleCarHit) {
						detectedCarDistance = distance;     
						collidingCarIndex = i;
					}
				}

				// The changed copy is stored back so the updates stay in the list even if
				// DetectedCar is a value type.
				detectedCars [i] = auxCar;
			}

			// Draw calculated cars     
			if (RenderDebugLines) {
				if (collidingCarIndex != -1) {
					Debug.DrawLine (directSensor.transform.position, detectedCars [collidingCarIndex].closestPoint, Color.red);
					
					detectorLineRenderer.SetVertexCount (2);
					detectorLineRenderer.SetPosition (0, directSensor.transform.position);
					detectorLineRenderer.SetPosition (1, detectedCars [collidingCarIndex].closestPoint);
				} else {
					detectorLineRenderer.SetVertexCount (0);
				}
			}
		}
	

		// *********************************
		// ******* Debug Highlights ********
		// *********************************
	
		// Make the Car green to indicate AI is working.
		private void SetGreenHightlight (DetectedCar detectedCar)
		{
			AICar aiCar = GetAICar(detectedCar);
			
			if (aiCar != null && HighlightAICars) { aiCar.HightlightColor = Color.green; }
		}
	
		// Turns on the highlight of a detected car - used only really for debugging
		private void HighlightDetectedCar (DetectedCar detectedCar)
		{
			AICar aiCar;
			
			if (HighlightAICars) {
				aiCar = GetAICar(detectedCar);
				if (aiCar != null) { aiCar.Hightlighted = true; }
			}
		}
	
		// Turns off the detected car (hightlight) - used only really for debugging
		private void UnhighlightDetectedCar (DetectedCar detectedCar)
		{
			AICar aiCar;

			if (HighlightAICars) {
				aiCar = GetAICar(detectedCar);
				if (aiCar != null) { aiCar.Hightlighted = false; }
			}
		}

		// Get the AICar of a detected car, or null if its collider is gone
		private AICar GetAICar (DetectedCar detectedCar)
		{
			// Returns null when the collider has been destroyed.
			if ((detectedCar.collider != null) && (detectedCar.collider.gameObject != null)) {
				return detectedCar.collider.gameObject.GetComponentInParent<AICar> ();
			}
			return null;
		}

		#endregion
	}
}
