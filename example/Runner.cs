// The input script: one command a line (wait N, hold N KEY..., press KEY..., axis NAME VALUE, click CAPTION, mousedown OBJECT, dump, quit).
// At the end of the script it dumps once more. The run stops early when the game quits.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class Runner
{
	readonly TextWriter output;

	public Runner(TextWriter output) { this.output = output; }

	public void Run(TextReader script)
	{
		string line;
		while (!Host.QuitRequested && (line = script.ReadLine()) != null) {
			if (!Step(line)) break;
		}
		Dump.Write(output);
	}

	// Runs one command; false on quit.
	public bool Step(string line)
	{
		string[] words = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0 || words[0].StartsWith("#")) return true;
		switch (words[0]) {
		case "wait":
			Frames(int.Parse(words[1]));
			break;
		case "hold":
			var keys = Keys(words, 2);
			foreach (var k in keys) Input.HostSetKey(k, true);
			Frames(int.Parse(words[1]));
			foreach (var k in keys) Input.HostSetKey(k, false);
			break;
		case "press":
			var pressed = Keys(words, 1);
			foreach (var k in pressed) Input.HostSetKey(k, true);
			Frames(1);
			foreach (var k in pressed) Input.HostSetKey(k, false);
			Frames(1);
			break;
		case "axis":
			Input.HostSetAxis(words[1], float.Parse(words[2], System.Globalization.CultureInfo.InvariantCulture));
			break;
		case "click":   // the OnGUI button with this caption
			GUI.HostClick(string.Join(" ", words, 1, words.Length - 1));
			Frames(1);
			break;
		case "mousedown":   // the mouse pressed on this object's collider
			GameObject.Find(string.Join(" ", words, 1, words.Length - 1)).SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
			Frames(1);
			break;
		case "dump":
			Dump.Write(output);
			break;
		case "quit":
			return false;
		default:
			output.WriteLine("unknown command: " + line);
			break;
		}
		return true;
	}

	void Frames(int n)
	{
		for (int i = 0; i < n && !Host.QuitRequested; i++) Host.RunFrame();
	}

	static List<KeyCode> Keys(string[] words, int from)
	{
		var keys = new List<KeyCode>();
		for (int i = from; i < words.Length; i++) keys.Add((KeyCode)Enum.Parse(typeof(KeyCode), words[i], true));
		return keys;
	}
}
