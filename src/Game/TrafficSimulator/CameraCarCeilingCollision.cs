/*
 * Measures headroom above a target with two upward rays, cast from two units ahead of and two
 * units behind the target along its forward axis, and returns the smaller clearance. Each ray's
 * clearance is the nearest hit on the ceiling layer mask minus a 0.1 margin, clamped to the
 * requested range. A ray with no hit reports the full distance. Awake creates the ray and the hit
 * comparer that DoRaycast reuses.
 */
using UnityEngine;
using System.Collections;
using System;

namespace Game.TrafficSimulator
{
public class CameraCarCeilingCollision : MonoBehaviour
{
	public bool debug;
	
	private Ray ray;
	private RaycastHit[] hits;
	private RayHitComparer rayHitComparer;
	
	public class RayHitComparer : IComparer
	{
		public int Compare(object x, object y)
		{
			RaycastHit h1 = (RaycastHit)x;
			float d1 = h1.distance;
			RaycastHit h2 = (RaycastHit)y;
			return d1.CompareTo(h2.distance);
		}
	}
	
	public float Process(Transform target, float distance)
	{		
		Vector3 h1Pos = target.position + target.forward * 2;
		Vector3 h2Pos = target.position - target.forward * 2;
		
		float d1 = DoRaycast(h1Pos, target.up, distance);
		float d2 = DoRaycast(h2Pos, target.up, distance);	
		
		return (d1 < d2) ? d1 : d2;
	}
	
	private float DoRaycast(Vector3 sourcePoint, Vector3 up, float distance)
	{
		float minimalDistance = distance;
		float sphereSize = 0.1f;
		float minimalHitDistance = Mathf.Infinity;
		
		ray.origin = sourcePoint;
		ray.direction = up;				
		hits = Physics.RaycastAll(ray, distance + sphereSize, (int) CameraCollisionSettings.CeilingCollisionLayerMask);
		
		Array.Sort(hits, rayHitComparer);	
		
		for (int i = 0; i < hits.Length; i++)
		{
			RaycastHit hit = hits[i];
			if (hit.distance < minimalHitDistance)
			{
				minimalHitDistance = hit.distance;
				// Example with distance 6: a hit at 2.5 gives 2.4, and a hit at 0.05 gives -0.05,
				// which the clamp raises to 0.
				minimalDistance = hit.distance - sphereSize;
			}
		}
		
		if (debug)
		{
			Debug.DrawLine(ray.origin, ray.origin + ray.direction * (distance + sphereSize), Color.red);				
		}
		
		
		return Mathf.Clamp(minimalDistance, 0, distance);
	}
	
	void Awake()
	{
		rayHitComparer = new RayHitComparer();
		ray = new Ray();
	}
}
}
