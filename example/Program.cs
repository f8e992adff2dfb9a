// The example: does Unity's part (scenes, frame loop, input) so the game's own code runs.
// dotnet run --project example -- <SceneName> [script]
using System;
using System.IO;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		if (args.Length < 1) {
			Console.Error.WriteLine("usage: Example <SceneName> [script]   (script from standard input when no file is given)");
			return 2;
		}
		Scenes.RegisterAll();
		if (!Scenes.Has(args[0])) {
			Console.Error.WriteLine("unknown scene: " + args[0]);
			return 2;
		}
		TextReader script = args.Length > 1 ? new StreamReader(args[1]) : Console.In;
		Host.LoadScene(args[0]);
		new Runner(Console.Out).Run(script);
		return 0;
	}
}
