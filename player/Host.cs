// The player's host: scene registration, the frame loop and the user's commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Player
{
	public static class Host
	{
		public static string DataFolder = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Program");

		// Where the host's answers go (standard output; tests may read them).
		public static TextWriter Out = Console.Out;

		public static bool Ended
		{
			get { return Engine.QuitRequested; }
		}

		public static void Start(string firstScene = "Bootloader")
		{
			Engine.Reset();
			touches.Clear();
			Application.persistentDataPath = DataFolder;
			// The game saves its files on the desktop; a machine without one gets a folder in the data folder.
			if (!Directory.Exists(System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Desktop")))
			{
				Environment.SetEnvironmentVariable("XDG_DESKTOP_DIR", System.IO.Path.Combine(DataFolder, "Desktop"));
				Directory.CreateDirectory(System.IO.Path.Combine(DataFolder, "Desktop"));
			}
			UnityEngine.Random.InitState(1);
			Scenes.Register();
			Engine.LoadScene(firstScene);
			Engine.Frame();
		}

		// Runs one command line; the answer goes to Out.
		public static void Execute(string line)
		{
			string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0 || words[0].StartsWith("#"))
				return;
			string rest = words.Length > 1 ? words[1].Trim() : "";
			switch (words[0])
			{
				case "wait":
					Engine.Run(Number(rest));
					break;
				case "key":
					Press(rest);
					break;
				case "hold":
					Hold(rest.Split(' ', StringSplitOptions.RemoveEmptyEntries));
					break;
				case "press":
				case "release":
					Set(rest, words[0] == "press", 1f);
					Engine.Frame();
					break;
				case "touch":
					Touch(rest.Split(' ', StringSplitOptions.RemoveEmptyEntries));
					break;
				case "mouse":
					string[] xy = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
					Input.SetMousePosition(new Vector3(Number(xy[0]), Number(xy[1]), 0f));
					HostPointer.Move();
					Engine.Frame();
					break;
				case "click":
					Click(rest);
					break;
				case "type":
					Type(rest);
					break;
				case "gui":
					Gui(rest);
					break;
				case "console":
					ConsoleLine(rest);
					break;
				case "show":
					Show();
					break;
				case "scene":
					Engine.LoadScene(rest);
					Engine.Frame();
					break;
				case "quit":
					Application.Quit();
					break;
				default:
					Out.WriteLine("Unknown command: " + words[0]);
					break;
			}
		}

		static float Number(string text)
		{
			return string.IsNullOrEmpty(text) ? 0f : float.Parse(text, CultureInfo.InvariantCulture);
		}

		// A key (KeyCode name) or a named button pressed for one frame.
		static void Press(string name)
		{
			Set(name, true, 1f);
			Engine.Frame();
			Set(name, false, 0f);
			Engine.Frame();
		}

		// hold <key|button|axis> <value> <seconds>: a key or button is held, an axis keeps the value.
		static void Hold(string[] args)
		{
			string name = args[0].Replace('_', ' ');
			float value = args.Length > 2 ? Number(args[1]) : 1f;
			float seconds = Number(args[args.Length - 1]);
			Set(name, true, value);
			Engine.Run(seconds);
			Set(name, false, 0f);
			Engine.Frame();
		}

		static void Set(string name, bool on, float value)
		{
			if (Enum.TryParse(name, true, out KeyCode key) && !int.TryParse(name, out _))
			{
				Input.SetKey(key, on);
				if (key == KeyCode.Mouse0)
					HostPointer.Press(on);
			}
			else if (Input.IsButtonName(name))
				Input.SetButton(name, on);
			else
				Input.SetAxis(name, on ? value : (float?)null);
		}

		static readonly Dictionary<int, Touch> touches = new Dictionary<int, Touch>();

		// touch <finger> <x> <y> puts a finger down or moves it; touch <finger> up lifts it. One frame runs.
		static void Touch(string[] args)
		{
			int finger = int.Parse(args[0]);
			bool down = touches.TryGetValue(finger, out Touch t);
			if (args[1] == "up")
				t.phase = TouchPhase.Ended;
			else
			{
				Vector2 at = new Vector2(Number(args[1]), Number(args[2]));
				t.deltaPosition = down ? at - t.position : Vector2.zero;
				t.phase = down ? TouchPhase.Moved : TouchPhase.Began;
				t.position = at;
				t.fingerId = finger;
				t.tapCount = 1;
			}
			t.deltaTime = Engine.FrameDelta;
			touches[finger] = t;
			Input.SetTouches(touches.Values.ToArray());
			Engine.Frame();
			foreach (int id in touches.Keys.ToArray())
			{
				Touch held = touches[id];
				held.phase = TouchPhase.Stationary;
				held.deltaPosition = Vector2.zero;
				if (touches[id].phase == TouchPhase.Ended)
					touches.Remove(id);
				else
					touches[id] = held;
			}
			Input.SetTouches(touches.Values.ToArray());
		}

		public static GameObject Find(string path)
		{
			GameObject go = GameObject.Find(path);
			if (go == null)
				Out.WriteLine("No active object at " + path);
			return go;
		}

		static void Click(string path)
		{
			GameObject go = Find(path);
			if (go == null)
				return;
			if (HostPointer.Click(go) == null)
				Out.WriteLine("Nothing takes a click at " + path);
			Engine.Frame();
		}

		// type <object path> <text>: the text typed into an input field, as a user ends the edit.
		static void Type(string rest)
		{
			string[] parts = rest.Split(' ', 2);
			GameObject go = Find(parts[0]);
			if (go == null)
				return;
			InputField field = go.GetComponent<InputField>();
			if (field == null)
			{
				Out.WriteLine("No input field at " + parts[0]);
				return;
			}
			field.ActivateInputField();
			field.text = parts.Length > 1 ? parts[1] : "";
			field.DeactivateInputField();
			Engine.Frame();
		}

		// gui | gui click <n> [option] | gui type <n> <text>
		static void Gui(string rest)
		{
			string[] parts = rest.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
			bool taken = true;
			if (parts.Length == 0)
			{
				foreach (GUIControl c in GUI.Controls)
					Out.WriteLine(c);
				return;
			}
			int index = int.Parse(parts[1]);
			if (parts[0] == "click")
				taken = parts.Length > 2 ? GUI.Click(index, int.Parse(parts[2])) : GUI.Click(index);
			else if (parts[0] == "type")
				taken = GUI.Type(index, parts.Length > 2 ? parts[2] : "");
			if (!taken)
				Out.WriteLine("No such control: " + rest);
			Engine.Frame();
		}

		// The game's own developer console: opened with its key, the line typed, then Return.
		static void ConsoleLine(string line)
		{
			Game.Console.Console console = Game.Console.Console.instace;
			if (console == null || !console)
			{
				Out.WriteLine("The game has no console here.");
				return;
			}
			if (!console.Opened)
				Press(console.activeKeyCode.ToString());
			console.input.text = line;
			Press("Return");
		}

		// The screen in words: every active Text and 3D text, then the IMGUI controls of the last frame.
		public static string Screen()
		{
			StringBuilder sb = new StringBuilder();
			foreach (Canvas canvas in UnityEngine.Object.FindObjectsOfType<Canvas>().Where(c => c.isRootCanvas))
				foreach (Text text in canvas.GetComponentsInChildren<Text>())
					if (text.enabled && !string.IsNullOrEmpty(text.text))
						sb.AppendLine(Path(text.transform) + ": " + text.text.Replace("\n", " / "));
			foreach (TextMesh mesh in UnityEngine.Object.FindObjectsOfType<TextMesh>())
				if (!string.IsNullOrEmpty(mesh.text))
					sb.AppendLine(Path(mesh.transform) + ": " + mesh.text.Replace("\n", " / "));
			foreach (GUIControl c in GUI.Controls)
				sb.AppendLine("gui " + c);
			return sb.ToString();
		}

		static void Show()
		{
			Out.Write(Screen());
		}

		public static string Path(Transform t)
		{
			return t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
		}
	}
}
