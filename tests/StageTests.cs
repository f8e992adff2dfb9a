// The battle scenes: the first load and a sub-stage shift, the stage-start save and its sign, the pause menu,
// its help and image screens, back to the title; the rules of SceneController's timed transitions.
using System;
using System.Collections;
using UnityEngine;
using Xunit;

public class StageTests
{
	static GameObject Player { get { return GameObject.Find("Player"); } }
	static SceneController Scene { get { return Player.GetComponent<SceneController>(); } }
	/// <summary>
	/// Stage saves in these scenes are read from the slot 2 key.
	/// </summary>
	static Hashtable Record() { return (Hashtable)JSONParse.Parse(PlayerPrefs.GetString(Play.SlotKey + 2)); }
	/// <summary>
	/// The alpha of the NowSaving sign's material shows whether the sign is visible.
	/// </summary>
	static float SavingAlpha() { return GameObject.Find("NowSaving").renderer.material.color.a; }
	static string Effects() { return Line(Play.Script("dump"), "Main Camera"); }

	static string Line(string dump, string name)
	{
		// Only nested paths match. It returns the first match, or null when the object is gone,
		// which Assert.Null relies on.
		foreach (string l in dump.Split('\n')) if (l.Contains("/" + name + " @")) return l;
		return null;
	}

	[Fact]
	public void FirstLoadShowsTheStartBannerAndSavesTheStageStart()
	{
		Play.Start("Stage0_0");
		// Escape at frame 5 falls inside the start banner and must not pause.
		string dump = Play.Script("wait 5", "press Escape", "dump");
		Assert.Equal(SceneStatus.WAIT, Scene.state);   // the banner's 3 s: no pause
		Assert.Contains("tween.a=0.00->1.00", Line(dump, "CutInGraphStageStart"));
		Assert.False(GameObject.Find("SaveLoad").GetComponent<SaveLoadController>().isFirstLoad);
		Hashtable r = Record();
		// A first load with no saved prefs records hp 500 with no slaves and formation 0.
		Assert.Equal(new object[] { "0", "0", 500, 0, 0 }, new[] { r["stageIndex"], r["subStageName"], r["hp"], r["slaves"], r["formation"] });
		Assert.Equal(1f, SavingAlpha());
		// 185 frames in all pass the banner's 3 s at 60 frames a second, the rate the timed
		// transition test bears out.
		Play.Script("wait 180");
		Assert.Equal(SceneStatus.NONE, Scene.state);

		Play.Script("press Escape", "wait 40");   // the sign goes on real time, the pause stops game time
		Assert.Equal(1f, SavingAlpha());
		Play.Script("wait 20");
		Assert.Equal(0f, SavingAlpha());
		// Sixty paused frames barely move game time past the roughly 3.1 s reached before the
		// pause.
		Assert.InRange(Time.time, 3.1f, 3.2f);
	}

	[Fact]
	public void SubStageKeepsStageCommonAndInitsTheScene()
	{
		Play.Start("Stage1_0");
		Play.Script("wait 5");
		GameObject common = GameObject.Find("StageCommon");
		// The shift is asked for by message with the next scene's name.
		Player.SendMessage("SetShiftStage", "Stage1_1");
		Play.Script("wait 150");
		Assert.Equal("Stage1_1", Application.loadedLevelName);
		Assert.Same(common, GameObject.Find("StageCommon"));
		Assert.Equal(SceneStatus.NONE, Scene.state);
		Assert.Equal(new object[] { "1", "1" }, new[] { Record()["stageIndex"], Record()["subStageName"] });
	}

	[Fact]
	public void PauseStopsTheGameAndItsSoundsUntilPausedAgain()
	{
		Play.Start("Stage0_0");
		AudioSource se = Player.audio;
		// A 5 s clip is still playing when the pause comes, so the pause must stop it and
		// unpausing must restart it.
		se.clip = new AudioClip("se_charge", 5f);
		se.Play();
		string dump = Play.Script("wait 185", "press Escape", "wait 2", "dump");
		Assert.Equal(SceneStatus.PAUSE, Scene.state);
		Assert.Equal(0f, Time.timeScale);
		Assert.False(se.isPlaying);
		Assert.Contains("selected", Line(dump, "BackButton"));
		// The camera line ends with the effects that are off. Paused, only MotionBlur is off;
		// unpaused, all three are.
		Assert.EndsWith("off=MotionBlur", Line(dump, "Main Camera"));

		dump = Play.Script("press Escape", "wait 2", "dump");
		Assert.Equal(SceneStatus.NONE, Scene.state);
		Assert.Equal(1f, Time.timeScale);
		Assert.True(se.isPlaying);
		Assert.Null(Line(dump, "BackButton"));
		Assert.EndsWith("off=GrayscaleEffect,BlurEffect,MotionBlur", Line(dump, "Main Camera"));
	}

