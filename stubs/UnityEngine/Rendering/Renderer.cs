// Stand-in for the Unity engine: Renderer (per-instance materials, property block, world bounds), MeshRenderer, SpriteRenderer
// and the rendering enums (ShadowCastingMode).
using System;
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine
{
	public class Renderer : Component
	{
		Material[] sharedMats = new Material[0];
		// Materials this renderer made from a shared one (renderer.material); a clone owns none of them,
		// so its first .material makes its own copy.
		[NonSerialized] List<Material> instances = new List<Material>();
		bool rendererEnabled = true;
		Dictionary<string, Color> blockColors = new Dictionary<string, Color>();

		public ShadowCastingMode shadowCastingMode { get; set; } = ShadowCastingMode.On;

		public bool receiveShadows { get; set; } = true;

		public bool enabled
		{
			get { return rendererEnabled; }
			set { rendererEnabled = value; }
		}

		bool Owns(Material m)
		{
			if (instances == null)
				instances = new List<Material>();
			foreach (Material i in instances)
				if (ReferenceEquals(i, m))
					return true;
			return false;
		}

		// The renderer's own copy of material i, made on first use (as Unity does); the shared material is
		// left as it was and the copy takes its place on this renderer.
		Material Instance(int i)
		{
			Material m = sharedMats[i];
			if (m == null)
			{
				// A renderer without a material (e.g. a bare primitive) gets a default one, as CreatePrimitive's
				// Default-Material.
				m = new Material(Shader.Find("Standard"));
				m.name = "Default-Material";
			}
			if (Owns(m))
				return m;
			Material copy = new Material(m);
			copy.name = m.name.EndsWith(" (Instance)") ? m.name : m.name + " (Instance)";
			sharedMats[i] = copy;
			instances.Add(copy);
			return copy;
		}

		public Material material
		{
			get
			{
				if (sharedMats.Length == 0)
					sharedMats = new Material[1];
				return Instance(0);
			}
			set
			{
				if (sharedMats.Length == 0)
					sharedMats = new Material[1];
				sharedMats[0] = value;
			}
		}

		public Material sharedMaterial
		{
			get { return sharedMats.Length > 0 ? sharedMats[0] : null; }
			set
			{
				if (sharedMats.Length == 0)
					sharedMats = new Material[1];
				sharedMats[0] = value;
			}
		}

		public Material[] materials
		{
			get
			{
				Material[] result = new Material[sharedMats.Length];
				for (int i = 0; i < sharedMats.Length; i++)
					result[i] = Instance(i);
				return result;
			}
			set { sharedMats = value != null ? (Material[])value.Clone() : new Material[0]; }
		}

		public void GetPropertyBlock(MaterialPropertyBlock properties)
		{
			properties.colors = new Dictionary<string, Color>(blockColors);
		}

		public void SetPropertyBlock(MaterialPropertyBlock properties)
		{
			blockColors = new Dictionary<string, Color>(properties.colors);
		}

		// The world-space box around what the renderer draws.
		public Bounds bounds
		{
			get
			{
				bool worldSpace;
				Bounds local = LocalBounds(out worldSpace);
				return worldSpace ? local : ToWorld(transform, local);
			}
		}

		// What the renderer draws, in its transform's space (or in world space when worldSpace is set).
		// Default: the MeshFilter's mesh, else the text of a TextMesh, else a unit box.
		internal virtual Bounds LocalBounds(out bool worldSpace)
		{
			worldSpace = false;
			TextMesh text = GetComponent<TextMesh>();
			if (text != null)
				return text.LocalBounds();
			MeshFilter filter = GetComponent<MeshFilter>();
			if (filter != null && filter.sharedMesh != null)
				return filter.sharedMesh.bounds;
			return new Bounds(Vector3.zero, Vector3.one);
		}

		// The axis-aligned world box around a local box's eight corners.
		internal static Bounds ToWorld(Transform t, Bounds local)
		{
			Vector3 min = local.min, max = local.max;
			Bounds result = new Bounds(t.TransformPoint(min), Vector3.zero);
			for (int i = 1; i < 8; i++)
			{
				Vector3 corner = new Vector3((i & 1) != 0 ? max.x : min.x, (i & 2) != 0 ? max.y : min.y, (i & 4) != 0 ? max.z : min.z);
				result.Encapsulate(t.TransformPoint(corner));
			}
			return result;
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public sealed class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }

		internal override Bounds LocalBounds(out bool worldSpace)
		{
			worldSpace = false;
			return sprite != null ? sprite.bounds : new Bounds(Vector3.zero, Vector3.zero);
		}
	}
}

namespace UnityEngine.Rendering
{
	public enum ShadowCastingMode
	{
		Off = 0,
		On = 1,
		TwoSided = 2,
		ShadowsOnly = 3
	}
}
