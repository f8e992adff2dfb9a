// The scene registry: each scene the game loads by name is a short builder that creates the objects the
// game's code looks up, with the game's real components, as the scene file would.
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	static readonly Dictionary<string, Action> all = new Dictionary<string, Action>();

	public static bool Has(string name) { return all.ContainsKey(name); }

	static void Add(string name, Action build)
	{
		all[name] = build;
		Host.RegisterScene(name, build);
	}

	// Registers every scene and resource with the host (tests call it after Host.Reset()).
	public static void RegisterAll()
	{
		all.Clear();
		RegisterGlobal();
		RegisterSlot();
		RegisterConfig();
		RegisterStage();
		RegisterSelect();
		RegisterEnding();
		RegisterSamples();
		RegisterFormation();
	}

	// Each group of scenes lives in a file of its own (Scenes.<Group>.cs).
	static partial void RegisterGlobal();   // GlobalSettings prefab, TitleMenu
	static partial void RegisterSlot();     // LoadSlot
	static partial void RegisterConfig();   // Config, KeyConfig
	static partial void RegisterStage();    // StageCommon prefab, Stage<n>_<sub> battle scenes
	static partial void RegisterSelect();   // SelectStage
	static partial void RegisterEnding();   // EndCreditRoll
	static partial void RegisterFormation();   // FormationInfo (Scenes.Formation.cs)
	static partial void RegisterSamples();  // the sample scripts' scenes (Scenes.Effects.cs)
}
