// Stand-in for the game's server (settings and highscores), written for this project; HTTP on 127.0.0.1 only.
using System;
using System.Collections.Generic;
using System.Threading;

static class Program {
	/// <summary>
	/// PORT SECRET [KEY=VALUE ...]: serves until standard input closes or Ctrl+C.
	/// </summary>
	public static int Main(string[] args) {
		int port;
		if (args.Length < 2 || !int.TryParse(args[0], out port) || port <= 0 || port > 65535) {
			Console.Error.WriteLine("usage: Server PORT SECRET [KEY=VALUE ...]");
			return 2;
		}

		Dictionary<string, string> settings = new Dictionary<string, string>();
		for (int i = 2; i < args.Length; i++) {
			int eq = args[i].IndexOf('=');
			if (eq <= 0) {
				Console.Error.WriteLine("not a KEY=VALUE setting: " + args[i]);
				return 2;
			}
			settings[args[i].Substring(0, eq)] = args[i].Substring(eq + 1);
		}

		GameServer server = new GameServer(port, args[1], settings);
		server.Start();
		Console.WriteLine("Server listening on 127.0.0.1:" + server.Port);

		ManualResetEvent done = new ManualResetEvent(false);
		Console.CancelKeyPress += (sender, e) => {
			e.Cancel = true;
			done.Set();
		};
		Thread input = new Thread(() => {
			while (Console.In.ReadLine() != null) {
			}
			done.Set();
		});
		input.IsBackground = true;
		input.Start();

		done.WaitOne();
		server.Stop();
		return 0;
	}
}
