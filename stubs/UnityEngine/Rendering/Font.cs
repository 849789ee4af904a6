// Stand-in for the Unity engine: Font (a named font asset; no glyphs).
namespace UnityEngine
{
	public class Font : Object
	{
		public Font()
		{
		}

		public int fontSize { get; set; } = 16;
	}
}
