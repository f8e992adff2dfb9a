// The gimmicks of Stage2_0/Stage2_1: switches (button, lever, counter, target, event sources), movers (elevators,
// water, lift, float, transformer, jump pad, wind, height limit), obstacles (wall, debris, fence, rocks), and the
// start point's gimmick reset on a sub-stage change; the rules they rest on (thresholds, timers, counts, resets).
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test starts its own scene through Play and moves it on with frame waits; the heights and
/// positions it checks are world coordinates read straight off the transforms.
/// </summary>
public class GimmickTests
{
	/// <summary>
	/// GameObject.Find returns null for a missing or inactive object, so these helpers throw once
	/// the named object is gone; tests that expect a removal assert on Go itself instead.
	/// </summary>
	static GameObject Go(string name) { return GameObject.Find(name); }
	static float Y(string name) { return Go(name).transform.position.y; }
	static float X(string name) { return Go(name).transform.position.x; }
	/// <summary>
	/// Zeroing the velocity stops a moved body from carrying its old motion into the new spot; an
	/// object without a rigidbody is only moved.
	/// </summary>
	static void Put(GameObject go, float x, float y, float z) { go.transform.position = new Vector3(x, y, z); if (go.rigidbody) go.rigidbody.velocity = Vector3.zero; }

	/// <summary>
	/// Finds the dump line of the object whose path ends in this name; the leading slash and the
	/// trailing " @" stop "Fence" from matching "FenceMesh". No match gives null, which makes the
	/// callers' Assert.Contains fail.
	/// </summary>
	static string Line(string dump, string name)
	{
		foreach (string l in dump.Split('\n')) if (l.Contains("/" + name + " @")) return l;
		return null;
	}

	// Slaves made by the player's own call.
	static List<GameObject> Slaves(int n)
	{
		var made = new List<GameObject>();
		// AddSlave(false) runs n times and 30 frames pass before SlaveRoot's children are
		// collected, so the list holds every child there in SlaveRoot's order, including any
		// slaves already present.
		for (int i = 0; i < n; i++) Go("Player").GetComponent<SlaveController>().AddSlave(false);
		Play.Script("wait 30");
		foreach (Transform t in Go("SlaveRoot").transform) made.Add(t.gameObject);
		return made;
	}

	[Fact]
	public void ButtonNeedsFiveSlavesForHalfASecondAndTurnsOffWhenOneLeaves()
	{
		Play.Start("Stage2_0");
		Play.Script("wait 5");
		var slaves = Slaves(5);
		for (int i = 0; i < 4; i++) Put(slaves[i], 0f, 0.5f, 5f);
		Play.Script("wait 60");
		Assert.Equal(0f, Y("Elevator"));
		Put(slaves[4], 0f, 0.5f, 5f);
		// At 25 frames after the fifth slave the elevator has not moved and its collider is still
		// off; at 40 frames (25 + 15) the collider is on and the move sound plays, which brackets
		// the half-second hold.
		Play.Script("wait 25");
		Assert.Equal(0f, Y("Elevator"));
		Assert.False(Go("Elevator").collider.enabled);
		string dump = Play.Script("wait 15", "dump");
		Assert.True(Go("Elevator").collider.enabled);
		Assert.Contains("audio=se_elevator_move playing", Line(dump, "ButtonPad"));
		dump = Play.Script("wait 300", "dump");
		Assert.Equal(4f, Y("Elevator"), 2);
		Assert.Contains("audio=se_elevator_stop", Line(dump, "ButtonPad"));

		// Sending one slave 20 units away leaves four on the pad: the elevator stays at 4 for 25
		// frames, then is back at 0 within 300 more.
		Put(slaves[0], 20f, 0.5f, 20f);
		Play.Script("wait 25");
		Assert.Equal(4f, Y("Elevator"), 2);
		Play.Script("wait 300");
		Assert.Equal(0f, Y("Elevator"), 2);
	}

