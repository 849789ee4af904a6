// Stand-in for the Unity engine: TextMesh (3D text whose renderer bounds follow the text, by font metrics)
// and the legacy GUIText.
using System;

namespace UnityEngine
{
	public sealed class TextMesh : Component
	{
		// A TextMesh is drawn in pixels of its font at 10 pixels to a unit (so characterSize 0.1 with
		// fontSize 100 is as big as characterSize 1 with fontSize 10).
		const float PixelsPerUnit = 10f;
		const float DefaultFontSize = 16f;
		const float LineHeight = 1.15f;

		public string text { get; set; } = "";

		public Font font { get; set; }

		public int fontSize { get; set; }

		public float characterSize { get; set; } = 1f;

		public float lineSpacing { get; set; } = 1f;

		public float offsetZ { get; set; }

		public float tabSize { get; set; } = 4f;

		public TextAnchor anchor { get; set; } = TextAnchor.UpperLeft;

		public bool richText { get; set; } = true;

		// A TextMesh needs a MeshRenderer (Unity's RequireComponent).
		void Awake()
		{
			if (GetComponent<MeshRenderer>() == null)
				gameObject.AddComponent<MeshRenderer>();
		}

		// Width of a character in ems, after Arial's advances.
		static float Advance(char c)
		{
			if (c == ' ' || c == 'i' || c == 'j' || c == 'l' || c == 'I' || c == '.' || c == ',' || c == ':' || c == ';'
				|| c == '!' || c == '\'' || c == '|' || c == 'f' || c == 't' || c == 'r' || c == '(' || c == ')')
				return 0.28f;
			if (c == 'm' || c == 'w' || c == 'M' || c == 'W' || c == '@' || c == '%')
				return 0.85f;
			if (char.IsUpper(c))
				return 0.68f;
			if (char.IsDigit(c))
				return 0.556f;
			return 0.52f;
		}

		static string StripTags(string s)
		{
			System.Text.StringBuilder b = new System.Text.StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] == '<')
				{
					int close = s.IndexOf('>', i);
					if (close > i)
					{
						string tag = s.Substring(i + 1, close - i - 1).TrimStart('/');
						if (tag.StartsWith("b") || tag.StartsWith("i") || tag.StartsWith("color") || tag.StartsWith("size") || tag.StartsWith("material") || tag.StartsWith("quad"))
						{
							i = close;
							continue;
						}
					}
				}
				b.Append(s[i]);
			}
			return b.ToString();
		}

		// The text's box in the transform's space: its size from the characters and lines, placed by the anchor.
		internal Bounds LocalBounds()
		{
			string s = text ?? "";
			if (richText)
				s = StripTags(s);
			float em = (fontSize > 0 ? fontSize : fontSize == 0 ? (font != null && font.fontSize > 0 ? font.fontSize : DefaultFontSize) : 0f)
				* characterSize / PixelsPerUnit;
			string[] lines = s.Split('\n');
			float width = 0f;
			foreach (string line in lines)
			{
				float w = 0f;
				foreach (char c in line)
					w += c == '\t' ? tabSize * Advance(' ') : Advance(c);
				width = Math.Max(width, w);
			}
			width *= em;
			float height = s.Length == 0 ? 0f : em * (1f + (lines.Length - 1) * LineHeight * lineSpacing);

			float x, y;
			switch (anchor)
			{
				case TextAnchor.UpperLeft: case TextAnchor.MiddleLeft: case TextAnchor.LowerLeft:
					x = width / 2f;
					break;
				case TextAnchor.UpperRight: case TextAnchor.MiddleRight: case TextAnchor.LowerRight:
					x = -width / 2f;
					break;
				default:
					x = 0f;
					break;
			}
			switch (anchor)
			{
				case TextAnchor.UpperLeft: case TextAnchor.UpperCenter: case TextAnchor.UpperRight:
					y = -height / 2f;
					break;
				case TextAnchor.LowerLeft: case TextAnchor.LowerCenter: case TextAnchor.LowerRight:
					y = height / 2f;
					break;
				default:
					y = 0f;
					break;
			}
			return new Bounds(new Vector3(x, y, offsetZ), new Vector3(width, height, 0f));
		}
	}

	// Legacy screen text (GUIElement), a data holder.
	public class GUIText : Behaviour
	{
		public string text { get; set; } = "";

		public int fontSize { get; set; }
	}
}
