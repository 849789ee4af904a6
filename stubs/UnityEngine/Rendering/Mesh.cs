// Stand-in for the Unity engine: Mesh (vertex data kept, bounds computed from the vertices) and MeshFilter.
using System;

namespace UnityEngine
{
	public sealed class Mesh : Object
	{
		// Arrays are copied in and out, as Unity does, so a mesh never shares one with a caller.
		Vector3[] meshVertices = new Vector3[0];
		int[][] subMeshes = { new int[0] };
		Bounds meshBounds;

		public Mesh()
		{
		}

		static T[] Copy<T>(T[] a)
		{
			return a == null ? new T[0] : (T[])a.Clone();
		}

		public Vector3[] vertices
		{
			get { return Copy(meshVertices); }
			set
			{
				meshVertices = Copy(value);
				RecalculateBounds();
			}
		}

		// All submeshes' triangles, one after the other.
		public int[] triangles
		{
			get
			{
				int count = 0;
				foreach (int[] s in subMeshes)
					count += s.Length;
				int[] all = new int[count];
				int o = 0;
				foreach (int[] s in subMeshes)
				{
					Array.Copy(s, 0, all, o, s.Length);
					o += s.Length;
				}
				return all;
			}
			set
			{
				CheckTriangles(value);
				subMeshes = new[] { Copy(value) };
			}
		}

		void CheckTriangles(int[] t)
		{
			if (t == null)
				return;
			if (t.Length % 3 != 0)
				throw new ArgumentException("Failed setting triangles. The number of supplied triangle indices must be a multiple of 3.");
			foreach (int i in t)
				if (i < 0 || i >= meshVertices.Length)
					throw new ArgumentException("Failed setting triangles. Some indices are referencing out of bounds vertices.");
		}

		public Bounds bounds
		{
			get { return meshBounds; }
			set { meshBounds = value; }
		}

		public void RecalculateBounds()
		{
			if (meshVertices.Length == 0)
			{
				meshBounds = new Bounds(Vector3.zero, Vector3.zero);
				return;
			}
			Bounds b = new Bounds(meshVertices[0], Vector3.zero);
			for (int i = 1; i < meshVertices.Length; i++)
				b.Encapsulate(meshVertices[i]);
			meshBounds = b;
		}
	}

	public sealed class MeshFilter : Component
	{
		Mesh filterMesh;

		public Mesh sharedMesh
		{
			get { return filterMesh; }
			set { filterMesh = value; }
		}
	}
}
