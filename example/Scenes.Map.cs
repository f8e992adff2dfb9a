// The minimap and the older cameras: the stage's map (MapInitalizer hands its texture to the HUD map), the
// HUD map with the player's arrow and the marker templates units copy, the map markers of slaves, and the
// older cameras (ThirdPersonCameraCustom on the player, SmoothFollow) following the player beside PlayerCamera.
using UnityEngine;

public static partial class Scenes
{
	static partial void AddMap(string scene, GameObject objects)
	{
		var map = Kit.Obj("StageMap", objects).At(0f, -10f, 0f);
		Shown(map).renderer.sharedMaterial.mainTexture = new Texture2D(256, 256) { name = "map_" + scene };
		map.Add<MapInitalizer>().map_size = 200f;
		if (scene != "Stage0_0") return;
		// A wall the camera pulls in before: the player walking right from the start has it between itself and the camera.
		var wall = Kit.Obj("Wall_CAARoot", objects).At(6f, 0f, -10f);
		Shown(Kit.Obj("Wall", wall).At(0f, 2f, 0f)).Add<BoxCollider>().size = new Vector3(10f, 4f, 1f);
	}

	static partial void CommonMap(GameObject root, GameObject player, GameObject ui)
	{
		var map = Kit.Obj("Map", ui).At(4f, 2.5f, 0f);
		var field = Shown(Kit.Obj("stage_ui_map", map));
		field.Add<MapFieldController>().targetMaterial = field.renderer.sharedMaterial;
		Shown(Kit.Obj("stage_ui_map_player", map));
		foreach (string marker in new[] { "stage_ui_map_slave", "stage_ui_map_enemy" }) Shown(Kit.Obj(marker, map));
		player.Add<MapPlayerController>();
		player.GetComponent<SlaveController>().slavePrefab.Add<MapOtherController>().map_pointer_name = "stage_ui_map_slave";

		var old = Kit.Obj("OldCamera", root);
		old.Add<Camera>();
		var third = player.Add<ThirdPersonCameraCustom>();
		third.cameraTransform = old.transform;
		third.inputOffset = Kit.Obj("OldCameraOffset", root);
		var follow = Kit.Obj("FollowCamera", root);
		follow.Add<Camera>();
		follow.Add<SmoothFollow>().target = player.transform;
	}
}
