// The player in battle: movement, slaves (create, catch, charge, bomb, throw), vacuum, attack, spells, the
// slave-move spell, status and HUD; the rules they rest on (SP cost and refusals, level, buffs, stun, knockback).
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test resumes a save through Start, sometimes twice in one test, then reads the player's
/// components and HUD sprites by name; SP, slave count, formation index and exp come from the
/// record Start builds.
/// </summary>
public class PlayerTests
{
	static GameObject Player { get { return GameObject.Find("Player"); } }
	static PlayerController Status { get { return Player.GetComponent<PlayerController>(); } }
	static SlaveController Slaves { get { return Player.GetComponent<SlaveController>(); } }
	/// <summary>
	/// Counts every object tagged "character"; these tests read that count as the number of slaves.
	/// </summary>
	static GameObject[] SlaveObjects() { return GameObject.FindGameObjectsWithTag("character"); }
	/// <summary>
	/// Takes a "parent/child" path: the parent is found by global name, then the child under it
	/// through Transform.Find. Only the first two segments are used.
	/// </summary>
	static float Alpha(string path)
	{
		string[] names = path.Split('/');
		return GameObject.Find(names[0]).transform.Find(names[1]).GetComponent<UISprite>().alpha;
	}
	/// <summary>
	/// Reads the enabled flag of the named animation state as "this clip is playing".
	/// </summary>
	static bool Playing(GameObject go, string clip) { return go.animation[clip].enabled; }
	static string Notice() { return GameObject.Find("MessageBody").GetComponent<TextMesh>().text; }

	// A unit of the enemies' team standing here.
	static health Dummy(Vector3 at)
	{
		var enemy = new GameObject("Dummy");
		enemy.transform.position = at;
		enemy.AddComponent<BoxCollider>();
		enemy.AddComponent<Rigidbody>().useGravity = false;
		enemy.AddComponent<team>().teamnumber = 2;
		return enemy.AddComponent<health>();
	}

	// Stage0_0 with slot 2 resumed at these values (the slaves are created as the save resumes them).
	static void Start(int sp, int slaves = 0, int formation = 0, int exp = 0)
	{
		// Only sp, slaves, formation and exp vary; lv stays 1 and hp stays 500 in every record.
		string record = "{\"saveSlotIndex\":2,\"exp\":" + exp + ",\"lv\":1,\"nextStageIndex\":0,\"stageIndex\":\"0\",\"subStageName\":\"0\",\"hp\":500,\"sp\":"
			+ sp + ",\"slaves\":" + slaves + ",\"formation\":" + formation + "}";
		Play.Start("Stage0_0", Play.Slot2Prefs(record));
		Play.Script("wait 185");   // past the stage-start banner's 3 s
	}

	[Fact]
	public void ArrowsWalkAndRunWithStepsAnimationsAndRunEffect()
	{
		Start(0);
		Play.Script("hold 30 UpArrow");
		// The player starts at z -5, so z + 5 is the distance covered in 30 frames.
		float walked = Player.transform.position.z + 5f;
		Assert.InRange(walked, 0.5f, 3f);
		Assert.True(Playing(Player, "walk"));
		Assert.Equal("step_other", GameObject.Find("FootstepAudio").audio.HostOneShotClip.name);
		Assert.Equal(0f, Player.transform.position.y, 2);

		Play.Script("hold 30 UpArrow Space");
		// The run is checked by distance alone: the second 30 frames, with Space held, must cover
		// more than the first 30.
		Assert.True(Player.transform.position.z + 5f - walked > walked);
		Assert.True(Playing(Player, "run"));
		Assert.NotNull(GameObject.Find("RunEffect(Clone)"));

		// Retagging the floor switches the footstep clip from step_other to step_wood, and
		// standing still afterwards removes the run effect.
		GameObject.Find("Floor").tag = "Wood";
		Play.Script("hold 40 RightArrow", "wait 20");
		Assert.Equal("step_wood", GameObject.Find("FootstepAudio").audio.HostOneShotClip.name);
		Assert.Null(GameObject.Find("RunEffect(Clone)"));
		Assert.InRange(Player.transform.eulerAngles.y, 80f, 100f);   // turned to the camera's right
		Assert.True(Playing(Player, "idle"));

		// Instantiate copies the motor's field values, and the copy must still have walkSpeed 1.5
		// and jump height 2.5 after it wakes.
		var copy = Player.GetComponent<PlatformCharacterMotor>();   // values set on the motor stay when it wakes
		copy.movement.walkSpeed = 1.5f;
		copy.jump.height = 2.5f;
		copy = ((GameObject)Object.Instantiate(Player)).GetComponent<PlatformCharacterMotor>();
		Assert.Equal(new[] { 1.5f, 2.5f }, new[] { copy.movement.walkSpeed, copy.jump.height });
	}

