/*
 * Scans a directional sensor for nearby car colliders, keeps them in a list across scans and picks
 * the nearest one that counts as a collision threat. Update sets the sensor's ray length from the
 * proxy speed every frame but scans only after a random interval of 0.1 to 0.2 seconds. Each scan
 * merges the hits into the list and recomputes each entry's distance, closing speed and heading.
 * Cars headed against this car are skipped unless they are the player car within 2 units or on
 * this car's edge or next path edge. AICar reads the result through HasCollidingCar and
 * GetCollidingCar.
 */
using UnityEngine;
using System.Collections.Generic;
using Game.Traffic;

namespace Game.TrafficSimulator {
    public class AICarDetector : MonoBehaviour {

        public CarDirectSensor directSensor;
        public LineRenderer detectorLineRenderer;
        public static bool RenderDebugLines = false;

        private AICarProxy carProxy;
        /// <summary>
        /// Entries are changed by copying one out, editing it and storing it back at the same
        /// index.
        /// </summary>
        private List<DetectedCar> detectedCars;

        private bool frozen = false;
        private float updateCounter = 0;
        /// <summary>
        /// Random per detector so that the scans of many cars are spread over frames.
        /// </summary>
        private float updateInterval = 0;
        /// <summary>
        /// Actual time since the previous scan, used to turn a change in distance into closing
        /// speed.
        /// </summary>
        private float scanElapsed = 0;

        /// <summary>
        /// Index of the chosen entry, or -1; recomputed right after every change to the list.
        /// </summary>
        private int collidingCarIndex = -1;

        public void Init(AICarProxy carProxy) {
            this.carProxy = carProxy;
        }

        public void Reset() {
            frozen = false;

            // Needs Awake to have created the list. Clearing it together with the index stops
            // GetCollidingCar from reading a stale slot.
            detectedCars.Clear();
            collidingCarIndex = -1;
            ResetUpdateCounter();
        }

        public void WarpReset() {
            frozen = false;

            detectedCars.Clear();
            collidingCarIndex = -1;
            // An interval of 0 makes the next Update scan at once.
            updateCounter = 0;
            updateInterval = 0;
        }

        public bool Frozen {
            get {
                return frozen;
            }
            set {
                frozen = value;
            }
        }

        public bool HasCollidingCar() {
            return collidingCarIndex != -1;
        }

        public DetectedCar GetCollidingCar() {
            // Valid only when HasCollidingCar is true; with index -1 the list indexer throws.
            return detectedCars[collidingCarIndex];
        }

        private void Awake() {
            detectedCars = new List<DetectedCar>();

            // init updates interval
            ResetUpdateCounter();

            if (RenderDebugLines) {
                detectorLineRenderer.SetWidth(0.1f, 0.1f);
                detectorLineRenderer.SetVertexCount(0);
            }
        }

        private void ResetUpdateCounter() {
            updateCounter = 0;
            updateInterval = UnityEngine.Random.Range(0.1f, 0.2f);
        }

        private void Update() {
            if (frozen) return;

            // update sensors
            if (carProxy != null) {
                // The range is 2.5 times the proxy speed with a floor of 3: speed 4 gives 10 and
                // speed 1 gives 3.
                float sensorsRange = carProxy.Speed * 2.5f;
                if (sensorsRange <= 3) {
                    sensorsRange = 3;
                }
                directSensor.rayLength = sensorsRange;
            }

            updateCounter += Time.deltaTime;
            if (updateCounter >= updateInterval) {
                scanElapsed = updateCounter;
                ResetUpdateCounter();

                UpdateDetectedCars(directSensor.DetectCars());

                CalculateCars();
            }
        }

