// Stand-in for the Unity engine: Material (colour, shader and named colour properties as data), Shader and
// MaterialPropertyBlock.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		Shader materialShader;
		Dictionary<string, Color> colors = new Dictionary<string, Color>();
		Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
		// The instance whose property tables these are: Instantiate(material) copies the fields, and the
		// copy takes tables of its own at its first change.
		int tablesOwner;

		// A blank material asset (for the host's builders, as a material made in the editor).
		Material() : this(Shader.Find("Standard"))
		{
		}

		public Material(Shader shader)
		{
			tablesOwner = GetInstanceID();
			materialShader = shader;
			colors["_Color"] = new Color(1f, 1f, 1f, 1f);
			name = shader != null ? shader.name : "";
		}

		// A copy of the source material's properties.
		public Material(Material source)
		{
			if (source == null)
				throw new ArgumentNullException(nameof(source));
			CopyFrom(source);
			tablesOwner = GetInstanceID();
			name = source.name;
		}

		void Own()
		{
			if (tablesOwner == GetInstanceID())
				return;
			CopyFrom(this);
			tablesOwner = GetInstanceID();
		}

		void CopyFrom(Material source)
		{
			materialShader = source.materialShader;
			colors = new Dictionary<string, Color>(source.colors);
			vectors = new Dictionary<string, Vector4>(source.vectors);
		}

		public Shader shader
		{
			get { return materialShader; }
			set { materialShader = value; }
		}

		public Color color
		{
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		public void SetColor(string propertyName, Color value)
		{
			Own();
			colors[propertyName] = value;
		}

		public Color GetColor(string propertyName)
		{
			Color c;
			if (colors.TryGetValue(propertyName, out c))
				return c;
			Vector4 v;
			if (vectors.TryGetValue(propertyName, out v))
				return v;
			return new Color(0f, 0f, 0f, 0f);
		}
	}

	public sealed class Shader : Object
	{
		static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

		Shader(string shaderName)
		{
			name = shaderName;
		}

		// One shader object per name, as Unity's built-in shaders are.
		public static Shader Find(string name)
		{
			if (name == null)
				return null;
			Shader s;
			if (!shaders.TryGetValue(name, out s) || s == null)
			{
				s = new Shader(name);
				shaders[name] = s;
			}
			return s;
		}
	}

	// Colour properties that a renderer draws over its materials' own, without copying them.
	public sealed class MaterialPropertyBlock
	{
		internal Dictionary<string, Color> colors = new Dictionary<string, Color>();

		public void SetColor(string name, Color value)
		{
			colors[name] = value;
		}
	}
}
