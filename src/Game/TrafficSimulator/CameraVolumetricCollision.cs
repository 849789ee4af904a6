using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


namespace Game.TrafficSimulator
{
	/// <summary>
	/// Collision detection with volume camera ray casting.
	/// </summary>	
	public class CameraVolumetricCollision : CameraViewCollision 
	{
        public class RayHitComparer : IComparer<RaycastHit>
		{
			#region IComparer Members
			
			public int Compare( RaycastHit x, RaycastHit y )
			{
			    float xDistance = x.distance;
				return xDistance.CompareTo( y.distance );
			}
			
			#endregion
		}

        List<RaycastHit> hits;
        Ray[] rays;
        private RayHitComparer rayHitComparer;

		public override float Process(Vector3 cameraTarget, Vector3 dir, float distance)
		{
			// by default, hit distance will be unchanged
			float newDistance = distance;
			float collisionOffset = 0.5f;
	        float minimumCameraDistance = 2.5f;

			// settings
			Vector2 innerOuterCircleRadiusPercentages = new Vector2(0.5f,1);
			// Must not exceed rays.Length (10); the loop writes rays[i] for each of these.
			float numberOfRaysToUse = 6;



			Vector3 origin = cameraTarget;
			Vector3 corneredPosition = cameraTarget - (dir * distance);
			
			// x = inner dir u and v
			// y = outer dir u and v
			
			Vector3 ray_r = Vector3.Cross(dir, Vector3.up);
			Vector3 wid = Vector3.zero;
			
			for( int i = 0; i < numberOfRaysToUse; i++ )
			{
                // determine angle of uvs based on quadrant
                float wedgeAngle = (i / numberOfRaysToUse) * 360;

				Quaternion wedgeRotation = Quaternion.AngleAxis( wedgeAngle, dir );

				// calculate the world space locations of the inner and outer wedge
				Vector3 innerWedge = origin + (wedgeRotation * (ray_r * innerOuterCircleRadiusPercentages.x));
				// Outer ends sit around the camera position at full radius, inner ends around the
				// target at half radius, so the rays form a cone.
				Vector3 outerWedge = corneredPosition + (wedgeRotation * (ray_r * innerOuterCircleRadiusPercentages.y));
				wid = outerWedge - innerWedge;
				
				// set the ray to the inner ray
				rays[i].origin = innerWedge;
				rays[i].direction = outerWedge - innerWedge;
				
				if( debug )
				{
					Debug.DrawLine( innerWedge, outerWedge, Color.yellow );
				}
			}
			
			// Only the last ray's length is used for all rays; they are all the same length since
			// each is a rotation of the same offset.
			float width = wid.magnitude;

			hits.Clear();
			
			// Loops over all 10 rays, so the four never set by the angle loop are cast too, with
			// their last origin and direction.
			for( int i = 0; i < rays.Length; i++ )
			{
				hits.AddRange( Physics.RaycastAll( rays[i], width + collisionOffset, CameraCollisionSettings.ViewCollisionLayerMask ) );
			}
			
			hits.Sort( rayHitComparer );

            float nearestObject = float.PositiveInfinity;

			for ( int i = 0; i < hits.Count; i++ )
			{
				RaycastHit hit = hits[i];
				if( hit.distance < nearestObject )
				{
					nearestObject = hit.distance;
					
					// Set distance to new distance from ray result
					newDistance = hit.distance - collisionOffset;
				}
			}
			
			// Minimum here is 2.5, larger than the other collision modes.
			return Mathf.Clamp( newDistance, minimumCameraDistance, distance );
		}

        void Awake()
		{
            rayHitComparer = new RayHitComparer();
            hits = new List<RaycastHit>(40);
			rays = new Ray[10];
			for( int i = 0; i < rays.Length; i++ )
				rays[i] = new Ray(Vector3.zero, Vector3.zero);
		}
		
	}
}
