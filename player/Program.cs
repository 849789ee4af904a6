// The player: starts the game as the Unity player would (scenes registered, Bootloader loaded, frames of
// 1/60 s) and reads commands, one a line, from standard input or from a file given as argument.
using System;
using System.IO;

namespace Player
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			string script = null;
			for (int i = 0; i < args.Length; i++)
			{
				if (args[i] == "--data" && i + 1 < args.Length)
					Host.DataFolder = args[++i];
				else
					script = args[i];
			}
			TextReader input = script == null ? Console.In : new StreamReader(script);
			Host.Start();
			string line;
			while (!Host.Ended && (line = input.ReadLine()) != null)
				Host.Execute(line);
			return 0;
		}
	}
}
