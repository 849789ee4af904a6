// Stand-in for the Unity engine: IMGUI styles and skins (GUIStyle, GUIStyleState, GUISkin, TextAnchor).
// Plain data: the scripts mutate the skin's shared styles in place.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextAnchor
	{
		UpperLeft = 0,
		UpperCenter = 1,
		UpperRight = 2,
		MiddleLeft = 3,
		MiddleCenter = 4,
		MiddleRight = 5,
		LowerLeft = 6,
		LowerCenter = 7,
		LowerRight = 8
	}

	// The look of a style in one state (normal, hover, active, focused and their "on" forms).
	[Serializable]
	public sealed class GUIStyleState
	{
		public Texture2D background { get; set; }
		public Color textColor { get; set; }

		public GUIStyleState()
		{
			textColor = Color.black;
		}
	}

	[Serializable]
	public sealed class GUIStyle
	{
		public string name { get; set; }

		public GUIStyleState normal { get; set; }
		public GUIStyleState hover { get; set; }
		public GUIStyleState active { get; set; }
		public GUIStyleState focused { get; set; }
		public GUIStyleState onNormal { get; set; }
		public GUIStyleState onActive { get; set; }
		public GUIStyleState onFocused { get; set; }

		public TextAnchor alignment { get; set; }

		public GUIStyle()
		{
			name = "";
			normal = new GUIStyleState();
			hover = new GUIStyleState();
			active = new GUIStyleState();
			focused = new GUIStyleState();
			onNormal = new GUIStyleState();
			onActive = new GUIStyleState();
			onFocused = new GUIStyleState();
		}

		internal GUIStyle(string name, TextAnchor alignment, Color textColor) : this()
		{
			this.name = name;
			this.alignment = alignment;
			foreach (GUIStyleState s in new[] { normal, hover, active, focused, onNormal, onActive, onFocused })
				s.textColor = textColor;
		}

		public override string ToString()
		{
			return "GUIStyle '" + name + "'";
		}
	}

	// A set of styles. GUI.skin is one shared instance (a fresh one after Engine.Reset), so a style taken
	// from it and changed stays changed for every later control and frame.
	public sealed class GUISkin : Object
	{
		readonly Dictionary<string, GUIStyle> styles = new Dictionary<string, GUIStyle>(StringComparer.OrdinalIgnoreCase);

		public GUISkin()
		{
			name = "GameSkin";
			Color text = new Color(0.9f, 0.9f, 0.9f, 1f);
			label = new GUIStyle("label", TextAnchor.UpperLeft, text);
			button = new GUIStyle("button", TextAnchor.MiddleCenter, text);
			toggle = new GUIStyle("toggle", TextAnchor.UpperLeft, text);
			window = new GUIStyle("window", TextAnchor.UpperCenter, text);
			box = new GUIStyle("box", TextAnchor.UpperCenter, text);
			Slot("textfield", new GUIStyle("textfield", TextAnchor.UpperLeft, text));
			Slot("textarea", new GUIStyle("textarea", TextAnchor.UpperLeft, text));
		}

		GUIStyle Slot(string key, GUIStyle value)
		{
			styles[key] = value;
			return value;
		}

		GUIStyle Get(string key)
		{
			GUIStyle s;
			styles.TryGetValue(key, out s);
			return s;
		}

		public GUIStyle label { get { return Get("label"); } set { Slot("label", value); } }
		public GUIStyle button { get { return Get("button"); } set { Slot("button", value); } }
		public GUIStyle toggle { get { return Get("toggle"); } set { Slot("toggle", value); } }
		public GUIStyle window { get { return Get("window"); } set { Slot("window", value); } }
		public GUIStyle box { get { return Get("box"); } set { Slot("box", value); } }

		// The skin's own style by its built-in name ("Label", "Toggle", "Button", "Window", "Box",
		// "TextField", "TextArea"; case does not matter, as in Unity). An unknown name logs a warning and
		// gives an empty style, as Unity's GUIStyle.none.
		public GUIStyle GetStyle(string styleName)
		{
			GUIStyle s = styleName == null ? null : Get(styleName);
			if (s != null)
				return s;
			Debug.LogWarning("Unable to find style '" + styleName + "' in skin '" + name + "'");
			return new GUIStyle();
		}
	}
}
