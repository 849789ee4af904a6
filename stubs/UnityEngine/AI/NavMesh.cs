// Stand-in for the Unity engine: NavMesh (as if baked from the scene's walkable surfaces: the tops of the
// boxes of the colliders tagged Walkable; a path is the straight line between its ends, complete while it
// stays over them, else partial to the point nearest the target on the surfaces joined to the source's),
// NavMeshPath, NavMeshPathStatus, NavMeshHit and ObstacleAvoidanceType.
using System.Collections.Generic;

namespace UnityEngine.AI
{
	public enum NavMeshPathStatus
	{
		PathComplete = 0,
		PathPartial = 1,
		PathInvalid = 2
	}

	public enum ObstacleAvoidanceType
	{
		NoObstacleAvoidance = 0,
		LowQualityObstacleAvoidance = 1,
		MedQualityObstacleAvoidance = 2,
		GoodQualityObstacleAvoidance = 3,
		HighQualityObstacleAvoidance = 4
	}

	public struct NavMeshHit
	{
		public Vector3 position { get; set; }

		public Vector3 normal { get; set; }

		public float distance { get; set; }

		public int mask { get; set; }

		public bool hit { get; set; }
	}

	public sealed class NavMeshPath
	{
		Vector3[] points = new Vector3[0];
		NavMeshPathStatus pathStatus = NavMeshPathStatus.PathInvalid;

		public Vector3[] corners
		{
			get { return (Vector3[])points.Clone(); }
		}

		public NavMeshPathStatus status
		{
			get { return pathStatus; }
		}

		internal void Set(Vector3[] corners, NavMeshPathStatus status)
		{
			points = corners;
			pathStatus = status;
		}
	}

	public static class NavMesh
	{
		public const int AllAreas = -1;

		// How far a point may lie above or below a surface's top and still stand on it (an agent's height).
		const float Height = 2f;
		// How much higher or lower one surface's top may be than a touching one's and still be walked onto.
		const float Climb = 0.5f;
		// The length of the steps a path is checked in; narrower than any gap between surfaces.
		const float Step = 0.25f;

		// The walkable surfaces of the scene.
		static List<Bounds> Surfaces()
		{
			List<Bounds> surfaces = new List<Bounds>();
			foreach (GameObject go in GameObject.FindGameObjectsWithTag("Walkable"))
				foreach (Collider c in go.GetComponents<Collider>())
					if (c.enabled)
						surfaces.Add(c.bounds);
			return surfaces;
		}

		// The surface that p stands on, or -1.
		static int Under(List<Bounds> surfaces, Vector3 p)
		{
			for (int i = 0; i < surfaces.Count; i++)
			{
				Bounds b = surfaces[i];
				if (p.x >= b.min.x && p.x <= b.max.x && p.z >= b.min.z && p.z <= b.max.z && Mathf.Abs(p.y - b.max.y) <= Height)
					return i;
			}
			return -1;
		}

		// The surfaces joined to the given one: those whose tops touch it, directly or through others.
		static List<Bounds> Joined(List<Bounds> surfaces, Bounds from)
		{
			List<Bounds> joined = new List<Bounds> { from };
			for (int i = 0; i < joined.Count; i++)
				foreach (Bounds b in surfaces)
					if (!joined.Contains(b) && b.min.x <= joined[i].max.x && b.max.x >= joined[i].min.x && b.min.z <= joined[i].max.z
						&& b.max.z >= joined[i].min.z && Mathf.Abs(b.max.y - joined[i].max.y) <= Climb)
						joined.Add(b);
			return joined;
		}

		// The point on the surfaces' tops nearest to p, with its distance (infinite when there are none).
		static Vector3 Nearest(List<Bounds> surfaces, Vector3 p, out float distance)
		{
			Vector3 nearest = p;
			distance = Mathf.Infinity;
			foreach (Bounds b in surfaces)
			{
				Vector3 q = new Vector3(Mathf.Clamp(p.x, b.min.x, b.max.x), b.max.y, Mathf.Clamp(p.z, b.min.z, b.max.z));
				if (Vector3.Distance(p, q) < distance)
				{
					nearest = q;
					distance = Vector3.Distance(p, q);
				}
			}
			return nearest;
		}

		// The straight path from sourcePosition to targetPosition: complete while the line stays over the
		// walkable surfaces; otherwise partial, ending where the surfaces joined to the source's come nearest
		// to the target; invalid when the source stands on none.
		public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
		{
			List<Bounds> surfaces = Surfaces();
			int from = Under(surfaces, sourcePosition);
			if (from < 0)
			{
				path.Set(new Vector3[0], NavMeshPathStatus.PathInvalid);
				return false;
			}
			int steps = (int)System.Math.Ceiling(Vector3.Distance(sourcePosition, targetPosition) / Step);
			for (int i = 1; i <= steps; i++)
				if (Under(surfaces, Vector3.Lerp(sourcePosition, targetPosition, (float)i / steps)) < 0)
				{
					float distance;
					path.Set(new[] { sourcePosition, Nearest(Joined(surfaces, surfaces[from]), targetPosition, out distance) }, NavMeshPathStatus.PathPartial);
					return true;
				}
			path.Set(new[] { sourcePosition, targetPosition }, NavMeshPathStatus.PathComplete);
			return true;
		}

		// The nearest point on a surface's top within maxDistance, if there is one.
		public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
		{
			float distance;
			Vector3 nearest = Nearest(Surfaces(), sourcePosition, out distance);
			hit = distance <= maxDistance
				? new NavMeshHit { position = nearest, normal = Vector3.up, distance = distance, mask = areaMask, hit = true }
				: new NavMeshHit { mask = areaMask };
			return hit.hit;
		}
	}
}
