// The player's host: scene registration, the frame loop and the user's commands.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

namespace Player
{
	public static class Host
	{
		public static string DataFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Program");

		public static bool Ended
		{
			get { return Engine.QuitRequested; }
		}

		public static void Start(string firstScene = "Bootloader")
		{
			Engine.Reset();
			Application.persistentDataPath = DataFolder;
			UnityEngine.Random.InitState(1);
			Scenes.Register();
			Engine.LoadScene(firstScene);
			Engine.Frame();
		}

		// Runs one command line; the answer goes to standard output.
		public static void Execute(string line)
		{
			string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0 || words[0].StartsWith("#"))
				return;
			string rest = words.Length > 1 ? words[1] : "";
			switch (words[0])
			{
				case "wait":
					Engine.Run(Seconds(rest));
					break;
				case "quit":
					Application.Quit();
					break;
				default:
					Console.WriteLine("Unknown command: " + words[0]);
					break;
			}
		}

		static float Seconds(string text)
		{
			return string.IsNullOrEmpty(text) ? 0f : float.Parse(text, CultureInfo.InvariantCulture);
		}
	}
}
