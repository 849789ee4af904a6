// The game server stand-in, on a free port with a fresh data folder, for the tests that need it.
using System;
using System.IO;

namespace Tests
{
	public sealed class ServerFixture : IDisposable
	{
		public readonly int Port = Play.FreePort();
		public readonly string Data = Path.Combine(Path.GetTempPath(), "program-tests", "server-" + Guid.NewGuid().ToString("N"));
		readonly IDisposable server;

		public ServerFixture()
		{
			Directory.CreateDirectory(Data);
			foreach (string file in Directory.GetFiles(GameServer.ServerHost.DefaultDataFolder))
				File.Copy(file, Path.Combine(Data, Path.GetFileName(file)));
			server = GameServer.ServerHost.Start(Port, Data, TextWriter.Null);
		}

		public void Dispose()
		{
			server.Dispose();
		}
	}
}