	[Fact]
	public void CreateSlaveSpendsSpAndRefusesWithoutSpOrRoom()
	{
		Start(2);
		// SP 2 pays for one slave: sp drops to 1 and slave_num rises to 1, and both show on their
		// digit sprites.
		Play.Script("press C", "wait 30");
		Assert.Single(SlaveObjects());
		Assert.Equal(new[] { 1, 1 }, new[] { Status.sp, Status.slave_num });
		Assert.Equal(1f, Alpha("ui_slave_num/num1"));
		Assert.Equal(1f, Alpha("ui_sp_num/num1"));
		Assert.Equal("se_create_slave", Player.audio.clip.name);

		// With the cap at 1 and one slave already out, C is refused with se_cancel and no second
		// slave appears.
		Status.MAX_SLAVE_NUM = 1;   // full
		Play.Script("press C", "wait 30");
		Assert.Single(SlaveObjects());
		Assert.Equal("se_cancel", Player.audio.clip.name);

		Status.MAX_SLAVE_NUM = 99;
		Slaves.putSpeed = 4;   // the push goes to the slave just made, not to the prefab
		// One frame after creation the new slave moves at more than 3 along z while the prefab's
		// velocity stays zero, so putSpeed reaches only the instance.
		Play.Script("press C", "wait 1");
		Assert.Equal(0, Status.sp);
		Assert.Contains(SlaveObjects(), s => s.rigidbody.velocity.z > 3f);   // less the ground's friction
		Assert.Equal(Vector3.zero, Slaves.slavePrefab.rigidbody.velocity);
		// SP is now 0, so this press is refused and the count stays at 2.
		Play.Script("press C", "wait 30");
		Assert.Equal(2, SlaveObjects().Length);   // no SP
		Assert.Equal("se_cancel", Player.audio.clip.name);
	}

	[Fact]
	public void CatchChargeTurnsTheSlaveIntoABombThatExplodesWhereItLands()
	{
		Start(5, 1, 7);   // the snake: its first slave stands behind the player, within reach
		Play.Script("wait 130", "press X", "wait 40");
		GameObject slave = Slaves.holdSlave;
		Assert.NotNull(slave);
		Assert.Equal(GameObject.Find("RightHand").transform.position, slave.transform.position);

		// X is held through HostSetKey rather than "hold", so it stays down across several Script
		// calls. At 100 frames the slave is still plain; by 140 it is a bomb.
		Input.HostSetKey(KeyCode.X, true);
		Play.Script("wait 100");
		Assert.True(Playing(Player, "charge"));
		Assert.Null(slave.GetComponent<BombController>());
		Assert.Equal(GameObject.Find("LandingPoint").transform.position, GameObject.Find("throwPoint(Clone)").transform.position);
		Assert.True(GameObject.Find("LandingPoint").transform.position.z > Player.transform.position.z + 5f);
		Play.Script("wait 40");
		Assert.NotNull(slave.GetComponent<BombController>());
		Assert.NotNull(GameObject.Find("PreBomb(Clone)"));

		// The dummy stands 5 units to the side of the landing point with defense 150, so the blast
		// has to spread 5 units to reach it.
		health hp = Dummy(GameObject.Find("LandingPoint").transform.position + new Vector3(5f, 0f, 0f));
		hp.defense = 150;
		Input.HostSetKey(KeyCode.X, false);
		Play.Script("wait 3");
		Assert.Null(Slaves.holdSlave);
		Assert.Null(GameObject.Find("throwPoint(Clone)"));
		Assert.True(slave.rigidbody.velocity.y > 0f && slave.rigidbody.velocity.z > 0f);
		Play.Script("wait 120");
		// Unity's overloaded == reports a destroyed object as null while the reference itself is
		// kept, which Assert.Null would not detect.
		Assert.True(slave == null);
		Assert.True(GameObject.Find("Bomb(Clone)").transform.position.z > Player.transform.position.z + 3f);
		Play.Script("wait 40");
		Assert.Equal(hp.GetMaxhealth() - DamageLogic.GetDamage(100, 150), hp.GetCurrenthealth());   // the growing blast reached it: its attack against the defense
		Assert.Equal(0, Status.slave_num);
	}

