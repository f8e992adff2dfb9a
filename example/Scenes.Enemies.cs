// The enemies' stages: units under EnemyRoot with the game's AI, health, team and what a level gives them (sleep
// far from the player, map marker, removal when dead), their attack and death objects, a shooter, damage areas,
// and the group deaths; the slaves' attack objects (named by their leader's tag) on the slave prefab.
//   Stage1_0  Enemy1 and Enemy2 ahead, a Shooter firing along z 15 into a Field wall, a thorn DamageArea,
//             EnemyGate (goes when both enemies die) and a reward of exp orbs (DieWithEnemiesDead calls
//             RewardSpot's SetCustomObject).
//   Stage1_1  Enemy3 far away (asleep, its marker pinned to the map's rim), a swinging fire (Endless PingPong
//             damage object) hurting every team, a ForceRetargetAiArea round the start sending slaves at the Totem.
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	static partial void AddEnemies(string scene, GameObject objects, GameObject enemyRoot)
	{
		if (scene != "Stage1_0" && scene != "Stage1_1") return;
		if (scene == "Stage1_1") {
			Enemy("Enemy3", enemyRoot, 0f, 60f).GetComponent<MapOtherController>().always_show_with_clamp = true;   // kept on the map's rim
			var fire = Hit(Shown(Kit.Obj("Fire", objects)).At(-6f, 0f, 6f), -9999, 5, 1.5f, new Vector3(0f, 1f, 0f));
			fire.shootType = ShootType.PingPong;
			fire.damageType = DamageType.Endless;
			fire.phases[0].time = 1000f;
			fire.phases[0].flyspeed = 0f;
			fire.phases[0].ppDirection = new Vector3(1f, 0f, 0f);
			fire.phases[0].ppSpeed = 4f;
			fire.isFieldCancel = false;
			fire.isShot = false;
			var totem = Shown(Kit.Obj("Totem", enemyRoot).At(0f, 1f, 15f));
			totem.Add<BoxCollider>().size = new Vector3(1f, 2f, 1f);
			totem.Add<health>().destroySelfWhenDead = true;
			totem.Add<team>().teamnumber = 2;
			var area = Trigger(Kit.Obj("RetargetArea", objects).At(0f, 1f, -5f), new Vector3(30f, 2f, 16f)).Add<ForceRetargetAiArea>();
			area.target = totem;
			return;
		}
		var one = Enemy("Enemy1", enemyRoot, 0f, 8f);
		var two = Enemy("Enemy2", enemyRoot, 6f, 8f);
		two.GetComponent<AI>().doChaseTargetForward = true;
		Shooter(enemyRoot, objects);

		var thorns = Trigger(Kit.Obj("Thorns", objects).At(-8f, 0.5f, 0f), new Vector3(3f, 1f, 3f));
		Kit.Sound(thorns, "se_thorns", 0.3f);
		thorns.Add<DamageArea>().team = 2;

		var gate = Shown(Kit.Obj("EnemyGate", objects).At(0f, 1f, 25f));
		gate.Add<BoxCollider>().size = new Vector3(10f, 2f, 1f);
		gate.Add<DieWithEnemiesDead>().m_targetEnemies = new[] { one.GetComponent<health>(), two.GetComponent<health>() };
		var spot = Kit.Obj("RewardSpot", objects).At(0f, 1f, 20f);
		spot.Add<CustomObjectController>().customObjects = new[] { ExpOrbs("Reward", 50) };
		var reward = Kit.Obj("RewardEvent", objects).Add<DieWithEnemiesDead>();
		reward.m_targetEnemies = gate.GetComponent<DieWithEnemiesDead>().m_targetEnemies;
		reward.eventReceiver = spot;
		var call = new DieWithEnemiesDead.EventArguments();
		call.callMethod = "SetCustomObject";
		call.argument = "Reward";
		reward.callWhenDead = new[] { call };
	}

	static GameObject Trigger(GameObject go, Vector3 size)
	{
		var box = go.Add<BoxCollider>();
		box.isTrigger = true;
		box.size = size;
		return go;
	}

	// An enemy: it guards its spawn point, sleeps 30 away from the player, recoils, and on death leaves its
	// death effect, a drop and exp orbs carrying its exp to the player.
	static GameObject Enemy(string name, GameObject enemyRoot, float x, float z)
	{
		var go = Kit.Obj(name, enemyRoot).At(x, 0f, z);
		go.Add<EnemyExistController>();   // before the AI: the death clip starts a frame before the removal
		Kit.Sound(go, null, 0f);
		var anim = go.Add<Animation>();
		go.Add<Rigidbody>();
		var box = go.Add<BoxCollider>();
		box.center = new Vector3(0f, 1f, 0f);
		box.size = new Vector3(1f, 2f, 1f);
		var h = go.Add<health>();
		h.maxhealth = 40;
		h.attack = 20;
		h.xptogive = 30;
		h.dropRaido = 100;
		h.isDamageInterval = true;
		h.damageInterval = 0.5f;
		h.DropItem = Host.Prefab(() => Scatter(Shown(Kit.Obj("Drop")), 0f));
		h.DeadEffect = Host.Prefab(() => {
			var fx = Shown(Kit.Obj("EnemyDeath"));
			Kit.Sound(fx, "se_enemy_death", 1f);
			fx.Add<PlaySEOnAwake>();
			fx.Add<SelfDestroyController>().destroyTime = 1f;
			return fx;
		});
		h.EndObject = ExpOrbs("ExpOrbs", 0);
		h.CallMethodForEndObjectAfterInstantiate = "SetXPtoGiveFromOtherGameObject";
		h.EndSound = new AudioClip("se_enemy_end", 0.5f);
		go.Add<team>().teamnumber = 2;
		var ai = go.Add<AI>();
		ai.run = Clip(anim, "run", 0.8f);
		ai.attackfight = Clip(anim, "attack", 0.6f);
		ai.death = Clip(anim, "death", 1f);
		ai.stand = Clip(anim, "stand", 1f);
		ai.kickback = Clip(anim, "kickback", 0.5f);
		ai.attackSE.ac = new AudioClip("se_enemy_attack", 0.5f);
		ai.runSE.ac = new AudioClip("se_enemy_run", 0.3f);
		ai.kickbackSE.ac = new AudioClip("se_enemy_kickback", 0.3f);
		ai.viewdistance = 10f;
		ai.attackrange = 2f;
		ai.runspeed = 4f;
		ai.disablekickback = false;
		ai.kickbackTime = 0.5f;
		go.GetComponent<CustomObjectController>().customObjects = new[] {
			Host.Prefab(() => Swing("Attack", 2, 20, "se_enemy_swing")), Host.Prefab(() => Effect("ImpactEffect")) };
		go.Add<AiActiveDistController>().activeDistance = 30f;
		go.Add<MapOtherController>().map_pointer_name = "stage_ui_map_enemy";
		go.Add<SendHealthController>();
		go.Add<VacuumController>();   // the player's vacuum draws it in
		Shown(Kit.Obj("Body", go).At(0f, 1f, 0f));
		return go;
	}

	static GameObject Effect(string name)
	{
		var fx = Shown(Kit.Obj(name));
		fx.Add<SelfDestroyController>().destroyTime = 0.5f;
		return fx;
	}

	// A damage object on a trigger sphere: one phase moving straight ahead (a swing, a fire).
	static damageObjectController Hit(GameObject go, int team, int attack, float radius, Vector3 center)
	{
		var sphere = go.Add<SphereCollider>();
		sphere.isTrigger = true;
		sphere.radius = radius;
		sphere.center = center;
		go.Add<Rigidbody>().isKinematic = true;
		Kit.Sound(go, null, 0f);
		var hit = go.Add<damageObjectController>();
		hit.shootType = ShootType.Straight;
		hit.team = team;
		hit.attack = attack;
		hit.phases = new[] { new damageObjectController.PhaseData() };
		hit.hitAudio = new AudioClip("se_burn", 0.3f);
		return hit;
	}

	// A melee swing that stays on its creator for 0.3 s and hits each unit of another team once.
	static GameObject Swing(string name, int team, int attack, string clip)
	{
		var go = Shown(Kit.Obj(name));
		var hit = Hit(go, team, attack, 1f, new Vector3(0f, 1f, 1f));
		hit.phases[0].time = 0.3f;
		hit.phases[0].flyspeed = 0f;
		hit.phases[0].clip = new AudioClip(clip, 0.3f);
		hit.isFieldCancel = false;
		hit.isShot = false;
		hit.hitAudio = new AudioClip(clip + "_hit", 0.3f);
		go.Add<PositionOverwriteController>();
		return go;
	}

	// Slaves attack with the object named by their leader's tag (the player, a formation node's Formation<n>),
	// and tell their death to SlaveExistController, which removes them with their map marker.
	static void SlaveAttacks(GameObject slave)
	{
		var swings = new List<GameObject> { Host.Prefab(() => Effect("ImpactEffect")) };
		foreach (string leader in new[] { "Player", "Formation0", "Formation1", "Formation2", "Formation3", "Formation4", "Formation5", "Formation6", "Formation7", "Formation8" }) {
			string name = leader;
			swings.Add(Host.Prefab(() => {
				var go = Swing(name, 1, 30, "se_slave_swing");
				go.GetComponent<damageObjectController>().isSlaveAttack = true;
				return go;
			}));
		}
		slave.GetComponent<CustomObjectController>().customObjects = swings.ToArray();
		slave.Add<SendHealthController>();   // its death reaches SlaveExistController
	}

	// Something that scatters from where it appears, waits, then flies to the player and goes (drops, orbs).
	static GameObject Scatter(GameObject go, float phi)
	{
		var chase = go.Add<ChasePlayerWithScattering>();
		chase.scatterTheta = 45f;
		chase.scatterPhi = phi;
		chase.scatterInitialMinSpeed = 3f;
		chase.scatterInitialMaxSpeed = 4f;
		chase.scatterMinTime = 0.3f;
		chase.scatterMaxTime = 0.5f;
		chase.waitAfterScatter = 0.3f;
		chase.targetPositionOffset = new Vector3(0f, 1f, 0f);
		chase.alpha = 2f;
		return go;
	}

	// Three orbs flying to the player; when all are gone their holder's health drops to 0 and its exp (its own,
	// or the dead unit's passed by SetXPtoGiveFromOtherGameObject) goes to the player.
	static GameObject ExpOrbs(string name, int exp)
	{
		return Host.Prefab(() => {
			var go = Kit.Obj(name);
			var h = go.Add<health>();
			h.maxhealth = 1;
			h.xptogive = exp;
			h.addToUnit = false;
			h.destroySelfWhenDead = true;
			go.Add<DieWhenAllChildrenDied>().dieType = DIE_TYPE.SEND_HEALTH_0;
			for (int i = 0; i < 3; i++) Scatter(Shown(Kit.Obj("ExpOrb", go)), i * 120f);
			return go;
		});
	}

	// A turret: every 1.5 s a shot flies along its forward, hurts team 1 and vanishes on a Field-tagged wall.
	static GameObject Shooter(GameObject enemyRoot, GameObject objects)
	{
		var go = Kit.Obj("Shooter", enemyRoot).At(-12f, 0f, 15f);
		go.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
		go.Add<Rigidbody>().isKinematic = true;
		var box = go.Add<BoxCollider>();
		box.center = new Vector3(0f, 1f, 0f);
		box.size = new Vector3(1f, 2f, 1f);
		var h = go.Add<health>();
		h.maxhealth = 30;
		h.attack = 15;
		h.xptogive = 20;
		h.destroySelfWhenDead = true;
		go.Add<team>().teamnumber = 2;
		var gun = go.Add<shooter>();
		gun.cooldownTime = 1.5f;
		gun.projecttilestartpos = Kit.Obj("Muzzle", go).At(0f, 1f, 1f).transform;
		gun.shootObj = Host.Prefab(() => {
			var shot = Shown(Kit.Obj("Shot", null, "Shot"));
			var sphere = shot.Add<SphereCollider>();
			sphere.isTrigger = true;
			sphere.radius = 0.3f;
			shot.Add<Rigidbody>().isKinematic = true;
			Kit.Sound(shot, null, 0f);
			var so = shot.Add<shootObject>();
			so.flyspeed = new[] { 8f };
			so.phaseTime = new[] { 4f };
			so.phaseSounds = new[] { new shootObject.PhaseSoundData() };
			so.phaseSounds[0].clip = new AudioClip("se_shot", 0.5f);
			so.hitAudio = new AudioClip("se_shot_hit", 0.3f);
			return shot;
		});
		Shown(Kit.Obj("Body", go).At(0f, 1f, 0f));
		var wall = Shown(Kit.Obj("ShotWall", objects, "Field").At(12f, 1f, 15f));
		wall.Add<BoxCollider>().size = new Vector3(1f, 2f, 6f);
		return go;
	}
}
