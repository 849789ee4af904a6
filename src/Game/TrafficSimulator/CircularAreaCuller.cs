using System;
using UnityEngine;
using System.Collections.Generic;
using Game.Traffic;

namespace Game.TrafficSimulator {
	/// <summary>
	/// Culler will determine if a point is in given area and in opposite border will find a position where is need to translated
	/// </summary>
	public class CircularAreaCuller {


		private Vector3 center;

		private float radius;

		private float safeZone;


		public CircularAreaCuller (float radius, float safeZone) {
			this.radius = radius;
			this.safeZone = safeZone;

			center = Vector3.zero;
		}


		public Vector3 Center {
			get {
				return center;
			}
			set {
				center = value;
			}
		}


		public float Radius {
			get {
				return radius;
			}
			set {
				radius = value;
			}
		}

		public float SafeZone {
			get {
				return safeZone;
			}
			set {
				safeZone = value;
			}
		}



		/// <summary>
		/// Returns 1 inside the radius, 0 beyond radius plus safe zone, and in between a value that
		/// falls with squared distance.
		/// </summary>
		public float GetPointProbability (Vector3 point) {

			// vytvoreni umeleho pasma za polomerem, jinak se vzdalena auta brutalne laguji
			float radiusSquared = radius * radius;
			float maxDistanceSquarde = (radius + safeZone) * (radius + safeZone);

			float distanceSquared = (point - center).sqrMagnitude;

			// vraci jen jestli se bod nachazi v danem polomeru
			// takze plati jen center, a max dstansq
			
			if (distanceSquared <= radiusSquared) {
				// prava jistota
				return 1f;
			}

			if (distanceSquared > maxDistanceSquarde) {
				return 0;
			}
			
			// Falls with squared distance from 1 at the radius to 0 at radius plus safe zone;
			// a value of zero still means a sure warp.
			return ((maxDistanceSquarde - distanceSquared) / (maxDistanceSquarde - radiusSquared));
			
		}

		
		
		// dostane na vstupu point (puvodni prvek), point (vycnetrovany) a index okrajoveho bodu - tedy konce area
		// vraci edge, edgeDistance a rayPoint (puvodne delal uz orotovany bod)
		public Game.Traffic.Edge OppositeBorderEdge (Game.Traffic.Graph graph, Vector3 point, Vector3 velocity, out float edgeDistance) {

			// The search point lies on the circle on the side opposite the car, as seen from the
			// center.
			Vector3 oppositePoint = OppositeBorderPoint (point);

			// zkusi najit bod 60°
			Game.Traffic.Edge edge = null;

			edgeDistance = 0f;

			// The safe zone is used as the search distance; the angle limit is widened to 120 only
			// when nothing is found within 60.
			edge = FindClosestEdge (graph, oppositePoint, 60, safeZone, velocity, out edgeDistance);

			if (edge == null) {

				// 120°
				edge = FindClosestEdge (graph, oppositePoint, 120, safeZone, velocity, out edgeDistance);

			}
			

			return edge;
		}


		/// <summary>
		/// Works in the X/Z plane and keeps the car's original height.
		/// </summary>
		private Vector3 OppositeBorderPoint (Vector3 point) {

			Vector2 vecCenter = new Vector2 (center.x, center.z);
			
			Vector2 pos1 = new Vector2 (point.x, point.z);

			// A point exactly at the center has no direction, so no intersection is found and
			// Vector3.zero is returned.
			Vector2 pos = (vecCenter - pos1).normalized;
			
			
			Vector2 p1 = vecCenter;
			
			// The segment from the center spans twice the radius, so it crosses the circle exactly
			// once on the far side.
			Vector2 p2 = vecCenter + pos * radius * 2f;
			
			
			List<Vector2> points = LineCircleIntersection (p1, p2, vecCenter, radius);
			
			if (points.Count > 0) {
				return new Vector3 (points [0].x, point.y, points [0].y);
			}
			
			return Vector3.zero;
		}

		public Edge FindClosestEdge (Graph graph, Vector3 point, float maxAngle, float maxDistance, Vector3 velocity, out float edgeDistance) {


			Vector3 pointOnEdge = Vector3.zero, finalVelocity = Vector3.zero;

			float angleBetweenPoints, finalAngleBetweenPoints;

			Edge edge = graph.ClosestEdgeDirectionAngle (
				            point,
				            velocity,
				            maxAngle, maxDistance, null, false,
				            out pointOnEdge,
				            out finalVelocity,
				            out edgeDistance,
			                out angleBetweenPoints,
			                out finalAngleBetweenPoints);



			return edge;
		}


		
		/// <summary>
		/// Projects the circle center onto line a-b (foot point at parameter t) and keeps only
		/// intersections lying on the segment.
		/// </summary>
		private List<Vector2> LineCircleIntersection (Vector2 a, Vector2 b, Vector2 c, float r) {
			
			// normalized direction
			Vector2 direction = b - a;
			
			direction.Normalize ();
			
			
			float t = direction.x * (c.x - a.x) + direction.y * (c.y - a.y);
			
			
			
			
			Vector2 p;
			p = new Vector2 ();
			p.x = t * direction.x + a.x;
			p.y = t * direction.y + a.y;
			
			
			float distance = Vector2.Distance (c, p);
			
			List<Vector2> points = new List<Vector2>();
			
			// The exact tangent test on floats rarely matches; near-tangent lines fall into the
			// two-point branch.
			if (distance == r) {
				
				//tangente
				points.Add (p);
				
			} else if (distance < r) {
				
				// nelezi mimo usecku
				float dt = Mathf.Sqrt (Mathf.Pow (r, 2) - Mathf.Pow (distance, 2));
				
				Vector2 p1;
				p1 = new Vector2 ();
				p1.x = (t - dt) * direction.x + a.x;
				p1.y = (t - dt) * direction.y + a.y;
				
				
				if (IsOn (a, b, p1)) {
					points.Add (p1);
				}
				
				// najdeme u kterych ze dvou parametru dojde k protnuti kruhu usecnou
				// usecka nemusi procinat kruzici vubec, musi jen ukazovat smerem do kruznice
				Vector2 p2;
				p2 = new Vector2 ();
				p2.x = (t + dt) * direction.x + a.x;
				p2.y = (t + dt) * direction.y + a.y;
				
				if (IsOn (a, b, p2)) {
					points.Add (p2);
				}
				
				
			}
			
			return points;
			
		}
		
		
		/// <summary>
		/// c counts as on the segment when the detour a-c-b is within 0.0001 of the direct length
		/// a-b.
		/// </summary>
		private bool IsOn (Vector2 a, Vector2 b, Vector2 c) {
			
			float d1 = Vector2.Distance (a, c);
			float d2 = Vector2.Distance (c, b);
			
			float d = Vector2.Distance (a, b);
			
			float z = Mathf.Abs (d - (d1 + d2));
			
			return z < 0.0001f;
			
		}

		
	}


}
