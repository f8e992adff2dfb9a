// The save slots screen (LoadSlot): the titles for each mode and the three slots, each a button Slot<n> with its
// record shown by SlotSaveStatus<n>, which the button's click reaches.
using System;
using UnityEngine;

public static partial class Scenes
{
	static partial void RegisterSlot()
	{
		Add("LoadSlot", BuildLoadSlot);
	}

	static void BuildLoadSlot()
	{
		Kit.Obj("SlotBoot").Add<SlotBootController>().globalSettings = GlobalSettingsPrefab();
		Kit.Obj("TitleBack").Add<TitleBackController>();   // Catch or Run goes back to the title
		Kit.Sound(Kit.Obj("BgmResouce"), "bgm_title", 120f, 1f);

		var camera = Kit.Obj("Camera", Kit.Obj("UI Root (2D)"));
		camera.Add<Camera>();
		camera.Add<UICamera>();
		var panel = Kit.Obj("Panel", camera);
		// SaveLoadController.DisplaySlots leaves the one the mode names: new game, load or save.
		var titles = new[] { "reset_title", "load_title", "save_title" };
		var texts = new[] { "New game: pick a slot", "Continue: pick a slot", "Save: pick a slot" };
		for (int i = 0; i < titles.Length; i++) Kit.Obj(titles[i], panel).At(0f, 3f, 0f).Add<TextMesh>().text = texts[i];

		UIButtonKeys above = null;
		for (int n = 1; n <= 3; n++) {
			var slot = Kit.Obj("Slot" + n, panel, "UIButton").At(0f, 2f - 1.5f * n, 0f);
			var keys = slot.Add<UIButtonKeys>();
			keys.startsSelected = n == 1;
			if (above != null) { above.selectOnDown = keys; keys.selectOnUp = above; }
			above = keys;
			var status = Kit.Obj("SlotSaveStatus" + n, slot);
			status.Add<TextMesh>();
			status.Add<SlotSaveStatusController>();
			var message = slot.Add<UIButtonMessage>();
			message.target = status;
			message.functionName = "SelectSlot";
			slot.Add<UIButtonSound>().audioClip = new AudioClip("se_select", 0.3f);
		}
	}
}