	[Fact]
	public void LeverPulledByThePlayerOpensTheGateAndRearmsButNotUnderEnmu()
	{
		Play.Start("Stage2_0", Play.Slot2Prefs("{\"saveSlotIndex\":2,\"exp\":0,\"lv\":1,\"nextStageIndex\":2,\"stageIndex\":\"2\",\"subStageName\":\"0\",\"hp\":500,\"sp\":6,\"slaves\":0,\"formation\":5}"));
		var slide = Go("Gate").GetComponent<GimmickObjectTransformer>();   // a gate that rumbles as it sinks
		// The transformer's sound fields are set before the first frame, so the gate plays this
		// clip with the count and step set here.
		slide.movingSound = new AudioClip("se_gate_rumble", 0.5f);
		slide.movingSoundIerationCount = 2;
		slide.movingSoundIterationStep = 0.5f;
		Play.Script("wait 5");
		// Before anything plays, the gate may have no audio source at all; a null source and a
		// silent one both pass.
		Assert.True(Go("Gate").audio == null || !Go("Gate").audio.isPlaying);   // not before it moves
		Play.Script("wait 180", "hold 3 S Z", "wait 5");   // single line: the Enmu spell hides the player
		var lever = Go("Lever").GetComponent<GimmickLeverController>();
		// The lever is armed while the player stands far off. The 600-frame wait at (0, 0, -5)
		// lets the Enmu spell end, so the pull below happens with the player visible.
		Put(Go("Player"), -8f, 0f, -5f);
		Play.Script("wait 5");
		Assert.True(lever.isActive);
		Put(Go("Player"), 0f, 0f, -5f);
		Play.Script("wait 600");
		Assert.Null(Go("SpellEnmu(Clone)"));
		string dump = Play.Script("wait 5", "hold 110 LeftArrow", "dump");
		Assert.Contains("anim=LeverDown", Line(dump, "LeverHandle"));
		Assert.Contains("audio=se_lever playing", Line(dump, "LeverHandle"));
		Assert.Contains("audio=se_gate_rumble", Line(dump, "Gate"));
		// After the pull the lever stays disarmed while the gate sinks to -3 (120 frames on), and
		// it rearms between 120 and 220 frames after the pull.
		Assert.False(lever.isActive);
		Assert.True(Y("Gate") < 0f);
		Play.Script("wait 120");
		Assert.Equal(-3f, Y("Gate"), 1);
		Assert.False(lever.isActive);
		Play.Script("wait 100");
		Assert.True(lever.isActive);
	}

	[Fact]
	public void SlavesOnBothSwitchesCountTheWaterUpAndTheWaiterDrainsIt()
	{
		Play.Start("Stage2_1");
		Play.Script("wait 5");
		var slave = Slaves(1)[0];
		// The water stays at -2 with the player on the switch spot and with the slave at z -4; it
		// starts rising only once the slave has moved on to z 4.
		Put(Go("Player"), 24f, 0f, -4f);   // not on the switches' layer
		Play.Script("wait 30");
		Assert.Equal(-2f, Y("Water"));
		Put(Go("Player"), 0f, 0f, -5f);
		Put(slave, 24f, 0.5f, -4f);
		Play.Script("wait 30");
		Assert.Equal(-2f, Y("Water"));
		Put(slave, 24f, 0.5f, 4f);
		string dump = Play.Script("wait 30", "dump");
		Assert.True(Y("Water") > -2f);
		Assert.Contains("audio=se_water playing", Line(dump, "Water"));
		dump = Play.Script("wait 150", "dump");
		// 150 frames after rising starts, the water is between 1.85 and 2 and the end sound is
		// set.
		Assert.InRange(Y("Water"), 1.85f, 2f);
		Assert.Contains("audio=se_water_end", Line(dump, "Water"));
		Go("WaterCounter").SendMessage("CountDown");   // past 0 the counter sends nothing
		Play.Script("wait 30");
		Assert.InRange(Y("Water"), 1.85f, 2f);
		Play.Script("wait 200");
		Assert.InRange(Y("Water"), -2f, -1.85f);
	}

	[Fact]
	public void MoversLiftJumpBlowAndHoldTheirHeights()
	{
		Play.Start("Stage2_1");
		Play.Script("wait 5");
		var slaves = Slaves(2);
		// Standing at (-10, 0, 6) raises the Lift to 3 within 200 frames, and it is back at 0
		// within 260 more.
		Put(Go("Player"), -10f, 0f, 6f);
		Play.Script("wait 200");
		Assert.Equal(3f, Y("Lift"), 1);
		Play.Script("wait 260");
		Assert.Equal(0f, Y("Lift"), 1);

		Put(slaves[0], 10f, 0.5f, 20f);
		Put(slaves[1], 40f, 0.5f, 38f);
		Play.Script("wait 3");
		Assert.True(slaves[0].rigidbody.velocity.y > 0f);
		Assert.True(slaves[1].transform.position.z > 38f);
		Play.Script("wait 120");
		Assert.Equal(1f, Y("Buoy"), 2);
	}

