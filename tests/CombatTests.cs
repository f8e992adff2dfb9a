// Enemies, slaves and combat (Stage1_0, Stage1_1): enemy AI, slave AI, damage and its rewards, group deaths;
// the rules they rest on (GetDamage, team checks, Field and barrier cancels, Endless damage, easy level).
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class CombatTests
{
	static GameObject Player { get { return GameObject.Find("Player"); } }
	static GameObject Find(string name) { return GameObject.Find(name); }
	static int Hp(GameObject go) { return go.GetComponent<health>().GetCurrenthealth(); }
	static int Markers(string name) { int n = 0; foreach (Transform t in Find("Map").transform) if (t.name == name + "(Clone)") n++; return n; }

	// The stage resumed from slot 2 with these values (the slaves are created as the save resumes them).
	static void Start(string scene, int slaves = 0, int level = 0, int formation = 0)
	{
		string record = "{\"saveSlotIndex\":2,\"exp\":0,\"lv\":1,\"nextStageIndex\":1,\"stageIndex\":\"1\",\"subStageName\":\"" + scene.Substring(7)
			+ "\",\"hp\":500,\"sp\":5,\"slaves\":" + slaves + ",\"formation\":" + formation + ",\"play_level\":" + level + "}";
		Play.Start(scene, Play.Slot2Prefs(record));
		Play.Script("wait 185");   // past the stage-start banner's 3 s
	}

	[Fact]
	public void EnemySeesThePlayerChasesStrikesAndSleepsFarAway()
	{
		Start("Stage1_0");
		GameObject enemy = Find("Enemy1");
		Play.Script("wait 60");
		Assert.Equal(8f, enemy.transform.position.z, 1);   // the player is out of its view
		Assert.True(enemy.animation["stand"].enabled);

		string dump = Play.Script("hold 150 UpArrow", "dump");
		Assert.True(enemy.transform.position.z < 6f);   // came to meet the player
		Assert.True(Hp(Player) < 500);
		Assert.Contains("se_enemy_swing", dump);
		Assert.NotNull(Find("initAiPosObject"));

		Player.transform.position = new Vector3(0f, 0f, -60f);
		Play.Script("wait 10");
		Vector3 at = enemy.transform.position;
		Play.Script("wait 120");
		Assert.Equal(at, enemy.transform.position);   // asleep, it neither chases nor goes home
	}

	[Fact]
	public void AnEnemyLetsItsStandSoundPlayRecoversFromARecoilAndKeepsToItsTerritory()
	{
		Start("Stage1_0");
		GameObject enemy = Find("Enemy1");
		AI ai = enemy.GetComponent<AI>();
		ai.standSE.ac = new AudioClip("se_enemy_stand", 2f);
		Play.Script("wait 60");
		Assert.Equal("se_enemy_stand", enemy.audio.clip.name);
		Assert.True(enemy.audio.time > 0.5f);   // standing, its sound plays on

		ai.kickback = null;   // a recoil with no clip of its own still ends
		enemy.GetComponent<health>().SetDamage(5);
		Player.transform.position = new Vector3(0f, 0f, 3f);
		Play.Script("wait 120");
		Assert.True(enemy.transform.position.z < 7f);

		Start("Stage1_0");
		enemy = Find("Enemy1");
		enemy.GetComponent<AI>().activeRange = 3f;
		Player.transform.position = new Vector3(0f, 0f, 2f);   // in its view, beyond its territory
		Play.Script("wait 240");
		Assert.InRange(enemy.transform.position.z, 4f, 8.5f);   // it turns back at the edge
	}

	[Fact]
	public void SlavesFollowFightNearbyEnemiesAndGoWithTheirMarkerWhenDead()
	{
		Start("Stage1_0", 2);
		Play.Script("wait 40");
		Assert.Equal(2, GameObject.FindGameObjectsWithTag("character").Length);
		Assert.Equal(2, Markers("stage_ui_map_slave"));
		GameObject enemy = Find("Enemy1");
		enemy.transform.position = GameObject.FindGameObjectsWithTag("character")[0].transform.position + new Vector3(0f, 0f, 3f);
		Play.Script("wait 200");
		Assert.True(enemy == null || Hp(enemy) < 40);   // a slave near it fought it

		int exp = Player.GetComponent<PlayerController>().exp;
		foreach (GameObject slave in GameObject.FindGameObjectsWithTag("character")) slave.GetComponent<health>().SetDamage(1000);
		Play.Script("wait 3");
		Assert.Empty(GameObject.FindGameObjectsWithTag("character"));
		Assert.Equal(exp, Player.GetComponent<PlayerController>().exp);   // a slave's death pays nothing
		Assert.Equal(0, Markers("stage_ui_map_slave"));
		Assert.Equal(0, Player.GetComponent<PlayerController>().slave_num);
	}

	[Fact]
	public void SlavesInTheAreaRushAtItsTarget()
	{
		Start("Stage1_1", 1);
		Play.Script("wait 300");
		GameObject totem = Find("Totem");
		Assert.True(totem == null || Hp(totem) < 50);
		Vector3 rim = Find("stage_ui_map_player").transform.position + new Vector3(0f, 0.7f, 0f);   // Enemy3, far ahead, pinned
		Assert.Contains(Find("Map").GetComponentsInChildren<Transform>(), t => t.name == "stage_ui_map_enemy(Clone)" && Vector3.Distance(t.position, rim) < 0.05f);
	}

	[Fact]
	public void HoldingCatchOnNoSlaveDrawsTheEnemiesIn()
	{
		Start("Stage1_0");
		Play.Script("hold 90 X");
		Assert.True(Find("Enemy1").transform.position.z < 7f);   // out of its view, it stands still but for the pull
	}

	[Fact]
	public void AHitTakesAttackAgainstDefenseBlinksAndAKillPaysExpDropsAndOrbs()
	{
		Start("Stage1_0");
		GameObject enemy = Find("Enemy1");
		enemy.GetComponent<AI>().SetPersonalActive(false);
		Play.Script("press Z");
		enemy.transform.position = Find("RightHandCollider").transform.position - new Vector3(0f, 1f, 0f);
		Play.Script("wait 2");
		int attack = Player.GetComponent<health>().attack;
		Assert.Equal(40 - DamageLogic.GetDamage(attack, 5), Hp(enemy));
		Renderer body = enemy.transform.Find("Body").renderer;
		var seen = new HashSet<bool>();
		for (int i = 0; i < 20; i++) { Play.Script("wait 1"); seen.Add(body.enabled); }
		Assert.Equal(2, seen.Count);   // blinking
		Play.Script("wait 40");
		Assert.True(body.enabled);

		enemy.GetComponent<AI>().SetPersonalActive(true);
		enemy.GetComponent<health>().SetDamage(1000);
		Play.Script("wait 1");
		Animation anim = enemy.animation;
		Play.Script("wait 1");
		Assert.True(anim["death"].enabled);
		Play.Script("wait 1");
		Assert.True(enemy == null);
		Assert.NotNull(Find("death"));
		Assert.NotNull(Find("Drop(Clone)"));
		Assert.Equal(3, Find("ExpOrbs(Clone)").transform.childCount);
		Assert.Equal(1, Markers("stage_ui_map_enemy"));
		Play.Script("wait 180");
		Assert.Null(Find("Drop(Clone)"));   // flew to the player
		Assert.Null(Find("ExpOrbs(Clone)"));
		Assert.Equal(30, Player.GetComponent<PlayerController>().exp);
	}

	[Fact]
	public void KillingTheGroupRemovesTheGateAndPaysTheReward()
	{
		Start("Stage1_0");
		Find("Enemy1").GetComponent<health>().SetDamage(1000);
		Play.Script("wait 30");
		Assert.NotNull(Find("EnemyGate"));
		Find("Enemy2").GetComponent<health>().SetDamage(1000);
		Play.Script("wait 3");
		Assert.Null(Find("EnemyGate"));
		GameObject reward = Find("Reward(Clone)");
		Assert.Equal(3, reward.transform.childCount);
		Play.Script("wait 20");
		Assert.True(reward.transform.Find("ExpOrb").position.y > 1.5f);   // scattered up
		Play.Script("wait 240");
		Assert.Null(Find("Reward(Clone)"));
		Assert.Equal(110, Player.GetComponent<PlayerController>().exp);
		Assert.Null(Find("StageCommon").GetComponent<UnitlistManager>().GetEnemyRandom(1) is Transform t && t.name.StartsWith("Enemy") ? t : null);
	}

	[Fact]
	public void DamageRules()
	{
		Assert.Equal(new[] { 5, 0, 1, 10 }, new[] { DamageLogic.GetDamage(10, 10), DamageLogic.GetDamage(0, 5), DamageLogic.GetDamage(1, 1000), DamageLogic.GetDamage(10, 0) });

		Start("Stage1_0", 0, 0, 3);   // echelon: the UnsyuMusan spell
		GameObject shooter = Find("Shooter");
		shooter.GetComponent<shooter>().enabled = false;
		Play.Script("hold 3 S Z", "wait 5");
		Assert.Equal("MagicCancel", Find("SpellUnsyuMusanChild2(Clone)").tag);   // its barrier round the player
		System.Func<float, int, GameObject> shoot = (z, team) => {
			var s = (GameObject)Object.Instantiate(shooter.GetComponent<shooter>().shootObj, new Vector3(-8f, 1f, z), shooter.transform.rotation);
			s.GetComponent<shootObject>().team = team;
			return s;
		};
		GameObject shot = shoot(-5f, 2), through = shoot(-5.5f, 1), own = shoot(15f, 1);
		Play.Script("wait 70");
		Assert.True(shot == null);   // the barrier cancels enemy shots
		Assert.True(through != null && through.transform.position.x > 0f);
		Assert.Equal(500, Hp(Player));
		Play.Script("wait 90");
		Assert.True(own == null);    // the Field wall

		Start("Stage1_1");
		GameObject fire = Find("Fire");
		Play.Script("wait 30");
		Player.transform.position = fire.transform.position;
		Play.Script("wait 20");
		int once = Hp(Player);
		Assert.True(once < 500);
		Play.Script("wait 40");
		Assert.Equal(once, Hp(Player));   // hit once until the list resets
		Play.Script("wait 60");
		Assert.True(Hp(Player) < once);   // Endless: hit again

		Start("Stage1_0", 0, SaveLoadController.LEVEL_EASY);
		Player.GetComponent<health>().SetDamage(10);
		Assert.Equal(492, Hp(Player));
		Find("Enemy1").GetComponent<health>().dropRaido = 65;
		Find("Enemy1").GetComponent<health>().SetDamage(1000);
		Play.Script("wait 3");
		Assert.NotNull(Find("Drop(Clone)"));
	}
}
