/*
 * Base sensor that detects nothing: DetectCars returns an empty list, and Update calls the
 * overridable DrawDebugLines only while debug is set.
 */
using UnityEngine;

namespace Game.TrafficSimulator {

	public class CarDetectionSensor : MonoBehaviour {

		public bool debug = false;

		public Collider[] ignoreColliders;

		public virtual System.Collections.Generic.List<Collider> DetectCars() {
            var returnData = new System.Collections.Generic.List<Collider>();
			return returnData;
		}

		protected virtual void Update() {
			if (debug) {
				DrawDebugLines();
			}
		}

		protected virtual void DrawDebugLines() {

		}

	}

}
