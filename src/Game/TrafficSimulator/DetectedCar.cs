/*
 * Per-frame tracking record for a car found by a sensor. It holds its collider, geometry, motion
 * and validity counters. Two records are equal when they share a collider, so collection lookups
 * match a car no matter how its tracked values differ.
 */
using UnityEngine;

namespace Game.TrafficSimulator
{
	public struct DetectedCar
	{
		public Collider collider;
		public Vector3 closestPoint;
		public float distance;
		public Vector3 lastPosition;
		public Vector3 moveDirection;
		public float approachSpeed;
		public bool isPlayerCar;
		public bool justDetected;
		public bool hasValidValues;
		public bool valid;
		public int validCounter;

		/// <summary>
		/// A new record starts as justDetected and valid, with validCounter at 5 and no valid
		/// motion values. Reading the tag dereferences collider, so it must not be null.
		/// </summary>
		public DetectedCar (Collider collider)
		{
			this.collider = collider;
			this.closestPoint = Vector3.zero;
			this.distance = 0.0f;
			this.lastPosition = Vector3.zero;
			this.moveDirection = Vector3.zero;
			this.approachSpeed = 0.0f;
			this.justDetected = true;
			this.hasValidValues = false;
			this.valid = true;
			this.validCounter = 5;

			this.isPlayerCar = collider.gameObject.tag == "Player";
		}
		
		/// <summary>
		/// Only the collider is compared; distance, speed and flags are ignored, matching
		/// GetHashCode.
		/// </summary>
		public override bool Equals (object obj)
		{
			if (!(obj is DetectedCar)) {
				return false;
			}

			DetectedCar other = (DetectedCar)obj;
			return this.collider == other.collider;
		}
		
		public override int GetHashCode ()
		{
			return collider.GetHashCode ();
		}
	}
}
