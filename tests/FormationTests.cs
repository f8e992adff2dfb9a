// Formations: the preview while Formation is held, the ring (choose, commit, keep), the slaves' nodes and
// stats, the stay toggle, the formation info screen; the rules of status/index conversion, cycle, limiter, ring.
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class FormationTests
{
	static GameObject Player { get { return GameObject.Find("Player"); } }
	static SceneController Scene { get { return Player.GetComponent<SceneController>(); } }
	static FormationController Formation { get { return GameObject.Find("FormationRoot").GetComponent<FormationController>(); } }
	static float Alpha(string name) { return GameObject.Find(name).GetComponent<UISprite>().alpha; }

	// Stage0_0 with slot 2 resumed with these slaves (made by the save's own resume) and exp.
	static void Start(int slaves, int exp = 0)
	{
		string record = "{\"saveSlotIndex\":2,\"exp\":" + exp + ",\"lv\":1,\"nextStageIndex\":0,\"stageIndex\":\"0\",\"subStageName\":\"0\",\"hp\":500,\"sp\":10,\"slaves\":"
			+ slaves + ",\"formation\":0}";
		Play.Start("Stage0_0", Play.Slot2Prefs(record));
		Play.Script("wait 185");   // past the stage-start banner's 3 s
	}

	static List<string> SlaveLines(string dump)
	{
		var lines = new List<string>();
		foreach (string l in dump.Split('\n')) if (l.Contains("/Slave(Clone) @")) lines.Add(l.Substring(l.IndexOf(" leader=")).Trim());
		return lines;
	}

	[Fact]
	public void HoldingFormationPreviewsAndTheRingCommitsTheChosenOne()
	{
		Start(3);
		Input.HostSetAxis("Horizontal2", 1f);   // the stick right previews the crane wing
		Vector3 start = Player.transform.position;
		Play.Script("hold 20 A");
		Assert.Equal(start, Player.transform.position);   // A is Formation, not a move
		Assert.Equal(Quaternion.identity, GameObject.Find("RotOffset").transform.localRotation);   // the stick turns no camera meanwhile
		Assert.Equal(0.5f, Alpha("stage_ui_fromation_2"), 2);
		Play.Script("wait 2");
		Input.HostSetAxis("Horizontal2", 0f);
		Assert.Equal(SceneStatus.FORMATION_CHANGE, Scene.state);
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal("se_formation", GameObject.Find("FormationRoot").audio.clip.name);
		Transform frame = GameObject.Find("SelectingFrame").transform;
		float rot = frame.rotation.eulerAngles.z;
		Play.Script("press RightArrow", "wait 20");   // the top logo -> 1, on real time
		Assert.NotEqual(rot, frame.rotation.eulerAngles.z);

		string dump = Play.Script("press Z", "wait 20", "dump");
		Assert.Equal(SceneStatus.NONE, Scene.state);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(FormationStatus.FISHSKIN, Formation.state);
		Assert.Equal(new List<string> {
			"leader=Formation1/Node0 atk=35 def=15 view=12.00 range=1.00", "leader=Formation1/Node1 atk=35 def=15 view=12.00 range=1.00",
			"leader=Formation1/Node2 atk=35 def=15 view=12.00 range=1.00" }, SlaveLines(dump));
		Assert.Equal(1f, Alpha("stage_ui_fromation_1"));
		Assert.Equal(0f, Alpha("stage_ui_fromation_0"));
		Assert.Equal(1f, Alpha("atk_up"));
		Assert.Equal(1f, Alpha("def_down"));
		Assert.Equal(0f, Alpha("atk_down"));

		Play.Script("press C", "wait 2");   // a new slave re-applies the formation: its sign stays, no fade starts again
		Assert.False(GameObject.Find("stage_ui_fromation_0").GetComponent<TweenColor>().enabled);
	}

	[Fact]
	public void CatchFormationAndTheCancelLogoKeepTheFormationCreateSlaveCommits()
	{
		Start(1);   // the ring opens again and again in one battle
		foreach (string[] keep in new[] { new[] { "press RightArrow", "press X" }, new[] { "press RightArrow", "press A" }, new[] { "press DownArrow", "press Z" } }) {
			Play.Script("hold 3 A", "wait 3");
			Assert.Equal(SceneStatus.FORMATION_CHANGE, Scene.state);
			Play.Script(keep[0], keep[1], "wait 5");
			Assert.Equal(SceneStatus.NONE, Scene.state);
			Assert.Equal(FormationStatus.CIRCLE, Formation.state);
		}
		Play.Script("hold 3 A", "wait 3", "press LeftArrow", "press C", "wait 5");
		Assert.Equal(FormationStatus.DRAGONSWIRL, Formation.state);
		Assert.Contains("leader=Formation8/Node0 atk=40 def=10 view=18.00 range=1.00", SlaveLines(Play.Script("dump"))[0]);
	}

	[Fact]
	public void StayHoldsTheSlavesPlaceWithItsSoundAndSign()
	{
		Start(1);
		Transform root = GameObject.Find("FormationRoot").transform;
		Play.Script("press S", "wait 70");
		Assert.True(Formation.isStay);
		Assert.Equal("se_stay", root.audio.clip.name);
		Assert.Equal(1f, Alpha("stage_ui_fromation_stay"));
		Vector3 held = root.position;
		Play.Script("hold 30 RightArrow");
		Assert.Equal(held, root.position);
		Assert.NotEqual(held, Player.transform.position);

		Play.Script("press S", "wait 70");
		Assert.False(Formation.isStay);
		Assert.Equal("se_stay_off", root.audio.clip.name);
		Assert.Equal(0f, Alpha("stage_ui_fromation_stay"));
		Assert.Equal(Player.transform.position, root.position);
	}

	[Fact]
	public void InfoScreenKeepsThePanelsOfThePlayersLevelAndRunQuits()
	{
		Start(0, 6000);   // level 3
		Assert.Equal(3, Player.GetComponent<PlayerController>().level);
		Play.Script("wait 200", "hold 420 RightArrow", "wait 200");   // Stage0_0's shifter to TrialStage2
		Assert.Equal("TrialStage2", Application.loadedLevelName);
		Play.Script("hold 420 RightArrow", "wait 300");   // and its shifter on, the player staying with StageCommon
		Assert.Equal("FormationInfo", Application.loadedLevelName);
		Assert.Equal(3, GameObject.Find("FormationInfo").transform.childCount);
		Assert.Equal("formation_info_0", UICamera.selectedObject.name);
		Play.Script("press Space");
		Assert.True(Host.QuitRequested);
	}

	[Fact]
	public void StatusIndexCycleAndLimiterRules()
	{
		for (int i = 0; i < 9; i++) Assert.Equal(i, FormationController.FormationStatusToIndex(FormationController.FormationIndexToStatus(i)));
		Assert.Equal(FormationStatus.NONE, FormationController.FormationIndexToStatus(9));
		Assert.Equal(-1, FormationController.FormationStatusToIndex(FormationStatus.NONE));

		Start(0);   // level 1: the limiter passes every formation
		FormationController f = Formation;
		Assert.Equal(FormationStatus.CIRCLE, f.GetNextFormationStatus(FormationStatus.ALLOW));   // the cycle skips the swirl
		Assert.Equal(FormationStatus.ECHELON, f.GetNextFormationStatus(FormationStatus.CRANEWING));
		f.inputVector = new Vector3(0.5f, 0f, 0.5f);
		Assert.Equal(FormationStatus.ECHELON, f.GetNextFormationStatus(FormationStatus.CIRCLE));   // the stick wins
		f.inputVector = new Vector3(0.3f, 0f, 0f);
		Assert.Equal(FormationStatus.NONE, f.GetAxisFormationStatus());   // inside the dead zone
		Assert.Equal(FormationStatus.DRAGONSWIRL, f.FormationStatusLevelLimitter(FormationStatus.DRAGONSWIRL, 1));
	}

	[Fact]
	public void RingPlacesTheCancelLogoInTheCentreAndWrapsIndexes()
	{
		Start(0);
		var ring = GameObject.Find("Camera").transform.Find("FormationChanger").GetComponent<FormationLogoController>();
		Assert.Equal(new Vector2(0f, 0f), ring.CalcDirectionOfIndexedStatus(9));
		Assert.Equal(3f, ring.CalcPositionOfIndexedStatus(0).y);
		Assert.Equal(0f, ring.CalcPositionOfIndexedStatus(4).x + ring.CalcPositionOfIndexedStatus(5).x, 3);   // the ring's 9 slots, 40 degrees apart
		Assert.Equal(3, ring.ClampStatusIndex(13));
		Assert.Equal(9, ring.ClampStatusIndex(-1));

		ring.cancelLogoIndex = -1;   // a ring with no cancel slot
		ring.enableCancelLogo = false;
		Play.Script("hold 3 A", "wait 3");
		Assert.Equal(SceneStatus.FORMATION_CHANGE, Scene.state);
		Assert.True((new Vector2(0f, 3f) - ring.CalcPositionOfIndexedStatus(0)).magnitude < 0.001f);   // the first logo at 12 o'clock
		Assert.True(Vector3.Distance(new Vector3(0f, 3f, 1f), GameObject.Find("SelectingFrame").transform.localPosition) < 0.001f);   // on the current one
	}
}
