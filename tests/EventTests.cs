// Story events, hint messages and zones in Stage3_0/Stage3_1 (example/Scenes.Events.cs): the story shown entry by
// entry and its end states, the hint triggers (delay, hold, repeat, once) and the popup queue, the goal, pit,
// sub-stage shifter and sky change.
using System;
using UnityEngine;
using Xunit;

public class EventTests
{
	static GameObject Player { get { return GameObject.Find("Player"); } }
	static SceneController Scene { get { return Player.GetComponent<SceneController>(); } }
	static string Text(string name) { return GameObject.Find(name).GetComponent<TextMesh>().text; }
	static string Hint { get { var b = GameObject.Find("MessageBody"); return b == null ? null : b.GetComponent<TextMesh>().text; } }
	static void To(float x, float z) { Player.transform.position = new Vector3(x, 0f, z); }

	// The stage from a save with SP, so no SP revival notice queues before the hints.
	static void WithSp(string scene)
	{
		Play.Start(scene, Play.Slot2Prefs("{\"saveSlotIndex\":2,\"exp\":0,\"lv\":1,\"nextStageIndex\":3,\"stageIndex\":\"3\",\"subStageName\":\"" + scene.Substring(7) + "\",\"hp\":500,\"sp\":5,\"slaves\":0,\"formation\":0}"));
	}

	[Fact]
	public void StoryShowsEachEntryThenGivesBattleBack()
	{
		Play.Start("Stage3_0");
		Play.Script("wait 200", "hold 100 UpArrow", "wait 150");
		Assert.Equal(SceneStatus.TALK, Scene.state);
		Assert.Equal(new[] { "The lamp is out.", "Hero" }, new[] { Text("TextBody"), Text("SpeakerName") });
		var left = GameObject.Find("TalkCharacterLeft").renderer.material;
		Assert.Equal("Talk/hero", left.mainTexture.name);
		Assert.True(left.GetColor("_TintColor").a > 0.2f);
		Play.Script("press Return", "wait 5");
		Assert.Equal(new[] { "Light it, then.", "Guide" }, new[] { Text("TextBody"), Text("SpeakerName") });
		Assert.False(GameObject.Find("StoryLamp").GetComponent<Light>().enabled);
		Play.Script("press Return", "wait 5");
		Assert.Equal("There.", Text("TextBody"));
		Assert.True(GameObject.Find("StoryLamp").GetComponent<Light>().enabled);   // the entry's targetName/function
		Play.Script("press Return", "wait 150");
		Assert.Equal(SceneStatus.NONE, Scene.state);
		Assert.Equal(0f, GameObject.Find("BattleUpperUIParts").transform.position.y);
		Assert.Equal(-6f, GameObject.Find("Textarea").transform.position.y);
		Assert.Null(GameObject.Find("StoryZone"));   // a one-time event
	}

	[Theory]
	[InlineData(0f, 5f, "Stage3_boss2")]
	[InlineData(10f, -5f, "EndCreditRoll")]
	public void StoryEndsInAStageShiftOrTheEnding(float x, float z, string next)
	{
		Play.Start("Stage3_1");
		Play.Script("wait 200");
		To(x, z);
		Play.Script("wait 130");
		Assert.Equal(SceneStatus.TALK, Scene.state);
		Play.Script("press Return", "wait 700");
		Assert.Equal(next, Application.loadedLevelName);
	}

	[Fact]
	public void HintsQueueAndHoldWhileThePlayerStaysInside()
	{
		WithSp("Stage3_0");
		Play.Script("wait 200");
		Assert.Equal("Z: attack", Hint);   // the stage-start hint, the key setting named by its key
		Play.Script("hold 2 DownArrow");   // first use of the formation keys: queued after the shown one
		Assert.Equal("Z: attack", Hint);
		Play.Script("wait 60");
		Assert.Equal("Formation keys!", Hint);
		var area = GameObject.Find("MessageArea").GetComponent<PopupMessageAreaController>();
		area.PushMessageFromJSON("{\"messages\":[{\"body\":\"{Nope} {Run}\",\"duration\":9}]}");
		Play.Script("wait 60");
		Assert.Equal("{Nope} Space", Hint);
		area.PushMessage("Plain message.", 2f);
		Play.Script("wait 600");
		Assert.Equal("Plain message.", Hint);
		Play.Script("wait 600");

		To(6f, 4f);   // the hint zone: 1 s delay, held while inside, gone on leaving before its 2 s
		Play.Script("wait 50");
		Assert.Equal("", Hint);
		Play.Script("wait 30");
		Assert.Equal("Stay here to read.", Hint);
		To(0f, -5f);
		Play.Script("wait 5");
		Assert.Equal("", Hint);
		To(6f, 4f);   // within the 5 s repeat cooldown: nothing
		Play.Script("wait 30");
		Assert.Equal("", Hint);
		To(0f, -5f);
		Play.Script("wait 300");
		To(6f, 4f);   // after it: at once
		Play.Script("wait 3");
		Assert.Equal("Stay here to read.", Hint);
	}

	[Fact]
	public void OneTimeHintShowsOnceAndIsHiddenOutsideBattle()
	{
		WithSp("Stage3_1");
		Play.Script("wait 300");
		To(-6f, -5f);
		Play.Script("wait 3");
		Assert.Equal("Only once.", Hint);
		Assert.Null(GameObject.Find("OnceHintZone"));
		Scene.state = SceneStatus.WAIT;
		Play.Script("wait 1");
		Assert.Null(GameObject.Find("MessageBody"));
	}

	[Fact]
	public void ZonesClearEndShiftAndChangeTheSky()
	{
		Play.Start("Stage3_0");
		Play.Script("wait 200");
		var sky = GameObject.Find("Main Camera").GetComponent<Skybox>();
		To(12f, 4f);
		Play.Script("wait 5");
		To(0f, -5f);
		Play.Script("wait 10");
		To(12f, 4f);   // back in before the swap: the fade starts over, once
		Play.Script("wait 25");
		Assert.Equal("sky_day", sky.material.name);   // behind the fade
		Play.Script("wait 25");
		Assert.Equal("sky_night", sky.material.name);
		Assert.NotNull(GameObject.Find("CameraFade"));   // still fading back
		Assert.True(GameObject.Find("SkyLight").GetComponent<Light>().enabled);
		To(24f, 4f);
		Play.Script("wait 3");
		Assert.Equal(SceneStatus.WAIT, Scene.state);   // stage clear
		Play.Script("wait 200");
		Assert.Equal("SelectStage", Application.loadedLevelName);

		Play.Start("Stage3_0");
		Play.Script("wait 200");
		To(-6f, 10f);
		Play.Script("wait 200");
		Assert.Equal(SceneStatus.CONTINUE_CHECK, Scene.state);   // the pit

		Play.Start("Stage3_0");
		Play.Script("wait 200");
		To(6f, 10f);
		Play.Script("wait 3");
		Assert.False(GameObject.Find("ToStage3_1").GetComponent<SubStageShifter>().isActive);
		Play.Script("wait 150");
		Assert.Equal("Stage3_1", Application.loadedLevelName);
		Assert.Equal(new Vector3(0f, 0f, -5f), Player.transform.position);
	}
}