        private void UpdateDetectedCars(List<Collider> cars) { 
            // invalidate all cars
            for (int i = detectedCars.Count - 1; i >= 0; i--) {

                DetectedCar d = detectedCars[i];
                // Every entry loses one point per scan, and a re-detected car is set back to 5
                // below, so a known car drops out on the fifth scan in a row with no hit.
                d.validCounter--;
                if (d.validCounter <= 0) {
                    d.valid = false;
                }
                detectedCars[i] = d;
            }

            for (int i = 0; i < cars.Count; i++) {

                Collider newCollider = cars[i];
                bool alreadyDetected = false;

                // check if car was already detected
                for (int j = 0; j < detectedCars.Count; j++) {
                    if (detectedCars[j].collider == newCollider) {
                        alreadyDetected = true;

                        DetectedCar d = detectedCars[j];
                        d.valid = true;
                        d.validCounter = 5;
                        detectedCars[j] = d;
                        break;
                    }
                }

                // new car was detected
                if (!alreadyDetected) {
                    detectedCars.Add(new DetectedCar(newCollider));
                }
            }

            // remove all invalid cars
            for (int i = detectedCars.Count - 1; i >= 0; i--) {
                if (!detectedCars[i].valid) {
                    detectedCars.RemoveAt(i);
                }
            }
        }

        private void CalculateCars() {
            if (detectedCars.Count == 0) {
                if (RenderDebugLines) {
                    detectorLineRenderer.SetVertexCount(0);
                }
                collidingCarIndex = -1;
                return;
            }

            // find closest car
            float min = float.MaxValue;
            collidingCarIndex = -1;

            for (int i = 0; i < detectedCars.Count; i++) {
                DetectedCar d = detectedCars[i];

                d.closestPoint = d.collider.ClosestPointOnBounds(directSensor.transform.position);
                float currentDistance = Vector3.Distance(d.closestPoint, directSensor.transform.position);

                // A new entry has no previous distance, so its closing speed starts at 0. Later
                // scans use the previous distance minus the current one over scanElapsed: 10 to
                // 8.5 over 0.15 s gives 10 per second closing.
                if (d.justDetected) {
                    d.justDetected = false;
                    d.moveDirection = Vector3.zero;
                    d.approachSpeed = 0;
                }
                else {
                    d.hasValidValues = true;
                    d.moveDirection = d.collider.transform.position - d.lastPosition;
                    // Divided by the time between scans.
                    d.approachSpeed = (d.distance - currentDistance) / scanElapsed;
                }
                d.hasValidValues = true;
                // The heading used in the test below is the detected collider's forward vector.
                d.moveDirection = d.collider.transform.forward;

                d.distance = currentDistance;
                d.lastPosition = d.collider.transform.position;

                if (d.hasValidValues && currentDistance < min) {

                    // cars moving against us are not evaluated as colliding
                    bool ignoreCar = false;

                    if (carProxy != null) {
                        // A heading more than 120 degrees from the proxy direction marks the car
                        // as oncoming.
                        float moveAngle = Vector3.Angle(carProxy.Direction, d.moveDirection);
                        if (moveAngle > 120) {
                            ignoreCar = true;
                        }
                    }

                    // The player car within 2 units counts even when oncoming.
                    if (ignoreCar && d.isPlayerCar && currentDistance <= 2) {
                        ignoreCar = false;
                    }

                    if (ignoreCar) {
                        PlayerCar playerCar = d.collider.gameObject.GetComponentInParent<PlayerCar>();
                        if (playerCar != null) {
                            Edge edge = playerCar.PlayerCarProxy.Edge;
                            if (edge != null) {
                                // jestli je car evaluated as colliding na stejné hranně, nebo na hranně do které jsme navigováni
                                if (carProxy.Edge != null && edge == carProxy.Edge || carProxy.Path != null && carProxy.Path.Count > 0 && carProxy.Path[0] == edge) {
                                    ignoreCar = false;
                                }
                            }
                        }
                    }

                    if (!ignoreCar) {
                        min = currentDistance;
                        collidingCarIndex = i;
                    }
                }

                detectedCars[i] = d;
            }

            if (RenderDebugLines) {
                if (collidingCarIndex != -1) {
                    Debug.DrawLine(directSensor.transform.position, detectedCars[collidingCarIndex].closestPoint, Color.red);

                    detectorLineRenderer.SetVertexCount(2);
                    detectorLineRenderer.SetPosition(0, directSensor.transform.position);
                    detectorLineRenderer.SetPosition(1, detectedCars[collidingCarIndex].closestPoint);
                }
                else {
                    detectorLineRenderer.SetVertexCount(0);
                }
            }
        }
    }
}
