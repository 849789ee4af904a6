/*
 * Finds cars ahead by casting a flat grid of parallel forward rays against the "Car" layer. It
 * returns each collider that was hit, once, leaving out any listed in ignoreColliders.
 * GenerateRays builds the grid from the object's current transform on every call, so detection and
 * the debug lines always use the same ray set.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game.TrafficSimulator
{
	public class CarDirectSensor : CarDetectionSensor
	{
		/// <summary>
		/// Never assigned here, so it stays 0. verticalRays is then 0 and the grid is a single
		/// horizontal row.
		/// </summary>
		private float verticalSpan;
		public float rayLength = 50.0f;
		private float horizontalSpan = 3.0f;
		private float horizontalStep = 0.6f;
		private float verticalStep = 1.0f;

		public override List<Collider> DetectCars()
		{
			List<Collider> result = new List<Collider>();

			Ray[] rays = GenerateRays ();
			int layerMask = LayerMask.GetMask ("Car");

			for (int i = 0; i < rays.Length; i++) {
				Ray ray = rays [i];
				// RaycastAll reports every car along the ray, not just the nearest one.
				RaycastHit[] hits = Physics.RaycastAll (ray, rayLength, layerMask);

				for (int j = 0; j < hits.Length; j++) {
					bool ignore = false;
					if (ignoreColliders != null) {
						for (int k = 0; k < ignoreColliders.Length; k++) {
							if (ignoreColliders [k] == hits [j].collider) {
								ignore = true;
								break;
							}
						}
					}

					if (!ignore) {
						// Neighbouring rays often hit the same car, so each collider is added only
						// once.
						if (!result.Contains (hits [j].collider)) {
							result.Add (hits [j].collider);
						}
					}
				}
			}

			return result;
		}

		protected override void DrawDebugLines ()
		{
			Ray[] rays = GenerateRays ();
			for (int i = 0; i < rays.Length; i++) {
				Ray ray = rays [i];
				Debug.DrawLine (ray.origin, ray.origin + (ray.direction * rayLength), Color.white);
			}
		}
		private Ray[] GenerateRays()
		{
			// Ceil, together with the inclusive loop bounds, places rays at both edges of each
			// span. For example, a span of 2 at step 1 gives positions -1, 0 and 1.
			int horizontalRays = (int)Mathf.Ceil (horizontalSpan / horizontalStep);
			int verticalRays = (int)Mathf.Ceil (verticalSpan / verticalStep);

			Ray[] rays = new Ray[(horizontalRays + 1) * (verticalRays + 1)];
			int pointer = 0;

			for (int i = 0; i <= horizontalRays; i++) {
				for (int j = 0; j <= verticalRays; j++) {
					float horizontalPosition = -horizontalSpan * 0.5f + (horizontalStep * (float)i);
					float verticalPosition = -verticalSpan * 0.5f + (verticalStep * (float)j);

					Vector3 worldPosition = this.transform.position;
					worldPosition += this.transform.right * horizontalPosition;
					worldPosition += this.transform.up * verticalPosition;
					// The lift is applied on world Y after the local offsets, so it stays vertical
					// however the car is tilted.
					worldPosition.y += 0.25f;

					rays[pointer] = new Ray (worldPosition, this.transform.forward);
					pointer++;
				}
			}

			return rays;
		}
	}
}
