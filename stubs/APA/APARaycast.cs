// Replacement for APA Raycast (a third-party collider-free mesh raycast, not in the repository): APARaycast, a ray against the meshes of the APAObjectDictionary.
using UnityEngine;

/// <summary>
/// Finds the nearest mesh the ray hits among those APAObjectDictionary.singleton collected. A
/// renderer whose MeshFilter holds a mesh with triangles is tested triangle by triangle (both
/// faces), in world space; one without triangles is hit at its world bounds. Renderers destroyed,
/// disabled or deactivated since Init are skipped.
/// </summary>
public static class APARaycast
{
	public static bool Raycast(Ray ray, out APARaycastHit hit)
	{
		hit = new APARaycastHit();
		APAObjectDictionary dictionary = APAObjectDictionary.singleton;
		if (dictionary == null)
		{
			return false;
		}
		Vector3 direction = ray.direction.normalized;
		float nearest = float.PositiveInfinity;
		foreach (MeshRenderer renderer in dictionary.Renderers)
		{
			if (renderer == null || !renderer.enabled || !renderer.gameObject.activeInHierarchy)
			{
				continue;
			}
			float distance;
			if (!RayBounds(ray.origin, direction, renderer.bounds, out distance) || distance >= nearest)
			{
				continue;
			}
			MeshFilter filter = renderer.GetComponent<MeshFilter>();
			Mesh mesh = filter != null ? filter.sharedMesh : null;
			int[] triangles = mesh != null ? mesh.triangles : null;
			if (triangles != null && triangles.Length >= 3 && !RayMesh(ray.origin, direction, renderer.transform, mesh.vertices, triangles, out distance))
			{
				continue;
			}
			if (distance < nearest)
			{
				nearest = distance;
				hit.transform = renderer.transform;
			}
		}
		return hit.transform != null;
	}

	/// <summary>
	/// Slab test: the distance at which the ray enters the box (0 if it starts inside).
	/// </summary>
	static bool RayBounds(Vector3 origin, Vector3 direction, Bounds bounds, out float distance)
	{
		float near = 0.0f;
		float far = float.PositiveInfinity;
		Vector3 min = bounds.min;
		Vector3 max = bounds.max;
		for (int axis = 0; axis < 3; axis++)
		{
			float o = origin[axis];
			float d = direction[axis];
			if (Mathf.Abs(d) < 1e-8f)
			{
				if (o < min[axis] || o > max[axis])
				{
					distance = 0.0f;
					return false;
				}
				continue;
			}
			float t1 = (min[axis] - o) / d;
			float t2 = (max[axis] - o) / d;
			near = Mathf.Max(near, Mathf.Min(t1, t2));
			far = Mathf.Min(far, Mathf.Max(t1, t2));
			if (near > far)
			{
				distance = 0.0f;
				return false;
			}
		}
		distance = near;
		return true;
	}

	/// <summary>
	/// Nearest triangle of the mesh (Möller–Trumbore), with the vertices taken to world space.
	/// </summary>
	static bool RayMesh(Vector3 origin, Vector3 direction, Transform transform, Vector3[] vertices, int[] triangles, out float distance)
	{
		Vector3[] world = new Vector3[vertices.Length];
		for (int i = 0; i < vertices.Length; i++)
		{
			world[i] = transform.TransformPoint(vertices[i]);
		}
		distance = float.PositiveInfinity;
		for (int i = 0; i + 2 < triangles.Length; i += 3)
		{
			Vector3 a = world[triangles[i]];
			Vector3 edge1 = world[triangles[i + 1]] - a;
			Vector3 edge2 = world[triangles[i + 2]] - a;
			Vector3 p = Vector3.Cross(direction, edge2);
			float det = Vector3.Dot(edge1, p);
			if (Mathf.Abs(det) < 1e-8f)
			{
				continue;
			}
			float inverse = 1.0f / det;
			Vector3 s = origin - a;
			float u = Vector3.Dot(s, p) * inverse;
			if (u < 0.0f || u > 1.0f)
			{
				continue;
			}
			Vector3 q = Vector3.Cross(s, edge1);
			float v = Vector3.Dot(direction, q) * inverse;
			if (v < 0.0f || u + v > 1.0f)
			{
				continue;
			}
			float t = Vector3.Dot(edge2, q) * inverse;
			if (t >= 0.0f && t < distance)
			{
				distance = t;
			}
		}
		return distance < float.PositiveInfinity;
	}
}
