/*
 * Casts one short forward ray on the "Trigger" layer each frame. When the ray meets a collider
 * different from the last one, its Trigger component is applied to the parent AICar or PlayerCar.
 * Remembering the current collider means each trigger fires once per entry rather than every
 * frame.
 */
using UnityEngine;

namespace Game.TrafficSimulator
{
	public class TriggerSensor : MonoBehaviour
	{
		/// <summary>
		/// Both the detection distance and the length of the debug line.
		/// </summary>
		public const float rayLength = 1.5f;

		private Collider currentTriggerCollider;
		private AICar aiCar;
		private PlayerCar playerCar;

		private void Start ()
		{

		}

		private void Awake ()
		{
			this.aiCar = GetComponentInParent<AICar> ();
			this.playerCar = GetComponentInParent<PlayerCar> ();
		}

		// Update is called once per frame
		private void Update ()
		{
			DetectTrigger ();

			if (AICarDetector.RenderDebugLines) {
				Debug.DrawLine (transform.position, transform.position + (transform.forward * rayLength), Color.red);
			}
		}

		/// <summary>
		/// Hitting the same collider again returns early. A miss clears it, so meeting that trigger
		/// again after a gap applies it again.
		/// </summary>
		private void DetectTrigger ()
		{
			int layerMask = LayerMask.GetMask ("Trigger");
			Ray ray = new Ray (transform.position, transform.forward);
			RaycastHit hit;
			if (Physics.Raycast (ray, out hit, rayLength, layerMask)) {
				if (currentTriggerCollider == hit.collider) {
					return;
				}

				currentTriggerCollider = hit.collider;
				// The collider is recorded before ProcessTrigger runs, so it counts as handled
				// from this frame on.
				ProcessTrigger (currentTriggerCollider.GetComponent<Trigger> ());
			} else {
				currentTriggerCollider = null;
			}
		}

		private void ProcessTrigger (Trigger trigger)
		{
			// If both components are found in the parents, only the AICar receives the trigger.
			if (this.aiCar != null) {
				trigger.ApplyToCar (this.aiCar);
			} else if (this.playerCar != null) {
				trigger.ApplyToCar (this.playerCar);
			}
		}
	}
}
