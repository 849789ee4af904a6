/*
 * Shortens the camera distance when geometry lies between the camera target and the camera.
 * Process casts one ray back from the target along -dir, takes the nearest hit on the
 * view-collision mask, and pulls the camera 0.5 units in front of it.
 */
using System;
using System.Collections;
using UnityEngine;


namespace Game.TrafficSimulator
{
	
	/// <summary>
	/// Camera view collision detector that casts a ray
	/// to find collision.
	/// </summary>
	public class CameraSimpleCollision : CameraViewCollision 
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
		
		private Ray ray;
		private RaycastHit[] hits;
		private RayHitComparer rayHitComparer;

		public override float Process(Vector3 cameraTarget, Vector3 dir, float distance)
		{
			float newDistance = distance;
			float collisionOffset = 0.5f;
			float minimumCameraDistance = 0.5f;
			float nearestObject = float.PositiveInfinity;

			ray.origin = cameraTarget;
			ray.direction = -dir;
			
			if( debug )
			{
				Debug.DrawRay( cameraTarget, -dir * distance, Color.yellow );
			}
			
			// The ray runs 0.5 past the requested distance so a surface just behind the camera
			// still pulls it in.
			hits = Physics.RaycastAll( ray, distance + collisionOffset, CameraCollisionSettings.ViewCollisionLayerMask );
			Array.Sort( hits, rayHitComparer );

			for( int i = 0;  i < hits.Length; i++ )
			{
				RaycastHit hit = hits[i];
				if( hit.distance < nearestObject )
				{
					nearestObject = hit.distance;
					
					// Set distance to new distance from ray result
					newDistance = hit.distance - collisionOffset;
				}
			}
			
			// Example with distance 6: a hit at 3 gives 2.5, a hit at 0.7 gives 0.2, which clamps
			// up to 0.5, and no hit keeps 6.
			return Mathf.Clamp( newDistance, minimumCameraDistance, distance );
		}

		void Awake()
		{
			rayHitComparer = new RayHitComparer();
			ray = new Ray();
		}
		
	}
}
