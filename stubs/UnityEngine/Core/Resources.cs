// Stand-in for the Unity engine: Resources.Load reads the game's data files copied next to the binaries
// (src/Resources → Resources/), and TextAsset holds their text.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Resources
	{
		// The folder that answers Resources.Load ("Config/Cars" → <Root>/Config/Cars.xml).
		public static string Root = Path.Combine(AppContext.BaseDirectory, "Resources");

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			string full = Path.Combine(Root, path);
			string dir = Path.GetDirectoryName(full);
			if (!Directory.Exists(dir))
				return null;
			string file = Directory.GetFiles(dir, Path.GetFileName(full) + ".*").OrderBy(f => f).FirstOrDefault();
			if (file == null)
				return null;
			if (!systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
				return null;
			return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(full) };
		}
	}

	public class TextAsset : Object
	{
		readonly string content;

		public TextAsset() : this("")
		{
		}

		public TextAsset(string text)
		{
			content = text;
		}

		public string text
		{
			get { return content; }
		}

		public override string ToString()
		{
			return content;
		}
	}
}
