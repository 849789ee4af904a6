// Stand-in for the Unity engine: Mesh (vertex data kept, bounds computed from the vertices) and MeshFilter.
using System;

namespace UnityEngine
{
	public sealed class Mesh : Object
	{
		// Arrays are copied in and out, as Unity does, so a mesh never shares one with a caller.
		Vector3[] meshVertices = new Vector3[0];
		Vector3[] meshNormals = new Vector3[0];
		Vector4[] meshTangents = new Vector4[0];
		Vector2[] meshUv = new Vector2[0];
		Vector2[] meshUv2 = new Vector2[0];
		Color[] meshColors = new Color[0];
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

		public int vertexCount
		{
			get { return meshVertices.Length; }
		}

		public Vector3[] normals
		{
			get { return Copy(meshNormals); }
			set { meshNormals = Copy(value); }
		}

		public Vector4[] tangents
		{
			get { return Copy(meshTangents); }
			set { meshTangents = Copy(value); }
		}

		public Vector2[] uv
		{
			get { return Copy(meshUv); }
			set { meshUv = Copy(value); }
		}

		public Vector2[] uv2
		{
			get { return Copy(meshUv2); }
			set { meshUv2 = Copy(value); }
		}

		public Color[] colors
		{
			get { return Copy(meshColors); }
			set { meshColors = Copy(value); }
		}

		public Color32[] colors32
		{
			get
			{
				Color32[] result = new Color32[meshColors.Length];
				for (int i = 0; i < result.Length; i++)
					result[i] = meshColors[i];
				return result;
			}
			set
			{
				Color[] result = new Color[value != null ? value.Length : 0];
				for (int i = 0; i < result.Length; i++)
					result[i] = value[i];
				meshColors = result;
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

		public int subMeshCount
		{
			get { return subMeshes.Length; }
			set
			{
				int[][] resized = new int[Math.Max(0, value)][];
				for (int i = 0; i < resized.Length; i++)
					resized[i] = i < subMeshes.Length ? subMeshes[i] : new int[0];
				subMeshes = resized;
			}
		}

		public int[] GetTriangles(int submesh)
		{
			if (submesh < 0 || submesh >= subMeshes.Length)
				throw new IndexOutOfRangeException("Failed getting triangles. Submesh index is out of bounds.");
			return Copy(subMeshes[submesh]);
		}

		public void SetTriangles(int[] triangles, int submesh)
		{
			if (submesh < 0 || submesh >= subMeshes.Length)
				throw new IndexOutOfRangeException("Failed setting triangles. Submesh index is out of bounds.");
			CheckTriangles(triangles);
			subMeshes[submesh] = Copy(triangles);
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

		// Area-weighted face normals summed per vertex.
		public void RecalculateNormals()
		{
			Vector3[] n = new Vector3[meshVertices.Length];
			foreach (int[] s in subMeshes)
			{
				for (int i = 0; i + 2 < s.Length; i += 3)
				{
					Vector3 a = meshVertices[s[i]], b = meshVertices[s[i + 1]], c = meshVertices[s[i + 2]];
					Vector3 face = Vector3.Cross(b - a, c - a);
					n[s[i]] += face;
					n[s[i + 1]] += face;
					n[s[i + 2]] += face;
				}
			}
			for (int i = 0; i < n.Length; i++)
				n[i] = n[i].normalized;
			meshNormals = n;
		}

		public void RecalculateTangents()
		{
			meshTangents = new Vector4[meshVertices.Length];
		}

		public void Clear()
		{
			Clear(true);
		}

		public void Clear(bool keepVertexLayout)
		{
			meshVertices = new Vector3[0];
			meshNormals = new Vector3[0];
			meshTangents = new Vector4[0];
			meshUv = new Vector2[0];
			meshUv2 = new Vector2[0];
			meshColors = new Color[0];
			subMeshes = new[] { new int[0] };
			meshBounds = new Bounds(Vector3.zero, Vector3.zero);
		}

		public void MarkDynamic()
		{
		}

		public void Optimize()
		{
		}

		public void UploadMeshData(bool markNoLongerReadable)
		{
		}
	}

	public sealed class MeshFilter : Component
	{
		Mesh filterMesh;
		[NonSerialized] bool ownsMesh;

		public Mesh sharedMesh
		{
			get { return filterMesh; }
			set
			{
				filterMesh = value;
				ownsMesh = false;
			}
		}

		// Like Renderer.material: the first access gives this filter its own copy of the shared mesh.
		public Mesh mesh
		{
			get
			{
				if (filterMesh == null)
				{
					filterMesh = new Mesh();
					ownsMesh = true;
				}
				else if (!ownsMesh)
				{
					Mesh copy = Instantiate(filterMesh);
					copy.name = filterMesh.name + " Instance";
					filterMesh = copy;
					ownsMesh = true;
				}
				return filterMesh;
			}
			set
			{
				filterMesh = value;
				ownsMesh = false;
			}
		}
	}
}
