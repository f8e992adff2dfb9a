// Runs the game as the example does: a fresh engine, the example's scenes, an input script, its dump.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Play
{
	// Starts a scene with a fresh engine and an empty PlayerPrefs file of its own.
	public static void Start(string scene, string prefs = null)
	{
		string path = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".json");
		if (prefs != null) File.WriteAllText(path, prefs);
		Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", path);
		Host.Reset();
		Scenes.RegisterAll();
		Host.LoadScene(scene);
	}

	// Runs script lines; returns what the run printed (dumps included).
	public static string Script(params string[] lines)
	{
		var output = new StringWriter();
		var runner = new Runner(output);
		foreach (string line in lines) if (!runner.Step(line)) break;
		return output.ToString();
	}
}
