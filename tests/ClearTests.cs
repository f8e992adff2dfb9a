// Stage clear at the goal, the stage select, a sub-stage shift, game over and continue, through Stage0_0's goal,
// shifter and pit (example/Scenes.Clear.cs); the rules they rest on (stage names, the unlock at MAX_STAGE_INDEX,
// three continues, the continue count handed to a boss).
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using Xunit;

public class ClearTests
{
	/// <summary>
	/// PlayerPrefs JSON with one "string" entry under the slot key plus "1" (KEY is swapped for
	/// Play.SlotKey on use). Its value is the save record as escaped JSON: stage "1", sub-stage
	/// "1", next stage index 2.
	/// </summary>
	const string Slot1 = "{\"string\":{\"" + "KEY" + "1\":\"{\\\"saveSlotIndex\\\":1,\\\"exp\\\":300,\\\"lv\\\":4,\\\"nextStageIndex\\\":2,\\\"stageIndex\\\":\\\"1\\\",\\\"subStageName\\\":\\\"1\\\",\\\"hp\\\":300,\\\"sp\\\":3,\\\"slaves\\\":7,\\\"formation\\\":1,\\\"view\\\":2,\\\"play_level\\\":0}\"}}";

	static GameObject Player { get { return GameObject.Find("Player"); } }
	static SceneController Scene { get { return Player.GetComponent<SceneController>(); } }
	static SaveLoadController Save() { return GameObject.Find("SaveLoad").GetComponent<SaveLoadController>(); }
	/// <summary>
	/// Parses the slot's stored string on every call, so each check reads what was last saved.
	/// </summary>
	static Hashtable Record(int slot) { return (Hashtable)JSONParse.Parse(PlayerPrefs.GetString(Play.SlotKey + slot)); }
	static object[] Fields(int slot, params string[] keys) { return keys.Select(k => Record(slot)[k]).ToArray(); }

	static string Line(string dump, string name)
	{
		// Matches the object either at the root ("name @") or as a child ("/name @"). It takes the
		// last match, so when several dumps are joined the latest frame wins.
		return dump.Split('\n').LastOrDefault(l => l.StartsWith(name + " @") || l.Contains("/" + name + " @"));
	}

	// After the stage-start cut-in, walks into the pit left of the start (HP drains to 0) and waits for the prompt or the game over.
	static string Lose() { return Play.Script("wait 200", "hold 400 LeftArrow", "wait 300", "dump"); }

	[Fact]
	public void GoalShowsTheClearCutInSavesTheUnlockAndLoadsSelectStage()
	{
		Play.Start("Stage0_0");
		// Walking forward reaches the goal; the clear cut-in, the black-out and the saving sign
		// must all be at full alpha.
		string dump = Play.Script("wait 200", "hold 600 UpArrow", "dump");
		Assert.Contains("alpha=1.00", Line(dump, "CutInGraphStageEnd"));
		Assert.Contains("alpha=1.00", Line(dump, "CutInBG"));   // the black-out
		Assert.Contains("alpha=1.00", Line(dump, "NowSaving"));   // the clear save's sign, after the start save's was hidden
		// Clearing stage 0 from a fresh slot 2 writes next stage index 1, stage "1" and sub-stage
		// "0".
		Assert.Equal(new object[] { 1, "1", "0" }, Fields(2, "nextStageIndex", "stageIndex", "subStageName"));
		Play.Script("wait 150");
		Assert.Equal("SelectStage", Application.loadedLevelName);
		// StageCommon must not survive into the stage select.
		Assert.Null(GameObject.Find("StageCommon"));
		Assert.True(Save().isFirstLoad);   // the next stage loads the record
	}

	[Fact]
	public void SelectStageTapsSoundStartsTheSavedSubStageAndGoesBack()
	{
		Play.Start("SelectStage", Slot1.Replace("KEY", Play.SlotKey));
		// Parsing slot 1's record and handing it over selects that slot.
		Save().SetSaveSlotIndex(Record(1));
		string dump = Play.Script("wait 2", "dump");
		Assert.Contains("audio=se_select playing", Line(dump, "StageSelect"));   // the first tap
		Assert.Contains("tween.a=0.00->1.00", Line(dump, "stage_name_1"));   // the saved stage
		dump = Play.Script("wait 30", "press LeftArrow", "dump", "wait 30", "press RightArrow", "dump");
		// Cutting the text at the last frame header keeps only the first dump, so the LeftArrow
		// tap's sound is checked apart from the RightArrow one.
		Assert.Contains("audio=se_select playing", Line(dump.Substring(0, dump.LastIndexOf("=== frame")), "StageSelect"));
		Assert.Contains("audio=se_select playing", Line(dump, "StageSelect"));   // a repeated tap
		dump = Play.Script("wait 60", "press Z", "dump", "wait 150");
		Assert.Contains("audio=se_decide playing", Line(dump, "StageSelect"));
		// Z loads the record's stage and sub-stage, and the record's stage fields stay as they
		// were.
		Assert.Equal("Stage1_1", Application.loadedLevelName);   // the saved sub-stage, no fresh start
		Assert.Equal(new object[] { "1", "1" }, Fields(1, "stageIndex", "subStageName"));

		Play.Start("SelectStage", Slot1.Replace("KEY", Play.SlotKey));
		// X at the stage select goes back to slot loading.
		Play.Script("wait 70", "press X", "wait 100");
		Assert.Equal("LoadSlot", Application.loadedLevelName);
	}

