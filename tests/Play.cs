// Runs the game as the example does: a fresh engine, the example's scenes, an input script, its dump.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;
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
		if (Environment.GetEnvironmentVariable("VERSION_CHECK_URL") == null)   // the title's version check stays on this machine
			Environment.SetEnvironmentVariable("VERSION_CHECK_URL", "http://127.0.0.1:9/current_version.txt");
		Host.Reset();
		cInput.Init();
		RestoreGameStatics();
		Scenes.RegisterAll();
		Host.LoadScene(scene);
	}

	// The game's static fields as the program starts them (a real run starts in a fresh process).
	static List<KeyValuePair<FieldInfo, object>> statics;

	static void RestoreGameStatics()
	{
		if (statics == null) {
			statics = new List<KeyValuePair<FieldInfo, object>>();
			foreach (Type t in typeof(SceneController).Assembly.GetTypes())
				foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsLiteral && !f.IsInitOnly && !t.ContainsGenericParameters) statics.Add(new KeyValuePair<FieldInfo, object>(f, f.GetValue(null)));
		}
		foreach (var s in statics) s.Key.SetValue(null, s.Value);
	}

	// The prefix of a save slot's PlayerPrefs key, as SaveLoadController writes it.
	public static readonly string SlotKey = (string)typeof(SaveLoadController).GetField("keyPrefix", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);

	// PlayerPrefs holding this save record in slot 2, the slot a stage started on its own plays in.
	public static string Slot2Prefs(string record)
	{
		return JsonSerializer.Serialize(new Dictionary<string, object> { ["string"] = new Dictionary<string, string> { [SlotKey + 2] = record } });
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
