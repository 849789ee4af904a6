// Stand-in for the Unity engine: Application (scene loads through the host's scene builders, quit, URLs,
// the platform the game was built for), Screen and Cursor.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		static string dataFolder;

		// URLs the game asked the system to open (a browser or mail program, which the host does not have).
		public static readonly List<string> OpenedURLs = new List<string>();

		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		public static event LogCallback logMessageReceived;

		public static RuntimePlatform platform
		{
			get { return RuntimePlatform.WindowsPlayer; }
		}

		// The folder of PlayerPrefs and the game's saved files; the host sets it.
		public static string persistentDataPath
		{
			get
			{
				if (dataFolder == null)
					dataFolder = Path.Combine(Path.GetTempPath(), "Program-player");
				Directory.CreateDirectory(dataFolder);
				return dataFolder;
			}
			set { dataFolder = value; }
		}

		public static void LoadLevel(string name)
		{
			Engine.RequestScene(name, null);
		}

		public static AsyncOperation LoadLevelAsync(string name)
		{
			AsyncOperation op = new AsyncOperation();
			Engine.RequestScene(name, op);
			return op;
		}

		public static bool CanStreamedLevelBeLoaded(string levelName)
		{
			return Engine.HasScene(levelName);
		}

		public static void Quit()
		{
			Engine.QuitRequested = true;
		}

		public static void OpenURL(string url)
		{
			OpenedURLs.Add(url);
			Console.Out.WriteLine("OpenURL: " + url);
		}

		internal static void Logged(string text, LogType type)
		{
			logMessageReceived?.Invoke(text, "", type);
		}

		internal static void Reset()
		{
			OpenedURLs.Clear();
		}
	}

	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		WindowsEditor = 7,
		LinuxPlayer = 13
	}

	public static class Screen
	{
		public static int width { get; set; } = 1280;

		public static int height { get; set; } = 720;

		public static float dpi { get; set; } = 96f;
	}

	public static class Cursor
	{
		public static bool visible { get; set; } = true;

		public static CursorLockMode lockState { get; set; }
	}

	public enum CursorLockMode
	{
		None = 0,
		Locked = 1,
		Confined = 2
	}
}
