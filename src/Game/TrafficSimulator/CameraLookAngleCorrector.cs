/*
 * Measures the ground slope ahead of the camera for look-angle correction. Process levels two
 * points on the camera's forward axis, casts straight down from each through GroundRaycast, and
 * turns the line between the two ground hits into a signed angle. The ray, hits buffer and
 * comparer are reused across calls and are created in Awake.
 */
using System;
using System.Collections;
using UnityEngine;


namespace Game.TrafficSimulator
{
	/// <summary>
	/// Correcting camera angle regarding to ground slope.
	/// </summary>
	public class CameraLookAngleCorrector : CameraController
	{
        public class RayHitComparer: IComparer
		{
			#region IComparer Members
			
			public int Compare(object x, object y)
			{
				RaycastHit c = (RaycastHit)x;
				float distance = c.distance;
				
				return distance.CompareTo( ((RaycastHit)y).distance );
			}
			
			#endregion
		}
		
		public bool debug;
	
		private Ray ray;
		private RaycastHit[] hits;
		private RayHitComparer rayHitComparer;
		
		public float Process(Transform cameraTransform, float distanceToCarFromCamera)
		{
			// Calculate look angle regarding distanceToCarFromCamera
			Vector3 flatLookAt;
			Vector3 carLookAt;
			
			Vector3 flatLookAtTarget = cameraTransform.position + ( cameraTransform.forward * distanceToCarFromCamera * 0.5f );
			Vector3 realLookAtTarget = cameraTransform.position + ( cameraTransform.forward * distanceToCarFromCamera * 0.75f );
			
			// Giving both points the same height means the two ray lengths differ only by the
			// ground's change in height.
			realLookAtTarget.y = flatLookAtTarget.y;
			
			float flatDistance = GroundRaycast( flatLookAtTarget, out flatLookAt );
			float realDistance = GroundRaycast( realLookAtTarget, out carLookAt );
			
			if( flatDistance == float.PositiveInfinity || realDistance == float.PositiveInfinity )
			{
				return -1f;
			}
			
			Vector3 dirA = carLookAt - flatLookAt;
			Vector3 dirB = dirA;
			dirB.y = 0;
			
			// Example with a level forward and distance 8: the points are 4 and 6 ahead with
			// ground 2 and 3 below, so the angle is about 26.6 degrees, and since 2 - 3 is
			// negative, +26.6 is returned.
			float angle = Vector3.Angle( dirA, dirB );
			
			float distanceDif = flatDistance - realDistance;
			
			if( distanceDif < 0 )
			{
				return angle;
			}
			
			return -angle;
		}
		
		/// <summary>
		/// Gives the nearest hit within 10 units straight down, or positive infinity and a zero
		/// point when there is none, which makes Process return -1.
		/// </summary>
		private float GroundRaycast(Vector3 sourcePosition, out Vector3 groundIntersection)
		{
			float maxRayDistance = 10f;
			float nearestObject = float.PositiveInfinity;
			
			ray.origin = sourcePosition;
			
			ray.direction = -Vector3.up;
			
			hits = Physics.RaycastAll( ray, maxRayDistance, CameraCollisionSettings.LookAngleCorrectorLayerMask );
			Array.Sort( hits, rayHitComparer );
			
			groundIntersection = Vector3.zero;
				
			for( int i = 0;  i < hits.Length; i++ )
			{
				RaycastHit hit = hits[i];
				if( hit.distance < nearestObject )
				{
					nearestObject = hit.distance;
					groundIntersection = hit.point;
				}
			}
			
			if( debug )
			{
				Debug.DrawLine( ray.origin, ray.origin + ray.direction * maxRayDistance, Color.green );
			}
			
			return nearestObject;
		}
		
		void Awake()
		{
			rayHitComparer = new RayHitComparer();
			
			ray = new Ray();
		}
	}
}