	[Fact]
	public void HelpAndImageScreensOpenFromThePauseMenuAndCloseBack()
	{
		Play.Start("Stage0_0");
		// One DownArrow from Back and Return open the help screen.
		string dump = Play.Script("wait 185", "press Escape", "press DownArrow", "press Return", "wait 2", "dump");
		Assert.Equal(SceneStatus.GAME_EXPLANATION, Scene.state);
		Assert.Contains("selected", Line(dump, "ExplanationMove"));
		Assert.Null(Line(dump, "BackButton"));
		Assert.Null(Line(dump, "BattleUpperUIParts"));
		Assert.EndsWith("off=MotionBlur", Line(dump, "Main Camera"));

		dump = Play.Script("press RightArrow", "press Escape", "wait 2", "dump");
		Assert.Equal(SceneStatus.PAUSE, Scene.state);
		Assert.Contains("selected", Line(dump, "ControllerExplanationButton"));
		Assert.NotNull(Line(dump, "BattleUpperUIParts"));
		dump = Play.Script("press Return", "wait 2", "dump", "press X", "wait 2");   // Catch closes it too
		// The help reopens on the page RightArrow left it at.
		Assert.Contains("selected", Line(dump, "ExplanationSlave"));   // where it was left
		Assert.Equal(SceneStatus.PAUSE, Scene.state);

		dump = Play.Script("press DownArrow", "press Return", "wait 2", "dump");
		Assert.Equal(SceneStatus.PAUSE_IMAGE, Scene.state);
		Assert.Null(Line(dump, "BackButton"));
		// The image screen turns grayscale and blur off like play, yet time stays stopped.
		Assert.EndsWith("off=GrayscaleEffect,BlurEffect,MotionBlur", Line(dump, "Main Camera"));
		Assert.Equal(0f, Time.timeScale);
		dump = Play.Script("press Escape", "wait 2", "dump");
		Assert.Equal(SceneStatus.PAUSE, Scene.state);
		Assert.NotNull(Line(dump, "BackButton"));
		Assert.EndsWith("off=MotionBlur", Line(dump, "Main Camera"));
	}

	[Fact]
	public void BackToTitleFadesOutAndDropsStageCommon()
	{
		Play.Start("Stage0_0");
		Play.Script("wait 185", "press Escape", "press DownArrow", "press DownArrow", "press DownArrow", "press Return", "wait 20");
		Assert.Equal(SceneStatus.TITLE_BACKING, Scene.state);
		// Time runs again while backing to the title, so the 20 frames leave the bg fade partway.
		Assert.Equal(1f, Time.timeScale);
		Assert.InRange(GameObject.Find("bg").renderer.material.color.a, 0.1f, 0.9f);
		Play.Script("wait 150");
		Assert.Equal("TitleMenu", Application.loadedLevelName);
		Assert.Null(GameObject.Find("StageCommon"));
	}

	[Fact]
	public void TimedTransitionSwitchesAfterItsLimitAndZeroCancels()
	{
		Play.Start("Stage0_0");
		Play.Script("wait 185");
		SceneController scene = Scene;
		scene.SetSceneWait(0.5f);
		// At 60 frames a second 0.5 s is 30 frames, so the state is still WAIT at 29 frames and
		// NONE by 31.
		Play.Script("wait 29");
		Assert.Equal(SceneStatus.WAIT, scene.state);
		Play.Script("wait 2");
		Assert.Equal(SceneStatus.NONE, scene.state);

		scene.SetSceneWait(0.5f);
		// A zero timer cancels the pending switch, so the state stays WAIT through 60 frames.
		scene.setStatusTimer(0, SceneStatus.NONE);
		Play.Script("wait 60");
		Assert.Equal(SceneStatus.WAIT, scene.state);
	}
}