	[Fact]
	public void ReleasedBeforeTheBombItIsThrownAndHoldingCatchOnNoSlaveVacuums()
	{
		Start(5, 1, 7);
		// Holding X for 30 frames and then letting go throws the slave before the charge turns it
		// into a bomb; it lands more than 3 units ahead with no BombController.
		Play.Script("wait 130", "press X", "wait 40", "hold 30 X", "wait 90");
		GameObject slave = SlaveObjects()[0];
		Assert.Null(slave.GetComponent<BombController>());
		Assert.True(slave.transform.position.z > Player.transform.position.z + 3f);
		Assert.Equal(0f, slave.rigidbody.velocity.magnitude, 2);   // landed

		health post = Dummy(Player.transform.position + new Vector3(3f, 0f, 0f));   // a fixed body the vacuum cannot draw
		post.rigidbody.isKinematic = true;
		post.gameObject.AddComponent(typeof(VacuumController));
		float away = slave.transform.position.z;
		// Holding X with no slave held starts the vacuum, which must draw the slave at least 0.5
		// toward the player within 40 frames; 5 frames after release the effect is gone.
		Play.Script("hold 40 X");
		Assert.True(Playing(Player, "vacuum"));
		Assert.NotNull(GameObject.Find("vacuum(Clone)"));
		Assert.True(VacuumController.isActive);
		Assert.True(slave.transform.position.z < away - 0.5f);   // drawn in
		Play.Script("wait 5");
		Assert.Null(GameObject.Find("vacuum(Clone)"));
	}

	[Fact]
	public void AttackSwingsAndTheHandHurtsAnEnemyInReachOncePerSwing()
	{
		Start(0);
		health hp = Dummy(Player.transform.position + new Vector3(0.5f, 0f, 2.8f));   // beyond the resting hand
		Play.Script("wait 2");
		int full = hp.GetCurrenthealth();

		Play.Script("press Z");
		Assert.True(Playing(Player, "attack"));
		Assert.NotNull(GameObject.Find("fire(Clone)"));
		Play.Script("wait 40");
		int hit = hp.GetCurrenthealth();
		Assert.True(hit < full);   // the swing reached it
		Play.Script("press Z", "wait 40");
		// Equal damage per swing leaves full - 2 * (full - hit) after two swings; for example,
		// full 100 and hit 88 give 76.
		Assert.Equal(hit - (full - hit), hp.GetCurrenthealth());   // once a swing
	}

	[Fact]
	public void AttackAndStayCastTheFormationsSpellWhenSpAllows()
	{
		Start(4, 0, 7);   // ALLOW: AmanoIwato, its SP cost is 5
		Play.Script("hold 3 S Z", "wait 10");
		Assert.Null(GameObject.Find("AmanoIwato(Clone)"));
		Assert.Equal("se_cancel", Player.audio.clip.name);

		// Starting again with SP 6 lets the cast go through, and 6 - 5 leaves 1.
		Start(6, 0, 7);
		health hp = Dummy(Player.transform.position + new Vector3(4f, 0f, 0f));
		Play.Script("hold 3 S Z", "wait 10");
		Assert.True(hp.GetCurrenthealth() < hp.GetMaxhealth());   // within the blast
		Assert.NotNull(GameObject.Find("AmanoIwato(Clone)"));
		Assert.NotNull(GameObject.Find("spell_circle(Clone)"));
		Assert.True(Playing(Player, "spell1"));
		Assert.Equal(1, Status.sp);
	}

