// What ends or leaves the first stage (Stage0_0), each far from the start point: the goal ahead (its trigger
// clears the stage), a sub-stage shifter to the right (to the shifter's own default, TrialStage2, a scene
// without a stage number), and a burning pit to the left whose damage takes the player's HP to 0; TrialStage2
// has the same pit (a game over there has no continue) and a shifter to the formation info screen.
using System;
using UnityEngine;

public static partial class Scenes
{
	static partial void AddClear(string scene, GameObject objects)
	{
		if (scene != "Stage0_0" && scene != "TrialStage2") return;
		if (scene == "Stage0_0") {
			ClearZone("GoalZone", objects, 0f, 45f, 6f).Add<GoalZoneController>();
			ClearZone("SubStageShifter", objects, 40f, -5f, 6f).Add<SubStageShifter>();
		} else ClearZone("SubStageShifter", objects, 40f, -5f, 6f).Add<SubStageShifter>().shiftScene = "FormationInfo";
		var pit = ClearZone("Pit", objects, -45f, -5f, 20f);
		Kit.Sound(pit, "se_burn", 0.5f);
		var burn = pit.Add<DamageArea>();
		burn.team = 2;
		burn.attack = 300;
	}

	// A square trigger box standing on the floor.
	static GameObject ClearZone(string name, GameObject objects, float x, float z, float width)
	{
		var zone = Shown(Kit.Obj(name, objects).At(x, 1f, z));
		var box = zone.Add<BoxCollider>();
		box.isTrigger = true;
		box.size = new Vector3(width, 2f, width);
		return zone;
	}
}
