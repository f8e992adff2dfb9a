// The boss sub-stages: a boss ahead of the start with the action points it walks between, the spell name sprite
// (SpellSprite) its spells show, and what its CustomObjectController makes: spells (tagged Shot or PhaseEndDestroy,
// hurting the player's team), the phase end effect and "StageClear", a goal zone over the whole floor, so the
// stage clears as at a goal.
//   Stage2_boss   AiBossCustomController: static phases ended by total damage, time limit, trial count; its BGM
//                 has an intro (BgmIntroResouce) that the loop follows.
//   Stage3_boss2  AiBossController with AiBossWriggleController: an invincible Custom phase that ends when its
//                 BossChild units are gone (hint popup by continue count, protect effect), then a damage phase.
//   Stage5_boss2  AiBossBaseController: static phases (damage, trial), a dynamic phase (time limit), a last one.
//   Stage5_boss4  AiBossBaseController with Stage5boss4Controller: the opening talk's EventStart makes the key
//                 object ("child", tagged BossKeyObject); the KeyObjectBreak phase ends when none is left.
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	static partial void AddBoss(string scene, GameObject objects, GameObject enemyRoot)
	{
		switch (scene) {
		case "Stage2_boss": CustomBoss(objects, enemyRoot); Kit.Sound(Kit.Obj("BgmIntroResouce"), "bgm_Stage2_boss_intro", 2f, 0.8f); break;
		case "Stage3_boss2": WriggleBoss(objects, enemyRoot); break;
		case "Stage5_boss2": BaseBoss(objects, enemyRoot, false); break;
		case "Stage5_boss4": BaseBoss(objects, enemyRoot, true); break;
		}
	}

	// A unit the player's hand and slaves can hit: body, collider, kinematic body, health, team 2.
	static GameObject BossUnit(string name, GameObject parent, string tag, int hp)
	{
		var go = Kit.Obj(name, parent, tag);
		go.Add<Rigidbody>().isKinematic = true;
		var box = go.Add<BoxCollider>();
		box.center = new Vector3(0f, 1f, 0f);
		box.size = new Vector3(2f, 2f, 2f);
		var h = go.Add<health>();
		h.maxhealth = hp;
		h.defense = 0;
		go.Add<team>().teamnumber = 2;
		Shown(Kit.Obj("Body", go).At(0f, 1f, 0f));
		return go;
	}

	static GameObject BossObject(string name, string tag, float life)
	{
		return Host.Prefab(() => {
			var go = Shown(Kit.Obj(name, null, tag));
			if (life > 0f) go.Add<SelfDestroyController>().destroyTime = life;
			if (tag != null) BossHit(go, name, life);
			return go;
		});
	}

	// A boss spell hurts the player's team: the close ones (Slash and Counter at the boss, Blast on the player)
	// where they appear, the others flying ahead until a Field wall.
	static void BossHit(GameObject go, string name, float life)
	{
		bool close = name == "Slash" || name == "Counter" || name == "Blast";
		var hit = Hit(go, 2, 100, close ? 2f : 0.8f, new Vector3(0f, 1f, 0f));   // Scenes.Enemies.cs
		hit.phases[0].time = life;
		hit.phases[0].flyspeed = close ? 0f : 6f;
		hit.isFieldCancel = !close;
	}

	// The boss with its AI (type BOSS), sound, clips, HP gauge and named objects; the spell sprite starts hidden.
	static GameObject BossParts(GameObject objects, GameObject enemyRoot, int hp, params GameObject[] customs)
	{
		var boss = BossUnit("Boss", enemyRoot, null, hp).At(0f, 0f, 6f);
		Kit.Sound(boss, null, 0f);
		boss.Add<Animation>();
		boss.Add<AI>().aiType = AiType.BOSS;
		Shown(Kit.Obj("hudObject", boss).At(0f, 3f, 0f));
		var all = new List<GameObject>(customs);
		all.Add(Host.Prefab(() => {
			var go = Kit.Obj("StageClear");
			var zone = go.Add<BoxCollider>();
			zone.isTrigger = true;
			zone.size = new Vector3(200f, 20f, 200f);
			go.Add<GoalZoneController>();
			return go;
		}));
		all.Add(BossObject("PhaseEnd", null, 2f));
		boss.GetComponent<CustomObjectController>().customObjects = all.ToArray();   // the AI requires it
		Sprite("SpellSprite", objects, null, 0f);
		return boss;
	}

	static GameObject[] BossPoints(GameObject objects, params float[] xz)
	{
		var points = new GameObject[xz.Length / 2];
		for (int i = 0; i < points.Length; i++) points[i] = Kit.Obj("ActionPoint" + (i + 1), objects).At(xz[2 * i], 0f, xz[2 * i + 1]);
		return points;
	}

	static AiBossController OldBossAi(GameObject boss, AiBossController ai)
	{
		var anim = boss.animation;
		ai.idle = Clip(anim, "boss_idle", 1f);
		ai.run = Clip(anim, "boss_run", 0.8f);
		ai.spell = Clip(anim, "boss_spell", 1f);
		ai.dead = Clip(anim, "boss_dead", 2f);
		ai.phases = new List<AiBossController.BossPhaseObject>();
		return ai;
	}

	static AiBossController.BossPhaseObject OldBossPhase(AiBossController ai, string spell, AiBossController.BossPhaseType type, int damageLimit, GameObject[] points)
	{
		var p = new AiBossController.BossPhaseObject();
		p.spellName = spell;
		p.spellImageName = "spell_" + spell;
		p.phaseType = type;
		p.damageLimit = damageLimit;
		p.timeLimit = 6f;
		p.trial = 2;
		p.spellInterval = 1f;
		p.moveWaitTime = 1f;
		p.aim = AiBossController.BossTargetAimType.EveryTime;
		p.actionPoints = points;
		p.phaseEndEffectName = "PhaseEnd";
		p.phaseChangeClip = new AudioClip("se_phase_" + spell, 1f);
		ai.phases.Add(p);
		return p;
	}

	static void CustomBoss(GameObject objects, GameObject enemyRoot)
	{
		var boss = BossParts(objects, enemyRoot, 30, BossObject("Spell1", "Shot", 3f), BossObject("Spell2", "Shot", 3f), BossObject("Spell3", "Shot", 3f), BossObject("Spell4", "Shot", 3f));
		var ai = OldBossAi(boss, boss.Add<AiBossCustomController>());
		var points = BossPoints(objects, 0f, 2f, 0f, 6f);
		OldBossPhase(ai, "Spell1", AiBossController.BossPhaseType.TotalDamage, 10, points);
		OldBossPhase(ai, "Spell2", AiBossController.BossPhaseType.TimeLimit, 1000, points);
		OldBossPhase(ai, "Spell3", AiBossController.BossPhaseType.Trial, 1000, points);
		OldBossPhase(ai, "Spell4", AiBossController.BossPhaseType.TotalDamage, 1000, points);
	}

	static void WriggleBoss(GameObject objects, GameObject enemyRoot)
	{
		var boss = BossParts(objects, enemyRoot, 20, BossObject("CallChildren", "Shot", 3f), BossObject("Spell1", "Shot", 3f));
		var ai = OldBossAi(boss, boss.Add<AiBossController>());
		var points = BossPoints(objects, 0f, 2f, 0f, 6f);
		OldBossPhase(ai, "CallChildren", AiBossController.BossPhaseType.Custom, 1000, new[] { points[1] }).invincible = true;
		OldBossPhase(ai, "Spell1", AiBossController.BossPhaseType.TotalDamage, 1000, points);
		var wriggle = boss.Add<AiBossWriggleController>();
		wriggle.protectEffectPrefab = BossObject("ProtectEffect", null, 0f);
		wriggle.hintMessagesForPhase1_withContinueCount = new[] {
			new TextAsset("{\"messages\":[{\"body\":\"Its guards shield it.\",\"duration\":5}]}"),
			new TextAsset("{\"messages\":[{\"body\":\"Break the guards to break its shield!\",\"duration\":5}]}") };
		for (int i = 0; i < 2; i++) BossUnit("BossChild" + (i + 1), enemyRoot, "BossChild", 10).At(0f, 0f, i == 0 ? -1.5f : 1f).GetComponent<health>().destroySelfWhenDead = true;
	}

	static AiBossBaseController.BossPhaseObject BaseBossPhase(AiBossBaseController ai, BossActionType action, BossPhaseType type, int damageLimit, GameObject[] points)
	{
		var p = new AiBossBaseController.BossPhaseObject();
		p.actionType = action;
		p.basePhase = new BossPhaseBaseObject();
		p.basePhase.phaseType = type;
		p.basePhase.damageLimit = damageLimit;
		p.basePhase.timeLimit = 6f;
		p.basePhase.actionPoints = points;
		p.basePhase.phaseEndEffectName = "PhaseEnd";
		p.basePhase.shotDestroyPhaseEnd = true;
		p.basePhase.phaseChangeClip = new AudioClip("se_phase_" + ai.phases.Count, 1f);
		p.staticPhase = new BossPhaseStaticObject();
		p.staticPhase.animations = new[] { ai.animation["boss_spell"].clip };
		p.staticPhase.customObjectDatas = new BossPhaseStaticObject.CustomObjectDatas[0];
		p.staticPhase.spellInterval = 1f;
		p.staticPhase.moveWaitTime = 1f;
		p.staticPhase.trial = 2;
		p.staticPhase.aim = BossTargetAimType.EveryTime;
		p.dynamicPhaseElements = new List<BossPhaseDynamicDefine>();
		ai.phases.Add(p);
		return p;
	}

	static void BossSpell(AiBossBaseController.BossPhaseObject phase, string spell)
	{
		var data = new BossPhaseStaticObject.CustomObjectDatas();
		data.name = spell;
		phase.staticPhase.customObjectDatas = new[] { data };
		phase.staticPhase.spellImageName = "spell_" + spell;
	}

	static BossPhaseDynamicAttack BossAttack(BossPhaseDynamicAttack attack, AnimationClip clip, string obj, DynamicAttackPositionType at)
	{
		attack.animations = new[] { clip };
		var data = new BossPhaseDynamicAttack.CustomObjectDatas();
		data.name = obj;
		data.positionType = at;
		attack.customObjectDatas = new[] { data };
		return attack;
	}

	// A dynamic action: its attack (at the boss or on its enemy) and its counter when hit hard.
	static void BossAction(AiBossBaseController ai, string name, float range, DynamicAttackPositionType at)
	{
		var d = new BossPhaseDynamicObject();
		d.name = name;
		d.targetType = BossTargetType.PlayerOnly;
		d.attackRange = range;
		d.thinkingInterval = 2f;
		d.spellImageName = "spell_" + name;
		d.attack = BossAttack(new BossPhaseDynamicAttack(), ai.animation["boss_attack"].clip, name, at);
		d.counter = (BossPhaseDynamicCounter)BossAttack(new BossPhaseDynamicCounter(), ai.animation["boss_counter"].clip, "Counter", DynamicAttackPositionType.Self);
		d.counter.counterProbability = 50;
		d.counter.counterDamage = 4;
		ai.bossPhaseDynamicDefines.Add(d);
	}

	static void BossDynamic(AiBossBaseController.BossPhaseObject phase, params object[] namePriority)
	{
		for (int i = 0; i < namePriority.Length; i += 2) {
			var e = new BossPhaseDynamicDefine();
			e.name = (string)namePriority[i];
			e.priority = (int)namePriority[i + 1];
			phase.dynamicPhaseElements.Add(e);
		}
	}

	static void BaseBoss(GameObject objects, GameObject enemyRoot, bool keys)
	{
		var child = Host.Prefab(() => {
			var go = BossUnit("child", null, "BossKeyObject", 10);
			go.GetComponent<health>().destroySelfWhenDead = true;
			return go;
		});
		var boss = BossParts(objects, enemyRoot, 1, BossObject("Spell1", "Shot", 5f), BossObject("Spell2", "PhaseEndDestroy", 5f), BossObject("Spell3", "Shot", 5f),
			BossObject("Slash", "Shot", 1f), BossObject("Blast", "Shot", 1f), BossObject("Counter", "Shot", 1f), child);
		var anim = boss.animation;
		var ai = boss.Add<AiBossBaseController>();   // its health is the sum of its phases' damage limits
		ai.idle = Clip(anim, "boss_idle", 1f);
		ai.run = Clip(anim, "boss_run", 0.8f);
		ai.kickback = Clip(anim, "boss_kickback", 0.5f);
		ai.dead = Clip(anim, "boss_dead", 2f);
		foreach (string clip in new[] { "boss_spell", "boss_attack", "boss_counter" }) Clip(anim, clip, 1f);
		ai.phases = new List<AiBossBaseController.BossPhaseObject>();
		ai.bossPhaseDynamicDefines = new List<BossPhaseDynamicObject>();
		BossAction(ai, "Slash", 3f, DynamicAttackPositionType.Self);
		BossAction(ai, "Blast", 10f, DynamicAttackPositionType.Enemy);
		var points = BossPoints(objects, 0f, 1f, 0f, 6f);
		if (keys) {
			var key = BaseBossPhase(ai, BossActionType.Static, BossPhaseType.KeyObjectBreak, 1, new[] { points[1] });
			key.basePhase.invincible = true;
			key.basePhase.timeLimit = 1f;
			BossSpell(key, "Spell1");
			BossDynamic(BaseBossPhase(ai, BossActionType.Dynamic, BossPhaseType.TotalDamage, 20, points), "Slash", 10, "Blast", 10);
			var light = Kit.Obj("BossLight", objects).At(0f, 5f, 8f);
			light.Add<Light>().enabled = false;
			boss.Add<Stage5boss4Controller>().targetLight = light;
			var talk = Kit.Obj("BossTalk", objects).At(0f, 0f, -5f);
			talk.Add<BoxCollider>().isTrigger = true;
			var ev = talk.Add<EventController>();
			ev.storyJson = new TextAsset("{\"story\":[{\"name\":\"Boss\",\"body\":\"Guard me, my children!\",\"targetName\":\"Boss\",\"function\":\"EventStart\"}]}");
			ev.NextSceneStatus = SceneStatus.NONE;
			ev.isOneTime = true;
			ev.isMove = false;
		} else {
			BossSpell(BaseBossPhase(ai, BossActionType.Static, BossPhaseType.TotalDamage, 15, points), "Spell1");
			BossSpell(BaseBossPhase(ai, BossActionType.Static, BossPhaseType.Trial, 15, points), "Spell2");
			BossDynamic(BaseBossPhase(ai, BossActionType.Dynamic, BossPhaseType.TimeLimit, 15, points), "Slash", 10, "Blast", 5);
			BossSpell(BaseBossPhase(ai, BossActionType.Static, BossPhaseType.TotalDamage, 15, points), "Spell3");
		}
	}
}