	[Fact]
	public void SlaveMoveSpellSteersTheSlaveAndAttackSetsItOff()
	{
		Start(5, 1, 1);   // FISHSKIN: SlaveMove
		Play.Script("wait 130", "hold 3 S Z", "wait 2");
		GameObject spell = GameObject.Find("SlaveMove(Clone)");
		GameObject slave = SlaveObjects()[0];
		// The cast hides the slave's mesh. Steering moves the spell more than 2 along z while the
		// player stays at -5, and the camera target and the slave both follow the spell.
		Assert.False(slave.GetComponent<SlaveExistController>().mesh.renderer.active);
		Vector3 from = spell.transform.position;
		Play.Script("hold 60 UpArrow");
		Assert.True(spell.transform.position.z > from.z + 2f);
		Assert.Equal(-5f, Player.transform.position.z, 2);   // the player stays
		Assert.Equal(spell.transform.position.z, GameObject.Find("CameraTarget").transform.position.z, 1);
		Assert.Equal(spell.transform.position.z, slave.transform.position.z, 1);

		// Attack ends the spell: the spell and the slave are destroyed, slave_num drops to 0 and a
		// bomb appears. Forty frames later the camera target is back on the player.
		Play.Script("press Z", "wait 2");
		Assert.True(spell == null && slave == null);
		Assert.Equal(0, Status.slave_num);
		Assert.NotNull(GameObject.Find("Bomb(Clone)"));
		Play.Script("wait 40", "hold 10 UpArrow");
		Assert.Equal(Player.transform.position.z, GameObject.Find("CameraTarget").transform.position.z, 1);
	}

	[Fact]
	public void TheSpellEndsByItselfAfterItsTimeLimit()
	{
		Start(5, 1, 1);
		// The spell is still there 590 frames after the cast and gone by 610, leaving a bomb
		// behind.
		Play.Script("wait 130", "hold 3 S Z", "wait 590");
		Assert.NotNull(GameObject.Find("SlaveMove(Clone)"));
		Play.Script("wait 20");
		Assert.Null(GameObject.Find("SlaveMove(Clone)"));
		Assert.NotNull(GameObject.Find("Bomb(Clone)"));

		Start(10, 0, 1);   // no slave to steer: the spell goes at once, without an error
		// Console output is captured to search for an exception text; the finally block restores
		// the writer even if the script throws, so later tests print normally.
		var saved = System.Console.Out;
		var output = new System.IO.StringWriter();
		System.Console.SetOut(output);
		try { Play.Script("hold 3 S Z", "wait 2"); } finally { System.Console.SetOut(saved); }
		Assert.Null(GameObject.Find("SlaveMove(Clone)"));
		Assert.DoesNotContain("Exception", output.ToString());
	}

	[Fact]
	public void ExpFromAKillLevelsUpWithPopupHpAndGauge()
	{
		Start(1, 0, 0, 100);   // with SP: no revival notice before its own
		// At 100 exp the gauge is half full, so level 2 takes 200 in all. Adding 150 gives 250:
		// level 2 with 50 of the next 4800 (scale 50/4800), and max health rises from 500 to 600.
		Assert.Equal(0.5f, GameObject.Find("hyotan_exp").transform.localScale.x, 2);
		Player.SendMessage("AddExp", 150f);   // as health does when a unit dies
		Play.Script("wait 20");
		Assert.Equal(2, Status.level);
		Assert.Equal(600, Player.GetComponent<health>().GetMaxhealth());
		Assert.StartsWith("Level up!", Notice());
		Assert.Equal(1f, Alpha("PopUp/LvUp"));
		Assert.Equal(1f, Alpha("Level/num2"));
		Assert.Equal(50f / 4800f, GameObject.Find("hyotan_exp").transform.localScale.x, 3);
		Play.Script("wait 90");
		Assert.Equal(0f, Alpha("PopUp/LvUp"));

		Start(1, 0, 0, 100);
		Play.Script("press Escape", "wait 2");   // paused: exp that arrives now still levels up, without the notice
		Player.SendMessage("AddExp", 100f);   // exactly the next level's total
		Assert.Equal(2, Status.level);
		Assert.Equal(600, Player.GetComponent<health>().GetMaxhealth());
		Assert.Equal(0f, GameObject.Find("hyotan_exp").transform.localScale.x, 3);
	}

