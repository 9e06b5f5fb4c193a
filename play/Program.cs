using System;

/// <summary>The start: the game server stand-in on this machine (or --server HOST:PORT/PATH), the scene "MainMenu", then typed commands from standard input.</summary>
public static class Program
{
	public static int Main(string[] args)
	{
		string server = null, scene = "MainMenu";
		for (int i = 0; i + 1 < args.Length; i++)
		{
			if (args[i] == "--server") server = args[i + 1];
			if (args[i] == "--scene") scene = args[i + 1];
		}
		using (var host = new Host(server, Console.Out) { DevMode = Array.IndexOf(args, "--dev") >= 0, StartScene = scene })
		{
			host.Start();
			Console.WriteLine("Type commands (frames N, wait S, click PATH, press/release PATH, key/hold/unhold NAME, axis NAME V, touch PHASE X Y, send PATH MESSAGE [ARG], set PATH VALUE, get PATH COMPONENT MEMBER, show [PATH], scene, quit).");
			string line;
			while ((line = Console.ReadLine()) != null)
				if (!host.Run(line)) break;
		}
		return 0;
	}
}
