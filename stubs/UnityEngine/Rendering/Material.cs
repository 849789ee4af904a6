// Stand-in for the Unity engine: Material (colour, texture, shader and named properties as data) and Shader.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		Shader materialShader;
		Dictionary<string, Color> colors = new Dictionary<string, Color>();
		Dictionary<string, float> floats = new Dictionary<string, float>();
		Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
		Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		Dictionary<string, Vector2> textureOffsets = new Dictionary<string, Vector2>();
		Dictionary<string, Vector2> textureScales = new Dictionary<string, Vector2>();
		HashSet<string> keywords = new HashSet<string>();
		int queue = -1;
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
			floats = new Dictionary<string, float>(source.floats);
			vectors = new Dictionary<string, Vector4>(source.vectors);
			textures = new Dictionary<string, Texture>(source.textures);
			textureOffsets = new Dictionary<string, Vector2>(source.textureOffsets);
			textureScales = new Dictionary<string, Vector2>(source.textureScales);
			keywords = new HashSet<string>(source.keywords);
			queue = source.queue;
		}

		public void CopyPropertiesFromMaterial(Material mat)
		{
			string keepName = name;
			CopyFrom(mat);
			tablesOwner = GetInstanceID();
			name = keepName;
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

		public Texture mainTexture
		{
			get { return GetTexture("_MainTex"); }
			set { SetTexture("_MainTex", value); }
		}

		public Vector2 mainTextureOffset
		{
			get { return GetTextureOffset("_MainTex"); }
			set { SetTextureOffset("_MainTex", value); }
		}

		public Vector2 mainTextureScale
		{
			get { return GetTextureScale("_MainTex"); }
			set { SetTextureScale("_MainTex", value); }
		}

		public int renderQueue
		{
			get { return queue >= 0 ? queue : materialShader != null ? materialShader.renderQueue : 2000; }
			set { queue = value; }
		}

		public string[] shaderKeywords
		{
			get { return new List<string>(keywords).ToArray(); }
			set
			{
				Own();
				keywords = new HashSet<string>(value ?? new string[0]);
			}
		}

		// Every property set on the material counts, plus the ones every standard shader has.
		public bool HasProperty(string propertyName)
		{
			return colors.ContainsKey(propertyName) || floats.ContainsKey(propertyName) || vectors.ContainsKey(propertyName)
				|| textures.ContainsKey(propertyName) || propertyName == "_Color" || propertyName == "_MainTex";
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

		public void SetFloat(string propertyName, float value)
		{
			Own();
			floats[propertyName] = value;
		}

		public float GetFloat(string propertyName)
		{
			float f;
			return floats.TryGetValue(propertyName, out f) ? f : 0f;
		}

		public void SetInt(string propertyName, int value)
		{
			Own();
			floats[propertyName] = value;
		}

		public int GetInt(string propertyName)
		{
			return (int)GetFloat(propertyName);
		}

		public void SetVector(string propertyName, Vector4 value)
		{
			Own();
			vectors[propertyName] = value;
		}

		public Vector4 GetVector(string propertyName)
		{
			Vector4 v;
			if (vectors.TryGetValue(propertyName, out v))
				return v;
			Color c;
			if (colors.TryGetValue(propertyName, out c))
				return c;
			return Vector4.zero;
		}

		public void SetTexture(string propertyName, Texture value)
		{
			Own();
			textures[propertyName] = value;
		}

		public Texture GetTexture(string propertyName)
		{
			Texture t;
			return textures.TryGetValue(propertyName, out t) ? t : null;
		}

		public void SetTextureOffset(string propertyName, Vector2 offset)
		{
			Own();
			textureOffsets[propertyName] = offset;
		}

		public Vector2 GetTextureOffset(string propertyName)
		{
			Vector2 v;
			return textureOffsets.TryGetValue(propertyName, out v) ? v : Vector2.zero;
		}

		public void SetTextureScale(string propertyName, Vector2 scale)
		{
			Own();
			textureScales[propertyName] = scale;
		}

		public Vector2 GetTextureScale(string propertyName)
		{
			Vector2 v;
			return textureScales.TryGetValue(propertyName, out v) ? v : Vector2.one;
		}

		public void EnableKeyword(string keyword)
		{
			Own();
			keywords.Add(keyword);
		}

		public void DisableKeyword(string keyword)
		{
			Own();
			keywords.Remove(keyword);
		}

		public bool IsKeywordEnabled(string keyword)
		{
			return keywords.Contains(keyword);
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

		public int renderQueue
		{
			get { return name != null && name.StartsWith("Transparent") ? 3000 : 2000; }
		}

		public bool isSupported
		{
			get { return true; }
		}

		public static int PropertyToID(string name)
		{
			return name == null ? 0 : name.GetHashCode();
		}
	}
}