	[Fact]
	public void SpTiersBuffTheAttackAndShowTheTensDigit()
	{
		Start(47);
		Play.Script("wait 60");
		// At SP 47 the ones-digit 7 and tens-digit 40 sprites show, the tens-zero sprite is
		// hidden, and the first status tier is lit.
		Assert.Equal(new[] { 1f, 1f, 0f }, new[] { Alpha("ui_sp_num/num7"), Alpha("ui_sp_num/num40"), Alpha("ui_sp_num/num00") });
		Assert.Equal(1f, Alpha("BattleUpperUIParts/stage_ui_status1"));
		Assert.Equal(12, Player.GetComponent<health>().attack);   // 10 * 1.0 * 1.2
		// SP_UP 3 takes SP from 47 to 50, which moves the status to tier 2 and raises the attack
		// from 12 to 18 once the popup has finished.
		Player.SendMessage("SetItemEffect", new Hashtable { ["ItemType"] = "SP_UP", ["ItemValue"] = 3 });
		Play.Script("wait 1");
		Transform popup = GameObject.Find("PopUp").transform.Find("sp_up");
		Assert.True(popup.localScale.x > 1.2f);   // it pops up and shrinks back
		Play.Script("wait 20");
		Assert.Equal(1f, Alpha("PopUp/sp_up"));
		Assert.Equal(Vector3.one, popup.localScale);
		Play.Script("wait 70");
		Assert.Equal(1f, Alpha("BattleUpperUIParts/stage_ui_status2"));
		Assert.Equal(0f, Alpha("BattleUpperUIParts/stage_ui_status1"));
		Assert.Equal(18, Player.GetComponent<health>().attack);   // 10 * 1.5 * 1.2
	}

	[Fact]
	public void SpOverflowStunsForFiveSeconds()
	{
		// 98 + 5 would be 103; SP stops at 99 and the overflow stuns the player.
		Start(98);
		Player.SendMessage("SetItemEffect", new Hashtable { ["ItemType"] = "SP_UP", ["ItemValue"] = 5 });
		Play.Script("wait 2");
		Assert.Equal(99, Status.sp);
		Assert.True(Status.isPiyo);
		Assert.NotNull(GameObject.Find("PiyoEffect(Clone)"));
		Assert.True(Playing(Player, "piyo"));
		// While stunned, holding UpArrow leaves the player at z -5. About 322 frames after the
		// item the stun has ended and movement works again.
		Play.Script("hold 30 UpArrow");
		Assert.Equal(-5f, Player.transform.position.z, 2);
		Play.Script("wait 290");
		Assert.False(Status.isPiyo);
		Play.Script("hold 30 UpArrow");
		Assert.True(Player.transform.position.z > -4.5f);
	}

	[Fact]
	public void ABigHitKnocksBackForASecondAndDeathEndsTheGame()
	{
		Start(10);
		// Damage 1 causes no knockback; 60 frames later, damage 50 does.
		Player.GetComponent<health>().SetDamage(1);
		Play.Script("wait 2");
		Assert.False(Status.isKickback);
		Play.Script("wait 60");
		Player.GetComponent<health>().SetDamage(50);
		Play.Script("wait 4");
		Assert.True(Playing(Player, "kickback"));
		// Knockback blocks movement: 54 frames after the hit it is still on and the player is
		// still at z -5, and by 64 frames it has ended.
		Play.Script("hold 50 UpArrow");
		Assert.True(Status.isKickback);
		Assert.Equal(-5f, Player.transform.position.z, 2);
		Play.Script("wait 10");
		Assert.False(Status.isKickback);

		Play.Script("wait 60");
		// 1000 damage kills the player: the scene enters WAIT and the death animation plays.
		Player.GetComponent<health>().SetDamage(1000);
		Play.Script("wait 5");
		Assert.Equal(SceneStatus.WAIT, Player.GetComponent<SceneController>().state);   // then the continue prompt
		Assert.True(Playing(Player, "dead"));
	}

	[Fact]
	public void SpRevivesAfterTenSecondsWithNoSpAndNoSlaves()
	{
		// With one slave out, SP is still 0 after 660 frames. Without slaves the notice shows at
		// once, SP is still 0 at 590 frames, and it is 10 by 610.
		Start(0, 1);
		Play.Script("wait 660");
		Assert.Equal(0, Status.sp);   // a slave left
		Start(0);
		Assert.Contains("SP comes back", Notice());
		Play.Script("wait 590");
		Assert.Equal(0, Status.sp);
		Play.Script("wait 20");
		Assert.Equal(10, Status.sp);
	}
}
