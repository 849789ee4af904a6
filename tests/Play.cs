// Runs the game in this process as the player runs it: a fresh start (the game's static state back to its
// first values, a new data folder), the player's commands, and what the screen shows.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using Player;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	public static class Play
	{
		static readonly string Resources = UnityEngine.Resources.Root;

		// The first values of the game's static fields, taken before any test runs.
		static readonly (FieldInfo field, object value)[] statics = Snapshot();

		public static StringBuilder Output { get; private set; } = new StringBuilder();

		static (FieldInfo, object)[] Snapshot()
		{
			return typeof(Game.Core.Config).Assembly.GetTypes()
				.Where(t => !t.ContainsGenericParameters && t.Namespace != null && (t.Namespace.StartsWith("Game") || t.Namespace == "Easing"))
				.SelectMany(t =>
				{
					System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(t.TypeHandle);
					return t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
						.Where(f => !f.IsLiteral && !f.IsInitOnly)
						.Select(f => (f, f.GetValue(null)));
				}).ToArray();
		}

		// A new game: nothing left from an earlier one; the server's URLs point at the given port. A test that
		// starts in a later scene sets what the scenes before it would have set (a preset, a login) in setup.
		public static void Start(int serverPort = 1, string scene = "Bootloader", string data = null, Action setup = null)
		{
			Engine.Reset();
			foreach ((FieldInfo f, object v) in statics)
				f.SetValue(null, v);
			string root = Path.Combine(Path.GetTempPath(), "program-tests", Guid.NewGuid().ToString("N"));
			CopyResources(Path.Combine(root, "Resources"), serverPort);
			UnityEngine.Resources.Root = Path.Combine(root, "Resources");
			Host.DataFolder = data ?? Path.Combine(root, "data");
			Output = new StringBuilder();
			Host.Out = new StringWriter(Output);
			setup?.Invoke();
			Host.Start(scene);
		}

		static void CopyResources(string to, int port)
		{
			foreach (string file in Directory.GetFiles(Resources, "*", SearchOption.AllDirectories))
			{
				string target = Path.Combine(to, Path.GetRelativePath(Resources, file));
				Directory.CreateDirectory(Path.GetDirectoryName(target));
				File.WriteAllText(target, File.ReadAllText(file).Replace("127.0.0.1:8765", "127.0.0.1:" + port));
			}
		}

		// Runs player commands, one a line; returns what they printed.
		public static string Do(params string[] commands)
		{
			int from = Output.Length;
			foreach (string line in commands)
				Host.Execute(line);
			return Output.ToString(from, Output.Length - from);
		}

		public static string Screen()
		{
			return Host.Screen();
		}

		// The screen holds the text; a failure shows the screen and what the commands printed.
		public static void Shows(string text)
		{
			string screen = Screen();
			Assert.True(screen.Contains(text), "\"" + text + "\" is not on the screen:\n" + screen + "\nOutput:\n" + Output);
		}

		public static int FreePort()
		{
			TcpListener l = new TcpListener(IPAddress.Loopback, 0);
			l.Start();
			int port = ((IPEndPoint)l.LocalEndpoint).Port;
			l.Stop();
			return port;
		}
	}

	// A test of the game scene: its simulator and the player's car.
	public abstract class GameTest
	{
		protected static Game.TrafficSimulator.Simulator Sim
		{
			get { return Game.Core.CoreController.Instance.simulator; }
		}

		protected static Game.TrafficSimulator.PlayerCar Player
		{
			get { return Game.Core.CoreController.Instance.gameplay.carController.PlayerCar; }
		}

		// The files the console saves and loads live on the desktop: a folder of this run's own.
		protected static string Desktop()
		{
			string desktop = Path.Combine(Host.DataFolder, "Desktop");
			Directory.CreateDirectory(desktop);
			Environment.SetEnvironmentVariable("XDG_DESKTOP_DIR", desktop);
			return desktop;
		}
	}
}