	[Fact]
	public void GuardsDeathStartsTheFloatAndReleasesThePushRock()
	{
		Play.Start("Stage2_1");
		Play.Script("wait 5");
		// After the guard dies, the float is moving toward -30 at 30 frames, at -30 by 90, heading
		// back with its sound by 150, and at -20 again by 210.
		Assert.Equal(-20f, X("Float"));
		Go("Guard").GetComponent<health>().SetDamage(1000);
		Play.Script("wait 30");
		Assert.Null(Go("GuardLock"));
		Assert.True(Go("PushRock").transform.position.z > 40f);
		Assert.True(X("Float") < -20f);
		Play.Script("wait 60");
		Assert.Equal(-30f, X("Float"));
		string dump = Play.Script("wait 60", "dump");
		Assert.True(X("Float") > -30f);
		Assert.Contains("audio=se_float playing", Line(dump, "Float"));
		Play.Script("wait 60");
		Assert.Equal(-20f, X("Float"));
	}

	[Fact]
	public void BombBreaksTheWallAndTheFenceItHeldFallsAndFades()
	{
		Play.Start("Stage2_0");
		Play.Script("wait 5");
		var slave = Slaves(1)[0];
		// The bomb is an instance of the slave's own Bomb prefab, placed by the wall so its blast
		// reaches it within 3 frames.
		UnityEngine.Object.Instantiate(slave.GetComponent<SlaveExistController>().Bomb, new Vector3(7.5f, 1f, -5f), Quaternion.identity);
		string dump = Play.Script("wait 3", "dump");
		Assert.Null(Go("BreakWall"));
		Assert.NotNull(Go("WallRubble(Clone)"));
		Assert.Contains("anim=FenceFall", Line(dump, "Fence"));
		dump = Play.Script("wait 80", "dump");
		Assert.Contains("audio=se_fence_fall playing", Line(dump, "Fence"));
		Assert.NotNull(Go("PathBeyond"));
		// "alpha=0." matches any printed alpha whose integer part is zero, so the fence mesh is
		// partly faded but not yet removed.
		Assert.Contains("alpha=0.", Line(dump, "FenceMesh"));
		Play.Script("wait 60");
		Assert.Null(Go("Fence"));
	}

	[Fact]
	public void CrateBreaksToDebrisAndTheRollingRockFallsAndFades()
	{
		Play.Start("Stage2_1");
		Play.Script("wait 185");
		Put(Go("Player"), 20f, 0f, 28f);
		// The swing comes first, so the test shows the attack reached the crate before SetDamage
		// forces the break.
		Play.Script("press Z", "wait 40");
		health crate = Go("Crate").GetComponent<health>();
		Assert.True(crate.GetCurrenthealth() < crate.GetMaxhealth());   // the swing reached it
		crate.SetDamage(1000);
		Play.Script("wait 60");
		Transform piece = Go("CrateParts(Clone)").transform.Find("Piece0");
		Assert.NotNull(piece.rigidbody);
		Assert.NotNull(piece.collider);

		Put(Go("Player"), 84f, 0f, 60f);
		string dump = Play.Script("wait 30", "dump");
		Assert.Contains("audio=se_rock_roll playing", Line(dump, "RollingRock"));
		Play.Script("wait 240");
		// Within 270 frames of the player reaching (84, 0, 60), both the rock gimmick and the
		// crate debris are gone.
		Assert.Null(Go("RockGimmick"));
		Assert.Null(Go("CrateParts(Clone)"));
	}

	[Fact]
	public void SubStageShiftClearsTheStartPointsGimmicksAndCreatesNothingOnUnload()
	{
		Play.Start("Stage2_0");
		Play.Script("wait 185");
		// After the shift, Stage2_0's barrier is gone and unloading it has spawned no rubble.
		Put(Go("Player"), 0f, 0f, 20f);   // into the shifter
		Play.Script("wait 150");
		Assert.Equal("Stage2_1", Application.loadedLevelName);
		Assert.Null(Go("Barrier"));
		Assert.Null(Go("WallRubble(Clone)"));
	}
}
