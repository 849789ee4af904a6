// Stand-in for the Unity engine: GUI, the immediate-mode controls. Nothing is drawn; every control of a
// frame is recorded (GUI.Controls), and the host's clicks and typed text (GUI.Click, GUI.Type) are what
// the controls return in the next frame. Window functions are called at once, inside GUI.Window.
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace UnityEngine
{
	// One control drawn in a frame, as the host sees it.
	public sealed class GUIControl
	{
		// Position in the frame's drawing order (0 based); the same screen gives the same indices.
		public int Index;
		// "Button", "Toggle", "Toolbar", "Label", "Box", "TextField", "TextArea" or "Window"
		// (GUI.Window and GUI.ModalWindow).
		public string Kind;
		// The label, the caption, the field's current text, a window's title; a toolbar's captions
		// joined by " | ".
		public string Text;
		// The id of the window being drawn (a Window control carries its own id), or -1 outside windows.
		public int Window;
		// A toggle's state as the control returned it this frame.
		public bool Value;
		// A toolbar's selected caption as the control returned it this frame (else -1).
		public int Selected = -1;
		// A toolbar's captions (else null).
		public string[] Options;
		// The rect the script passed (relative to its window or scroll view, as in Unity).
		public Rect Rect;
		// False when drawn with GUI.enabled off (such a control takes no input).
		public bool Enabled = true;

		public override string ToString()
		{
			string s = Index + " " + Kind + " \"" + Text + "\"";
			if (Kind == "Toggle")
				s += Value ? " [on]" : " [off]";
			if (Kind == "Toolbar")
				s += " [selected " + Selected + "]";
			if (Window >= 0 && Kind != "Window")
				s += " (window " + Window + ")";
			if (Kind == "Window")
				s += " (id " + Window + ")";
			if (!Enabled)
				s += " (disabled)";
			return s;
		}
	}

	public class GUI
	{
		public delegate void WindowFunction(int id);

		// A click or text the host asked for, for the control at one index of the next frame.
		sealed class HostInput
		{
			public string Kind;
			public int Option = -1;
			public string Text;
		}

		static GUISkin defaultSkin = new GUISkin();
		static GUISkin currentSkin = defaultSkin;

		static List<GUIControl> drawing;
		static ReadOnlyCollection<GUIControl> published = new List<GUIControl>().AsReadOnly();
		static Dictionary<int, HostInput> queued = new Dictionary<int, HostInput>();
		static Dictionary<int, HostInput> active = new Dictionary<int, HostInput>();
		static int currentWindow = -1;
		static int scrollDepth;

		// State -------------------------------------------------------------------------------------

		public static GUISkin skin
		{
			get { return currentSkin; }
			set { currentSkin = value ?? defaultSkin; }
		}

		public static Color color { get; set; } = Color.white;
		public static bool enabled { get; set; } = true;
		public static int depth { get; set; }
		public static bool changed { get; set; }

		// Host side ---------------------------------------------------------------------------------

		// The controls of the last finished frame, in drawing order (empty before the first frame).
		public static ReadOnlyCollection<GUIControl> Controls
		{
			get { return published; }
		}

		// Clicks control `index` of the last frame: in the next frame the control drawn at that index, if
		// it is again a Button or Toggle, returns the click (a Button true, a Toggle the opposite of its
		// value). False (and nothing queued) when the last frame has no Button or Toggle there.
		public static bool Click(int index)
		{
			GUIControl c = Last(index);
			if (c == null || (c.Kind != "Button" && c.Kind != "Toggle"))
				return false;
			queued[index] = new HostInput { Kind = c.Kind };
			return true;
		}

		// Clicks caption `option` of the Toolbar at `index` of the last frame: in the next frame that
		// toolbar returns `option`. False when there is no toolbar there or no such caption.
		public static bool Click(int index, int option)
		{
			GUIControl c = Last(index);
			if (c == null || c.Kind != "Toolbar" || option < 0 || option >= c.Options.Length)
				return false;
			queued[index] = new HostInput { Kind = c.Kind, Option = option };
			return true;
		}

		// Types into the TextField or TextArea at `index` of the last frame: in the next frame that field
		// returns `text` (the whole new content, not an addition). False when there is no field there.
		public static bool Type(int index, string text)
		{
			GUIControl c = Last(index);
			if (c == null || (c.Kind != "TextField" && c.Kind != "TextArea"))
				return false;
			queued[index] = new HostInput { Kind = c.Kind, Text = text ?? "" };
			return true;
		}

		static GUIControl Last(int index)
		{
			return index >= 0 && index < published.Count ? published[index] : null;
		}

		// Frame loop ---------------------------------------------------------------------------------

		internal static void BeginFrame()
		{
			drawing = new List<GUIControl>();
			active = queued;
			queued = new Dictionary<int, HostInput>();
			currentWindow = -1;
			scrollDepth = 0;
			changed = false;
		}

		internal static void EndFrame()
		{
			if (drawing != null)
				published = drawing.AsReadOnly();
			drawing = null;
			// Input is for one frame: what no matching control took is dropped.
			active = new Dictionary<int, HostInput>();
			currentWindow = -1;
			scrollDepth = 0;
		}

		internal static void Reset()
		{
			drawing = null;
			published = new List<GUIControl>().AsReadOnly();
			queued = new Dictionary<int, HostInput>();
			active = new Dictionary<int, HostInput>();
			currentWindow = -1;
			scrollDepth = 0;
			defaultSkin = new GUISkin();
			currentSkin = defaultSkin;
			color = Color.white;
			enabled = true;
			depth = 0;
			changed = false;
			GUIUtility.Reset();
		}

		// Records a control of the frame being drawn and takes the host input meant for it (null when
		// there is none, when it was meant for another kind, or when GUI.enabled is off). Outside a frame
		// (a call from outside OnGUI) nothing is recorded and there is no input.
		static GUIControl Record(string kind, Rect position, string text, out HostInput input)
		{
			input = null;
			if (drawing == null)
				return null;
			GUIControl c = new GUIControl();
			c.Index = drawing.Count;
			c.Kind = kind;
			c.Text = text ?? "";
			c.Window = currentWindow;
			c.Rect = position;
			c.Enabled = enabled;
			drawing.Add(c);
			HostInput i;
			if (active.TryGetValue(c.Index, out i))
			{
				active.Remove(c.Index);
				if (i.Kind == kind && enabled)
					input = i;
			}
			return c;
		}

		// Labels and boxes ---------------------------------------------------------------------------

		public static void Label(Rect position, string text)
		{
			Label(position, text, skin.label);
		}

		public static void Label(Rect position, string text, GUIStyle style)
		{
			HostInput input;
			Record("Label", position, text, out input);
		}

		public static void Box(Rect position, string text)
		{
			Box(position, text, skin.box);
		}

		public static void Box(Rect position, string text, GUIStyle style)
		{
			HostInput input;
			Record("Box", position, text, out input);
		}

		// Buttons, toggles, toolbars ----------------------------------------------------------------

		public static bool Button(Rect position, string text)
		{
			return Button(position, text, skin.button);
		}

		public static bool Button(Rect position, string text, GUIStyle style)
		{
			HostInput input;
			Record("Button", position, text, out input);
			if (input == null)
				return false;
			changed = true;
			return true;
		}

		public static bool Toggle(Rect position, bool value, string text)
		{
			return Toggle(position, value, text, skin.toggle);
		}

		public static bool Toggle(Rect position, bool value, string text, GUIStyle style)
		{
			HostInput input;
			GUIControl c = Record("Toggle", position, text, out input);
			if (input != null)
			{
				value = !value;
				changed = true;
			}
			if (c != null)
				c.Value = value;
			return value;
		}

		public static int Toolbar(Rect position, int selected, string[] texts)
		{
			return Toolbar(position, selected, texts, skin.button);
		}

		public static int Toolbar(Rect position, int selected, string[] texts, GUIStyle style)
		{
			string[] captions = texts == null ? new string[0] : (string[])texts.Clone();
			HostInput input;
			GUIControl c = Record("Toolbar", position, string.Join(" | ", captions), out input);
			if (input != null && input.Option < captions.Length)
			{
				if (input.Option != selected)
					changed = true;
				selected = input.Option;
			}
			if (c != null)
			{
				c.Options = captions;
				c.Selected = selected;
			}
			return selected;
		}

		// Text fields ---------------------------------------------------------------------------------

		public static string TextField(Rect position, string text)
		{
			return DoText("TextField", position, text, -1);
		}

		public static string TextArea(Rect position, string text)
		{
			return DoText("TextArea", position, text, -1);
		}

		// A field returns the text it was given unless the host typed into it; typed text is cut to
		// maxLength (when not negative).
		static string DoText(string kind, Rect position, string text, int maxLength)
		{
			HostInput input;
			GUIControl c = Record(kind, position, text, out input);
			if (input != null)
			{
				string typed = input.Text;
				if (maxLength >= 0 && typed.Length > maxLength)
					typed = typed.Substring(0, maxLength);
				if (typed != text)
					changed = true;
				text = typed;
				c.Text = text;
			}
			return text;
		}

		// Windows ------------------------------------------------------------------------------------

		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
		{
			return DoWindow(id, clientRect, func, text);
		}

		public static Rect ModalWindow(int id, Rect clientRect, WindowFunction func, string text)
		{
			return DoWindow(id, clientRect, func, text);
		}

		// Records the window, then runs its function with the window current, so the controls it draws
		// carry the window's id. Outside a frame the function is not called. The rect comes back as given
		// (windows are not dragged).
		static Rect DoWindow(int id, Rect clientRect, WindowFunction func, string text)
		{
			HostInput input;
			GUIControl c = Record("Window", clientRect, text, out input);
			if (c == null)
				return clientRect;
			c.Window = id;
			if (func != null)
			{
				int outer = currentWindow;
				int outerScrollDepth = scrollDepth;
				currentWindow = id;
				try
				{
					func(id);
				}
				finally
				{
					currentWindow = outer;
					scrollDepth = outerScrollDepth;
				}
			}
			return clientRect;
		}

		public static void DragWindow()
		{
		}

		public static void FocusWindow(int windowID)
		{
		}

		// Scroll views -------------------------------------------------------------------------------

		// The view is not clipped: every control inside is recorded. The scroll position comes back as
		// given.
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect)
		{
			scrollDepth++;
			return scrollPosition;
		}

		public static void EndScrollView()
		{
			if (scrollDepth > 0)
				scrollDepth--;
		}
	}
}
