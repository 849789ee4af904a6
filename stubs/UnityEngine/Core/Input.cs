// Stand-in for the Unity engine: Input, driven by the host. The host presses and releases keys, mouse
// buttons and named buttons, sets axes, the mouse position and touches; "down" and "up" last one frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static readonly HashSet<string> buttonsHeld = new HashSet<string>();
		static readonly HashSet<string> buttonsDown = new HashSet<string>();
		static Vector3 mouse;
		static Vector3 mouseDelta;
		static Touch[] currentTouches = new Touch[0];

		// The keys of the game's Input Manager buttons.
		static readonly Dictionary<string, KeyCode[]> buttonKeys = new Dictionary<string, KeyCode[]>
		{
			{ "Jump", new[] { KeyCode.Space } },
			{ "Cancel", new[] { KeyCode.Escape } },
			{ "Submit", new[] { KeyCode.Return } },
			{ "Camera", new[] { KeyCode.C } },
			{ "TopDownCamera", new[] { KeyCode.V } },
			{ "LeftIndicator", new[] { KeyCode.Q } },
			{ "RightIndicator", new[] { KeyCode.E } },
			{ "LookLeft", new[] { KeyCode.Z } },
			{ "LookRight", new[] { KeyCode.X } },
			{ "Fire1", new[] { KeyCode.Mouse0, KeyCode.LeftControl } },
		};

		public static bool enabled { get; set; } = true;

		public static Vector3 mousePosition
		{
			get { return mouse; }
		}

		public static Touch[] touches
		{
			get { return (Touch[])currentTouches.Clone(); }
		}

		public static bool GetKey(KeyCode key)
		{
			return held.Contains(key);
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return down.Contains(key);
		}

		public static bool GetKeyUp(KeyCode key)
		{
			return up.Contains(key);
		}

		public static bool GetMouseButton(int button)
		{
			return GetKey(KeyCode.Mouse0 + button);
		}

		public static bool GetMouseButtonDown(int button)
		{
			return GetKeyDown(KeyCode.Mouse0 + button);
		}

		public static bool GetMouseButtonUp(int button)
		{
			return GetKeyUp(KeyCode.Mouse0 + button);
		}

		static bool AnyKey(string button, HashSet<KeyCode> set)
		{
			if (buttonKeys.TryGetValue(button, out KeyCode[] keys))
				foreach (KeyCode k in keys)
					if (set.Contains(k))
						return true;
			return false;
		}

		/// <summary>
		/// A name that is neither in buttonKeys nor set by the host reads as not pressed in this
		/// stub; Unity throws for a button that is not set up in the Input Manager.
		/// </summary>
		public static bool GetButton(string buttonName)
		{
			return buttonsHeld.Contains(buttonName) || AnyKey(buttonName, held);
		}

		public static bool GetButtonDown(string buttonName)
		{
			return buttonsDown.Contains(buttonName) || AnyKey(buttonName, down);
		}

		/// <summary>
		/// Keyboard axes jump straight to -1, 0 or 1 in this stub, and an unknown axis gives 0;
		/// Unity smooths keyboard axes over time and throws for an axis that is not set up.
		/// </summary>
		public static float GetAxis(string axisName)
		{
			if (axes.TryGetValue(axisName, out float value))
				return value;
			switch (axisName)
			{
				case "Horizontal":
					return KeyAxis(KeyCode.RightArrow, KeyCode.D, KeyCode.LeftArrow, KeyCode.A);
				case "Vertical":
					return KeyAxis(KeyCode.UpArrow, KeyCode.W, KeyCode.DownArrow, KeyCode.S);
				case "Mouse X":
					return mouseDelta.x * 0.1f;
				case "Mouse Y":
					return mouseDelta.y * 0.1f;
			}
			return 0f;
		}

		/// <summary>
		/// Gives the same value as GetAxis in this stub; in Unity only GetAxisRaw skips the
		/// smoothing of keyboard axes.
		/// </summary>
		public static float GetAxisRaw(string axisName)
		{
			return GetAxis(axisName);
		}

		static float KeyAxis(KeyCode plus, KeyCode plus2, KeyCode minus, KeyCode minus2)
		{
			float v = 0f;
			if (held.Contains(plus) || held.Contains(plus2))
				v += 1f;
			if (held.Contains(minus) || held.Contains(minus2))
				v -= 1f;
			return v;
		}

		// Host side ----------------------------------------------------------------------------------

		// Presses (true) or releases (false) a key or a mouse button (KeyCode.Mouse0...).
		public static void SetKey(KeyCode key, bool pressed)
		{
			if (pressed && held.Add(key))
				down.Add(key);
			else if (!pressed && held.Remove(key))
				up.Add(key);
		}

		// Presses or releases a named button (Jump, Cancel, Camera, ...).
		public static void SetButton(string name, bool pressed)
		{
			if (pressed && buttonsHeld.Add(name))
				buttonsDown.Add(name);
			else if (!pressed)
				buttonsHeld.Remove(name);
		}

		public static bool IsButtonName(string name)
		{
			return buttonKeys.ContainsKey(name);
		}

		// Sets a named axis (Horizontal, Vertical, Mouse ScrollWheel, WheelVertical, ...); null lets it go.
		public static void SetAxis(string name, float? value)
		{
			if (value.HasValue)
				axes[name] = value.Value;
			else
				axes.Remove(name);
		}

		public static void SetMousePosition(Vector3 position)
		{
			mouseDelta += position - mouse;
			mouse = position;
		}

		public static void SetTouches(params Touch[] value)
		{
			currentTouches = value ?? new Touch[0];
		}

		// The end of a frame: what was pressed or released is no longer new.
		internal static void EndFrame()
		{
			down.Clear();
			up.Clear();
			buttonsDown.Clear();
			mouseDelta = Vector3.zero;
		}

		internal static void Reset()
		{
			held.Clear();
			EndFrame();
			axes.Clear();
			buttonsHeld.Clear();
			mouse = Vector3.zero;
			currentTouches = new Touch[0];
			enabled = true;
		}
	}

	public struct Touch
	{
		public int fingerId { get; set; }

		public Vector2 position { get; set; }

		public Vector2 deltaPosition { get; set; }

		public float deltaTime { get; set; }

		public int tapCount { get; set; }

		public TouchPhase phase { get; set; }
	}

	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Stationary = 2,
		Ended = 3,
		Canceled = 4
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
		Exclaim = 33, DoubleQuote = 34, Hash = 35, Dollar = 36, Ampersand = 38, Quote = 39, LeftParen = 40,
		RightParen = 41, Asterisk = 42, Plus = 43, Comma = 44, Minus = 45, Period = 46, Slash = 47,
		Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54, Alpha7 = 55,
		Alpha8 = 56, Alpha9 = 57, Colon = 58, Semicolon = 59, Less = 60, Equals = 61, Greater = 62,
		Question = 63, At = 64, LeftBracket = 91, Backslash = 92, RightBracket = 93, Caret = 94,
		Underscore = 95, BackQuote = 96,
		A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108,
		M = 109, N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119,
		X = 120, Y = 121, Z = 122, Delete = 127,
		Keypad0 = 256, Keypad1 = 257, Keypad2 = 258, Keypad3 = 259, Keypad4 = 260, Keypad5 = 261,
		Keypad6 = 262, Keypad7 = 263, Keypad8 = 264, Keypad9 = 265, KeypadPeriod = 266, KeypadDivide = 267,
		KeypadMultiply = 268, KeypadMinus = 269, KeypadPlus = 270, KeypadEnter = 271, KeypadEquals = 272,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Insert = 277, Home = 278,
		End = 279, PageUp = 280, PageDown = 281,
		F1 = 282, F2 = 283, F3 = 284, F4 = 285, F5 = 286, F6 = 287, F7 = 288, F8 = 289, F9 = 290, F10 = 291,
		F11 = 292, F12 = 293,
		Numlock = 300, CapsLock = 301, ScrollLock = 302, RightShift = 303, LeftShift = 304,
		RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
		Mouse0 = 323, Mouse1 = 324, Mouse2 = 325, Mouse3 = 326, Mouse4 = 327, Mouse5 = 328, Mouse6 = 329
	}
}
