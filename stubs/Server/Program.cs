// Stand-in for the game's backend: starts GameServer on 127.0.0.1:PORT (first argument, default 8080).
// While server-error.txt ("CODE MESSAGE") exists in the working directory, calls are answered with that error.
using System;
using System.Threading;

namespace GameServerStub
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			int port = args.Length > 0 ? int.Parse(args[0]) : 8080;
			var server = new GameServer(port) { ErrorFile = "server-error.txt" };
			server.Start();
			Console.WriteLine("Game server stand-in on http://127.0.0.1:" + server.Port + "/ (data: " + server.DataFolder + ", assets: " + server.AssetsFolder + ")");
			var stop = new ManualResetEventSlim();
			Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
			AppDomain.CurrentDomain.ProcessExit += (s, e) => stop.Set();
			stop.Wait();
			server.Stop();
		}
	}
}
