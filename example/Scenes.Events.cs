// Story events, hints and zones, as a level wires them: Stage3_0 holds a story zone (three entries, the last
// lighting a lamp), a hint area, a sky change, a pit, a sub-stage shifter to Stage3_1 and the goal; Stage3_1 a story
// that shifts to the boss sub-stage, one that starts the ending, and a one-time hint. Their StageCommon prefab gets
// the popup area's frame and its stage-start and formation-key hints, and the camera's sky and fade; portraits are
// blank textures in Resources.
using System;
using UnityEngine;

public static partial class Scenes
{
	const string Hint = "{\"meta\":{\"width\":24,\"height\":6,\"charSize\":0.5,\"offset\":\"1,-1\"},\"messages\":[";

	static partial void AddEvents(string scene, GameObject objects)
	{
		if (scene != "Stage3_0" && scene != "Stage3_1") return;
		// The stage-start hint, on the StageCommon these scenes boot with (added as an asset, so only its clone runs).
		var common = GameObject.Find("BootLoader").GetComponent<BootLoaderController>().stageCommon;
		Host.Prefab(() => {
			var area = common.transform.Find("UI Root (2D)/Camera/MessageArea").gameObject;
			var start = area.Add<OnAwakeMessageTrigger>();
			start.messageAreaController = area.GetComponent<PopupMessageAreaController>();
			start.messageJson = new TextAsset(Hint + "{\"body\":\"{Attack}: attack\",\"duration\":4}]}");
			return area;
		});
		foreach (string who in new[] { "hero", "guide" })
			Host.RegisterResource("Talk/" + who, () => new Texture2D(256, 256) { name = "Talk/" + who });
		if (scene == "Stage3_0") {
			Story(objects, "StoryZone", 0f, 5f, SceneStatus.NONE, true, "{\"story\":["
				+ "{\"name\":\"Hero\",\"body\":\"The lamp is out.\",\"left\":\"Talk/hero\"},"
				+ "{\"name\":\"Guide\",\"body\":\"Light it, then.\",\"left\":\"Talk/hero\",\"right\":\"Talk/guide\"},"
				+ "{\"name\":\"Hero\",\"body\":\"There.\",\"right\":\"Talk/guide\",\"targetName\":\"StoryLamp\",\"function\":\"Fadein\"}]}");
			Lamp("StoryLamp", objects, 0f, 5f);
			var hint = Area("HintZone", objects, 6f, 4f).Add<MessageTrigger>();
			hint.messageJson = new TextAsset(Hint + "{\"body\":\"Stay here to read.\",\"duration\":2}]}");
			hint.atFirstOffsetTime = 1f;
			hint.timeIntervalToRepeat = 5f;
			hint.holdMessageUntilExitArea = true;
			var sky = Area("SkyZone", objects, 12f, 4f);
			sky.Add<ChangeSky>().skyboxMaterial = new Material("sky_night");
			sky.Add<ChangeLight>().target = Lamp("SkyLight", objects, 12f, 4f);
			Area("Pit", objects, -6f, 10f).Add<DeadZoneController>();
			Area("ToStage3_1", objects, 6f, 10f).Add<SubStageShifter>().shiftScene = "Stage3_1";
			Area("Goal", objects, 24f, 4f).Add<GoalZoneController>();
		} else {
			Story(objects, "BossStoryZone", 0f, 5f, SceneStatus.EVENT_SHIFT_STAGE, false,
				"{\"story\":[{\"name\":\"Guide\",\"body\":\"It waits below.\",\"right\":\"Talk/guide\"}]}").shiftScene = "Stage3_boss2";
			Story(objects, "EndingStoryZone", 10f, -5f, SceneStatus.ENDING, false,
				"{\"story\":[{\"name\":\"Hero\",\"body\":\"It is over.\",\"left\":\"Talk/hero\"}]}");
			var once = Area("OnceHintZone", objects, -6f, -5f).Add<MessageTrigger>();
			once.messageJson = new TextAsset(Hint + "{\"body\":\"Only once.\",\"duration\":1}]}");
			once.isOneTime = true;
		}
	}

	static GameObject Area(string name, GameObject parent, float x, float z)
	{
		var go = Kit.Obj(name, parent).At(x, 0f, z);
		var box = go.Add<BoxCollider>();
		box.isTrigger = true;
		box.center = new Vector3(0f, 1f, 0f);
		box.size = new Vector3(3f, 2f, 3f);
		return go;
	}

	static EventController Story(GameObject parent, string name, float x, float z, SceneStatus next, bool move, string json)
	{
		var ev = Area(name, parent, x, z).Add<EventController>();
		ev.storyJson = new TextAsset(json);
		ev.NextSceneStatus = next;
		ev.isMove = move;
		ev.isOneTime = true;
		return ev;
	}

	// A light, off at first, that ChangeLight switches on at a fade's full cover (or a story calls Fadein on).
	static Light Lamp(string name, GameObject parent, float x, float z)
	{
		var go = Kit.Obj(name, parent).At(x, 3f, z);
		var light = go.Add<Light>();
		light.enabled = false;
		if (name == "StoryLamp") go.Add<ChangeLight>().target = light;
		return light;
	}

	// StageCommon's part: the popup area's frame and the formation keys' hint; the Main Camera gets a Skybox and the CameraFade
	// overlay ChangeSky looks up.
	static GameObject EventCommon(GameObject common)
	{
		var ui = common.transform.Find("UI Root (2D)/Camera").gameObject;
		var area = ui.transform.Find("MessageArea").gameObject;
		var frame = area.Add<SpriteScallingController>();
		frame.centerSprite = Shown(Kit.Obj("FrameCenter", area));
		frame.leftSprite = Shown(Kit.Obj("FrameLeft", area));
		frame.rightSprite = Shown(Kit.Obj("FrameRight", area));
		frame.upSprite = Shown(Kit.Obj("FrameUp", area));
		frame.downSprite = Shown(Kit.Obj("FrameDown", area));
		var keys = Kit.Obj("FormationKeyHint", area).Add<KeyboardInputObserverToNotify>();
		keys.notifyTarget = area;
		keys.notifyMessage = new TextAsset(Hint + "{\"body\":\"Formation keys!\",\"duration\":1}]}");
		var cam = common.transform.Find("Main Camera").gameObject;
		cam.Add<Skybox>().material = new Material("sky_day");
		var fade = Shown(Kit.Obj("CameraFade", cam)).Add<CameraFade>();
		fade.time = 0.5f;
		fade.ColorPropertyName = "_Color";
		return common;
	}
}