	[Fact]
	public void ShifterMovesToTheSubStageKeepingStageCommonAndANamelessSceneEndsInGameOver()
	{
		Play.Start("Stage0_0");
		Play.Script("wait 200");
		GameObject common = GameObject.Find("StageCommon");
		// The exp set here shows that the shift save writes the current value (40).
		Player.GetComponent<PlayerController>().exp = 40;
		string dump = Play.Script("hold 420 RightArrow", "wait 5", "dump");
		Assert.Contains("alpha=", Line(dump, "UILoading/bg"));   // through the loader
		Play.Script("wait 200");
		Assert.Equal("TrialStage2", Application.loadedLevelName);
		// Assert.Same requires the very same StageCommon object after the load, not a new one.
		Assert.Same(common, GameObject.Find("StageCommon"));
		Assert.Equal(new Vector3(0f, 0f, -5f), Player.transform.position);   // at StartPoint1
		Assert.Equal(SceneStatus.NONE, Scene.state);
		// The stage stays "0" because TrialStage2 carries no stage number.
		Assert.Equal(new object[] { 40, "0" }, Fields(2, "exp", "stageIndex"));   // the shift save; no stage number, no start save

		// Falling in TrialStage2's pit goes straight to game over and skips the continue prompt.
		Play.Script("hold 400 LeftArrow", "wait 300");
		Assert.Equal(SceneStatus.GAME_OVER, Scene.state);   // no continue without a stage number
		dump = Play.Script("dump");
		Assert.Contains("alpha=1.00", Line(dump, "CutInGraphGameOver"));
		Play.Script("press Return", "wait 200");
		Assert.Equal("TitleMenu", Application.loadedLevelName);
	}

	[Fact]
	public void ContinueYesReloadsTheStageNoGoesToTheTitle()
	{
		Play.Start("Stage0_0");
		string dump = Lose();
		// The last space-separated field of the player's dump line holds the HP.
		Assert.Equal("hp=0/500", Line(dump, "Player").Split(' ').Last());
		Assert.Contains("alpha=1.00", Line(dump, "CutInGraphContinue"));
		Assert.Contains("selected", Line(dump, "CutInGraphContinueYes"));
		GameObject common = GameObject.Find("StageCommon");
		Play.Script("press Return", "wait 250");
		Assert.Equal("Stage0_0", Application.loadedLevelName);
		// A continue rebuilds StageCommon, unlike a sub-stage shift.
		Assert.NotSame(common, GameObject.Find("StageCommon"));
		Assert.Equal(new Vector3(0f, 0f, -5f), Player.transform.position);
		Assert.Equal(500, Player.GetComponent<PlayerController>().hp);
		Assert.Equal(1, Scene.GetContinueCountOnCurrentScene());
		Assert.Equal(new object[] { "0", "0", 500 }, Fields(2, "stageIndex", "subStageName", "hp"));

		Lose();
		// RightArrow moves the choice from Yes to No.
		Play.Script("press RightArrow", "press Return", "wait 200");
		Assert.Equal("TitleMenu", Application.loadedLevelName);
		Assert.Null(GameObject.Find("StageCommon"));
	}

	[Fact]
	public void ThreeContinuesAtMostUntilTheCountIsReset()
	{
		Play.Start("Stage0_0");
		// Each of three deaths offers a continue. The fourth goes to game over, and once the count
		// is reset, GameOver offers a continue again.
		for (int i = 0; i < 3; i++) {
			Play.Script("wait 185");   // each load shows the start banner
			Player.GetComponent<health>().SetDamage(1000);
			Play.Script("wait 200");
			Assert.Equal(SceneStatus.CONTINUE_CHECK, Scene.state);
			Play.Script("press Return", "wait 200");
		}
		Play.Script("wait 185");
		Player.GetComponent<health>().SetDamage(1000);
		Play.Script("wait 200");
		Assert.Equal(SceneStatus.GAME_OVER, Scene.state);
		SceneController.ResetContinueCount();
		Scene.GameOver();
		Play.Script("wait 200");
		Assert.Equal(SceneStatus.CONTINUE_CHECK, Scene.state);
	}

	[Fact]
	public void StageNamesAndTheUnlockRule()
	{
		// Names join the stage index and sub-stage as "Stage{index}_{sub}". The reverse split
		// gives null for any name without exactly that two-part form.
		Assert.Equal("Stage2_boss", StageSelectController.ConvertStageIndexToName(2, "boss"));
		Assert.Equal(new[] { "5", "boss4" }, StageSelectController.ConvertStageNameToNumAndIndex("Stage5_boss4"));
		foreach (string name in new[] { "TrialStage2", "Stage1", "Stage1_0_1", "SelectStage" })
			Assert.Null(StageSelectController.ConvertStageNameToNumAndIndex(name));

		Play.Start("Stage0_0");
		Play.Script("wait 5");
		SaveLoadController s = Save();
		// Clearing the newest stage (current 2, next 2) unlocks 3. Clearing an earlier one (1 with
		// next 2) leaves next at 2. At MAX_STAGE_INDEX it stays there. The stage string always
		// matches the next index.
		foreach (var (current, next, expected) in new[] { (2, 2, 3), (1, 2, 2), (SaveLoadController.MAX_STAGE_INDEX, SaveLoadController.MAX_STAGE_INDEX, SaveLoadController.MAX_STAGE_INDEX) }) {
			s.currentStageIndex = current;
			s.nextStageIndex = next;
			s.StageClearSave(10, 1);
			Assert.Equal(new object[] { expected, "" + expected }, Fields(2, "nextStageIndex", "stageIndex"));
		}
	}
}
