// The stage select (SelectStage): the stage's name, picture and text, each a row of sprites one of which
// StageUIChangeController fades in for the picked number, and the arrows either side. Its boot loader is a
// SYSTEM one: a cleared stage loads this scene with StageCommon still kept, and the loader drops it.
using System;
using UnityEngine;

public static partial class Scenes
{
	static partial void RegisterSelect()
	{
		Add("SelectStage", BuildSelectStage);
	}

	static void BuildSelectStage()
	{
		var boot = Kit.Obj("BootLoader").Add<BootLoaderController>();
		boot.type = BootType.SYSTEM;
		boot.globalSettings = GlobalSettingsPrefab();
		Kit.Sound(Kit.Obj("BgmResouce"), "bgm_title", 120f, 1f);

		var camera = Kit.Obj("Camera", Kit.Obj("UI Root (2D)"));
		camera.Add<Camera>();
		camera.Add<UICamera>();
		var panel = Kit.Obj("Panel", camera);

		var select = Kit.Obj("StageSelect");
		var ssc = select.Add<StageSelectController>();
		Kit.Sound(select, null, 0f);
		ssc.SE_enter = new AudioClip("se_decide", 0.5f);
		ssc.SE_tap = new AudioClip("se_select", 0.3f);
		ssc.nameRoot = StageRow(panel, "name", 2f);
		ssc.imgRoot = StageRow(panel, "img", 0f);
		ssc.textRoot = StageRow(panel, "text", -2f);
		ssc.selectorLeft = Kit.Obj("selectorLeft", panel).At(-4f, 0f, 0f);
		ssc.selectorRight = Kit.Obj("selectorRight", panel).At(4f, 0f, 0f);
		foreach (GameObject arrow in new[] { ssc.selectorLeft, ssc.selectorRight }) {
			Tinted(arrow, Color.white);
			arrow.Add<TweenColorJs>();
		}
	}

	// A root whose StageUIChangeController shows the child stage_<kind>_<n> for stage n (found by the tag).
	static GameObject StageRow(GameObject panel, string kind, float y)
	{
		var root = Kit.Obj("stage_" + kind, panel).At(0f, y, 0f);
		var change = root.Add<StageUIChangeController>();
		change.prefix = "stage_" + kind + "_";
		change.Tag = "StageSelect_" + kind;
		for (int n = 0; n <= SaveLoadController.MAX_STAGE_INDEX; n++)
			Tinted(Kit.Obj(change.prefix + n, root, change.Tag), Color.white);
		return root;
	}
}
