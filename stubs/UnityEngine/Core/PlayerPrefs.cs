// Stand-in for the Unity engine: PlayerPrefs kept in a file under Application.persistentDataPath, written at
// each change so that the next start reads them back.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml.Linq;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;
		static string loadedFrom;

		static string FilePath
		{
			get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.xml"); }
		}

		static Dictionary<string, object> Values
		{
			get
			{
				// The cache is read again whenever Application.persistentDataPath changes, so each
				// path has its own prefs; in Unity, prefs live in a platform store that does not
				// follow that path.
				if (values != null && loadedFrom == FilePath)
					return values;
				values = new Dictionary<string, object>();
				loadedFrom = FilePath;
				if (File.Exists(loadedFrom))
				{
					foreach (XElement e in XDocument.Load(loadedFrom).Root.Elements())
					{
						string key = (string)e.Attribute("key");
						string v = e.Value;
						if (e.Name == "int")
							values[key] = int.Parse(v, CultureInfo.InvariantCulture);
						else if (e.Name == "float")
							values[key] = float.Parse(v, CultureInfo.InvariantCulture);
						else
							values[key] = v;
					}
				}
				return values;
			}
		}

		public static void Save()
		{
			XElement root = new XElement("PlayerPrefs");
			foreach (KeyValuePair<string, object> pair in Values)
			{
				string kind = pair.Value is int ? "int" : pair.Value is float ? "float" : "string";
				string text = pair.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : pair.Value.ToString();
				root.Add(new XElement(kind, new XAttribute("key", pair.Key), text));
			}
			new XDocument(root).Save(FilePath);
		}

		static void Set(string key, object value)
		{
			Values[key] = value;
			Save();
		}

		public static bool HasKey(string key)
		{
			return Values.ContainsKey(key);
		}

		public static void DeleteKey(string key)
		{
			if (Values.Remove(key))
				Save();
		}

		public static void SetInt(string key, int value)
		{
			Set(key, value);
		}

		public static void SetFloat(string key, float value)
		{
			Set(key, value);
		}

		public static void SetString(string key, string value)
		{
			Set(key, value);
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			return Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue = 0f)
		{
			return Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			return Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
		}
	}
}
