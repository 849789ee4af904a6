// Stands in for the game's account server: the command line, `Server --port <n> [--data <folder>]`; runs until
// Ctrl+C or the end of the process.
using System;
using System.Threading;

namespace GameServer
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			int port = 0;
			string dataFolder = ServerHost.DefaultDataFolder;
			for (int i = 0; i + 1 < args.Length; i += 2)
			{
				if (args[i] == "--port")
				{
					int.TryParse(args[i + 1], out port);
				}
				else if (args[i] == "--data")
				{
					dataFolder = args[i + 1];
				}
			}
			if (port <= 0 || port > 65535 || args.Length % 2 != 0)
			{
				Console.Error.WriteLine("usage: Server --port <n> [--data <folder>]");
				return 2;
			}

			ManualResetEvent stop = new ManualResetEvent(false);
			Console.CancelKeyPress += (sender, e) =>
			{
				e.Cancel = true;
				stop.Set();
			};
			using (ServerHost.Start(port, dataFolder))
			{
				Console.WriteLine("Server on http://127.0.0.1:" + port + "/ with data folder " + System.IO.Path.GetFullPath(dataFolder));
				stop.WaitOne();
			}
			return 0;
		}
	}
}
