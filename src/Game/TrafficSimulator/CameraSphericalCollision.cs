using System;
using System.Collections;
using UnityEngine;


namespace Game.TrafficSimulator
{
	/// <summary>
	/// Detects collision between camera target and camera by performing steep casting
	/// from camera radius to camera target.
	/// </summary>
	public class CameraSphericalCollision : CameraViewCollision 
	{
        public class RayHitComparer : IComparer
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

		public override float Process( Vector3 cameraTarget, Vector3 dir, float distance )
		{
			float newDistance = distance;
			float collisionOffset = 0.5f;
			float minimumCameraDistance = 0.5f;
			float radius = 0.5f;
			// The cast starts one radius ahead of the target so the sphere begins around the
			// target rather than behind it.
			ray.origin = cameraTarget + dir * radius;
			ray.direction = -dir;
			
			if ( debug )
			{
				Debug.DrawRay( cameraTarget, -dir * distance, Color.yellow );
			}
			
			Collider[] colliders = Physics.OverlapSphere( ray.origin, radius, CameraCollisionSettings.ViewCollisionLayerMask );
			bool startOverlapping = false;

			if( colliders.Length > 0 )
				startOverlapping = true;

			// A sphere cast ignores colliders it already starts inside, so when the start sphere
			// overlaps something the origin moves back to the target and a thin ray is cast
			// instead.
			if( startOverlapping )
			{
				ray.origin = cameraTarget;
				hits = Physics.RaycastAll( ray, distance - radius + collisionOffset, CameraCollisionSettings.ViewCollisionLayerMask );
			}
			else
				hits = Physics.SphereCastAll( ray, radius, distance + radius, CameraCollisionSettings.ViewCollisionLayerMask );
				
			Array.Sort( hits, rayHitComparer );

			float nearestObject = float.PositiveInfinity;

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
			
			// The result is clamped to 0.5 through distance.
			return Mathf.Clamp( newDistance, minimumCameraDistance, distance );
		}

		void Awake()
		{
			rayHitComparer = new RayHitComparer();
		}

	}
}
