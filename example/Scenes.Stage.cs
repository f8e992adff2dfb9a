// The battle scenes: the StageCommon prefab that BootLoaderController instantiates for a BATTLE boot and keeps
// across sub-stages (the player and what its code looks up: formation root, camera, persona, HUD, talk area,
// cut-ins, pause and help screens), and the Stage<n>_<sub> scenes with their boot loader, floor and BGM.
using System;
using UnityEngine;

public static partial class Scenes
{
	// The names the game loads: stage select and clear give Stage<n>_<sub> (n up to MAX_STAGE_INDEX, sub "0"
	// unless saved), sub-stage shifters and events name the others (boss sub-stages, TrialStage2).
	static readonly string[] stageScenes = {
		"Stage0_0", "Stage1_0", "Stage1_1", "Stage2_0", "Stage2_1", "Stage2_boss", "Stage3_0", "Stage3_1", "Stage3_boss2",
		"Stage4_0", "Stage4_1", "Stage5_0", "Stage5_1", "Stage5_boss2", "Stage5_boss4", "TrialStage2" };

	static partial void RegisterStage()
	{
		foreach (string scene in stageScenes) {
			string name = scene;
			Add(name, () => BuildStage(name));
		}
	}

	static void BuildStage(string scene)
	{
		var boot = Kit.Obj("BootLoader").Add<BootLoaderController>();
		boot.type = BootType.BATTLE;
		boot.stageCommon = StageCommonPrefab();
		boot.globalSettings = GlobalSettingsPrefab();
		Kit.Sound(Kit.Obj("BgmResouce"), "bgm_" + scene, 180f, 0.8f);
		var objects = StageObjects(scene);
		var enemies = Kit.Obj("EnemyRoot");
		AddEnemies(scene, objects, enemies);
		AddBoss(scene, objects, enemies);
		AddGimmicks(scene, objects);
		AddEvents(scene, objects);
		AddClear(scene, objects);
		AddMap(scene, objects);
		AddProps(scene, objects);
	}

	// What each area puts into a stage scene, in a file of its own (Scenes.<Area>.cs).
	static partial void AddEnemies(string scene, GameObject objects, GameObject enemyRoot);   // Scenes.Enemies.cs
	static partial void AddBoss(string scene, GameObject objects, GameObject enemyRoot);      // Scenes.Bosses.cs
	static partial void AddGimmicks(string scene, GameObject objects);                        // Scenes.Gimmicks.cs
	static partial void AddEvents(string scene, GameObject objects);                          // Scenes.Events.cs
	static partial void AddClear(string scene, GameObject objects);                           // Scenes.Clear.cs
	static partial void AddMap(string scene, GameObject objects);                             // Scenes.Map.cs
	static partial void AddProps(string scene, GameObject objects);                           // Scenes.Effects.cs
	// What each area adds to StageCommon (root, the player, the UI camera).
	static partial void CommonFormation(GameObject root, GameObject player, GameObject ui);   // Scenes.Formation.cs
	static partial void CommonMap(GameObject root, GameObject player, GameObject ui);         // Scenes.Map.cs
	static partial void CommonEffects(GameObject root, GameObject player, GameObject ui);     // Scenes.Effects.cs

	// The level: a floor tagged Field and the start point UnitlistManager puts the player on.
	static GameObject StageObjects(string scene)
	{
		var objects = Kit.Obj("StageObjects");
		Kit.Obj("Floor", objects, "Field").At(0f, -0.5f, 0f).Add<BoxCollider>().size = new Vector3(200f, 1f, 200f);
		Kit.Obj("StartPoint1", objects).At(0f, 0f, -5f);
		return objects;
	}

	public static GameObject StageCommonPrefab()
	{
		return Host.Prefab(() => {
			var root = Kit.Obj("StageCommon");
			root.Add<UnitlistManager>();
			var player = PlayerPart(root);
			Kit.Obj("SlaveRoot", root);
			FormationPart(root);
			CameraPart(root, player);
			PersonaPart(root);
			var ui = Kit.Obj("Camera", Kit.Obj("UI Root (2D)", root));
			ui.Add<Camera>();
			ui.Add<UICamera>();
			HudPart(ui);
			TalkPart(ui);
			CutInPart(ui, player);
			PausePart(ui, player);
			ExplanationPart(ui);
			FormationChangerPart(ui);
			foreach (string side in new[] { "AnchorTopLeft", "AnchorBottomRight" }) Kit.Obj(side, ui, "Anchor").Add<UIAnchor>();
			CommonFormation(root, player, ui);
			CommonMap(root, player, ui);
			CommonEffects(root, player, ui);
			EventCommon(root);   // Scenes.Events.cs
			return root;
		});
	}

	// What draws an object: a renderer with a white material of its own.
	static GameObject Shown(GameObject go)
	{
		Kit.Quad(go).sharedMaterial = new Material(go.name);
		return go;
	}

	// A placeholder animation clip added to the animation under its own name.
	static AnimationClip Clip(Animation animation, string name, float length)
	{
		var clip = new AnimationClip(name, length);
		animation.AddClip(clip, name);
		return clip;
	}

	static void Se(PlatformerControllerFire fire, string clip, float length) { fire.audio = new AudioClip(clip, length); }

	// The player: moved by the motor from PlatformInputController2's input, animated, with the scene state
	// machine, slaves, status and the units' components (health, team, custom objects).
	static GameObject PlayerPart(GameObject root)
	{
		var player = Kit.Obj("Player", root, "Player").At(0f, 0f, -5f);
		var cc = player.Add<CharacterController>();
		player.Add<PlatformCharacterMotor>();
		cc.center = new Vector3(0f, 1f, 0f);
		cc.height = 2f;
		Kit.Sound(player, null, 0f);
		var anim = player.Add<Animation>();
		var pa = player.Add<PlatformCharacterAnimation>();
		pa._Animation = anim;
		pa.idleAnimation = Clip(anim, "idle", 2f);
		pa.piyoAnimation = Clip(anim, "piyo", 1f);
		pa.kickbackAnimation = Clip(anim, "kickback", 0.8f);
		pa.walkAnimation = Clip(anim, "walk", 1f);
		pa.runAnimation = Clip(anim, "run", 0.8f);
		pa.jumpPoseAnimation = Clip(anim, "jump", 0.5f);
		pa.createSlaveAnimation = Clip(anim, "create_slave", 0.5f);
		pa.catchingAnimation = Clip(anim, "catch", 0.5f);
		pa.attackAnimation = Clip(anim, "attack", 0.6f);   // the swing: the hand goes from behind the player to its reach and back
		pa.attackAnimation.SetCurve("RightHandCollider", typeof(Transform), "localPosition.z", new AnimationCurve(new Keyframe(0f, -0.5f), new Keyframe(0.25f, 2f), new Keyframe(0.6f, -0.5f)));
		pa.fire4Animation = Clip(anim, "fire4", 0.6f);
		pa.chargeAnimation = Clip(anim, "charge", 1f);
		pa.throwingAnimation = Clip(anim, "throw", 0.5f);
		pa.deadAnimation = Clip(anim, "dead", 2f);
		pa.vacuumAnimation = Clip(anim, "vacuum", 1f);
		pa.spell1Animation = Clip(anim, "spell1", 1f);
		pa.spell2Animation = Clip(anim, "spell2", 1f);
		pa.spell3Animation = Clip(anim, "spell3", 1f);
		pa.spell4Animation = Clip(anim, "spell4", 1f);
		pa.spell5Animation = Clip(anim, "spell5", 1f);
		pa.spell6Animation = Clip(anim, "spell6", 1f);
		pa.spell7Animation = Clip(anim, "spell7", 1f);
		pa.spell8Animation = Clip(anim, "spell8", 1f);

		var motor = player.GetComponent<PlatformCharacterMotor>();
		Se(motor.createSlave, "se_create_slave", 0.5f);
		Se(motor.createSlaveCancel, "se_cancel", 0.3f);
		Se(motor.catching, "se_catch", 0.3f);
		Se(motor.attack, "se_attack", 0.4f);
		Se(motor.throwing, "se_throw", 0.4f);
		Se(motor.piyo, "se_piyo", 1f);
		Se(motor.kickback, "se_kickback", 0.5f);
		Se(motor.dead, "se_dead", 1f);
		motor.charge.audio = new AudioClip("se_charge", 1f);
		motor.vacuum.audio = new AudioClip("se_vacuum", 1f);
		foreach (var spell in new[] { motor.spell1, motor.spell2, motor.spell3, motor.spell4, motor.spell5, motor.spell6, motor.spell7, motor.spell8 })
			Se(spell, "se_spell", 1f);
		player.Add<PlatformInputController2>();
		var pc = player.Add<PlayerController>();
		pc.spRevivalNotifyMessage = new TextAsset("{\"messages\":[{\"body\":\"No SP and no slaves: SP comes back soon.\",\"duration\":4}]}");
		pc.lvupNotifyMessage = new TextAsset("{\"messages\":[{\"body\":\"Level up! Your HP rises.\",\"duration\":4}]}");
		var scene = player.Add<SceneController>();
		scene.pauseMenuClickAudioSource = Kit.Sound(Kit.Obj("PauseMenuClick", player), "se_click", 0.3f);
		player.Add<UISelectController>();
		var slaves = player.Add<SlaveController>();
		var h = player.Add<health>();
		h.maxhealth = 500;
		h.isDamageInterval = true;
		player.Add<team>().teamnumber = 1;
		player.Add<PlayerStatusBridge>();
		var steps = player.Add<Footstep>();
		steps.otherClips = new[] { new AudioClip("step_other", 0.2f) };
		steps.woodClips = new[] { new AudioClip("step_wood", 0.2f) };
		steps.dirtClips = new[] { new AudioClip("step_dirt", 0.2f) };
		player.Add<Pusher>();

		Shown(Kit.Obj("Body", player).At(0f, 1f, 0f));
		Kit.Sound(Kit.Obj("FootstepAudio", player), null, 0f);
		slaves.rightHand = Kit.Obj("RightHand", player).At(0.5f, 1.2f, 0.5f);
		Kit.Obj("ThrowPoint", player).At(0f, 1.5f, 1f);
		slaves.landingPoint = Kit.Obj("LandingPoint", root);
		slaves.putSpeed = 0;   // no push: at the default 20 a new slave would slide some 30 units on the ground
		var hand = Kit.Obj("RightHandCollider", player).At(0.5f, 1f, 1f);
		var hit = hand.Add<SphereCollider>();
		hit.isTrigger = true;
		hit.radius = 1f;
		Kit.Sound(hand, "se_hit", 0.3f);
		var ap = hand.Add<AttackPoint>();
		ap.attaker = player;
		ap.team = 1;
		hand.Add<RightHandController>();
		Kit.Obj("PlayerCameraTarget", player);
		PlayerEffects(player);
		PlayerPrefabs(player, slaves);
		return player;
	}

	// The effects FxEffectController switches on the player: the one-shots go after a second, the landing
	// cursor traces the landing point that SlaveController moves.
	static void PlayerEffects(GameObject player)
	{
		var names = new[] { "spell_circle", "vacuum", "fire", "SpRevival", "SlavesUp", "SlavesDown", "lvup", "exp", "throwPoint" };
		player.Add<FxEffectController>().fxEffects = Array.ConvertAll(names, name => Host.Prefab(() => {
			var fx = Shown(Kit.Obj(name));
			if (name == "throwPoint") fx.Add<TraceObjectController>().TargetObjectName = "LandingPoint";
			else if (name != "vacuum") fx.Add<TimedObjectDestructor>().timeOut = 1f;
			return fx;
		}));
	}

	// What the player's code spawns: the slave (with its bomb), and the named effects and spells of
	// CustomObjectController, as placeholders with the game's components.
	static void PlayerPrefabs(GameObject player, SlaveController slaves)
	{
		var bomb = Host.Prefab(() => {
			var go = Kit.Obj("Bomb", null, "Shot");
			go.Add<SphereCollider>().isTrigger = true;
			Kit.Sound(go, "se_bomb", 1.5f).playOnAwake = true;
			var blast = go.Add<bomb>();
			blast.team = 1;
			blast.addScaler = 10f;   // the blast's radius grows 10 a second (to MAX_SCALE)
			return go;
		});
		var preBomb = Host.Prefab(() => Kit.Obj("PreBomb"));
		var slaveMove = Host.Prefab(() => {
			var go = Kit.Obj("SlaveMove");
			var body = go.Add<CharacterController>();
			body.center = new Vector3(0f, 0.5f, 0f);
			body.height = 1f;
			var anim = go.Add<Animation>();
			foreach (string clip in new[] { "idle", "run" }) Clip(anim, clip, 1f);
			go.Add<SpellSlaveMoveController>();
			go.Add<SpellActivateController>().activateObject = bomb;
			return go;
		});
		slaves.slavePrefab = Host.Prefab(() => {
			var go = Kit.Obj("Slave", null, "character");
			go.layer = LayerMask.NameToLayer("Slave");
			var anim = go.Add<Animation>();
			foreach (string clip in new[] { "idle", "idle2" }) Clip(anim, clip, 1f);
			go.Add<Rigidbody>();
			go.Add<VacuumController>();   // the player's vacuum draws it in
			go.Add<BoxCollider>().center = new Vector3(0f, 0.5f, 0f);
			Kit.Sound(go, null, 0f);
			var h = go.Add<health>();
			h.maxhealth = 30;
			h.xptogive = 0;   // a slave's death pays no exp
			go.Add<team>().teamnumber = 1;
			var ai = go.Add<AI>();
			ai.aiType = AiType.SLAVE;
			ai.run = Clip(anim, "run", 0.8f);
			ai.attackfight = Clip(anim, "attack", 0.6f);
			ai.death = Clip(anim, "death", 1f);
			ai.stand = Clip(anim, "stand", 1f);
			ai.kickback = Clip(anim, "kickback", 0.5f);
			var exist = go.Add<SlaveExistController>();
			exist.Bomb = bomb;
			exist.PreBomb = preBomb;
			exist.mesh = Kit.Obj("Mesh", go);
			Shown(exist.mesh);
			return go;
		});
		var names = new[] { "RunEffect", "PiyoEffect", "AmanoIwato", "SlaveMove", "GenkiDama", "UnsyuMusan", "Tatara", "Enmu", "TakeInSlave", "Meteor" };
		var objects = new GameObject[names.Length];
		for (int i = 0; i < names.Length; i++) {
			string name = names[i];
			objects[i] = name == "SlaveMove" ? slaveMove : Host.Prefab(() => {
				var go = Kit.Obj(name);
				if (name != "RunEffect") go.Add<TimedObjectDestructor>().timeOut = name == "PiyoEffect" ? 5f : 2f;   // the stun, a spell's cast
				SpellParts(go, name);
				return go;
			});
		}
		player.Add<CustomObjectController>().customObjects = objects;
		SlaveAttacks(slaves.slavePrefab);   // Scenes.Enemies.cs
	}

	// The spells' parts (TakeInSlave's result nothing reads): the damage spells hurt other teams round the player
	// or ahead of it; UnsyuMusan puts up the MagicCancel barrier SpellUnsyuMusanChild2 that stops enemy shots,
	// Enmu the SpellEnmu the lever ignores the player under, each made by the spell's shooter.
	static void SpellParts(GameObject go, string name)
	{
		switch (name) {
		case "AmanoIwato": SpellArea(go, 80, 6f, Vector3.zero, 1f); break;   // a wide blast round the player
		case "Tatara": SpellArea(go, 30, 3f, Vector3.zero, 2f).damageType = DamageType.Endless; break;   // a fire that burns on
		case "Meteor": SpellArea(go, 50, 2.5f, new Vector3(0f, 0f, 4f), 1f); break;   // a strike ahead
		case "GenkiDama":   // a ball flying ahead
			var ball = Hit(go, 1, 40, 0.9f, new Vector3(0f, 1.2f, 0f));
			ball.phases[0].time = 1.5f;
			break;
		case "UnsyuMusan":
			SpellMaker(go, "SpellUnsyuMusanChild2", 6f, made => {
				made.tag = "MagicCancel";
				var sphere = made.Add<SphereCollider>();
				sphere.isTrigger = true;
				sphere.radius = 3f;
				made.Add<Rigidbody>().isKinematic = true;
			});
			break;
		case "Enmu": SpellMaker(go, "SpellEnmu", 10f, made => { }); break;
		}
	}

	static damageObjectController SpellArea(GameObject go, int attack, float radius, Vector3 at, float time)
	{
		var hit = Hit(go, 1, attack, radius, at + new Vector3(0f, 1f, 0f));   // Scenes.Enemies.cs
		hit.phases[0].flyspeed = 0f;
		hit.phases[0].time = time;
		hit.isFieldCancel = false;   // it stands on the floor
		return hit;
	}

	// The spell's shooter makes the named object once, of the player's team, lasting its time.
	static void SpellMaker(GameObject go, string made, float time, Action<GameObject> parts)
	{
		go.Add<team>().teamnumber = 1;
		var h = go.Add<health>();
		h.addToUnit = false;
		h.attack = 0;
		var maker = go.Add<shooter>();
		maker.projecttilestartpos = go.transform;
		maker.timebeforeappears = 0f;
		maker.cooldownTime = 100f;
		maker.shootObj = Host.Prefab(() => {
			var obj = Kit.Obj(made);
			parts(obj);
			var so = obj.Add<shootObject>();
			so.flyspeed = new[] { 0f };
			so.phaseTime = new[] { time };
			so.isFieldCancel = false;
			return obj;
		});
	}

	// FormationRoot (FormationController with its sounds and light; the formation nodes are the formation
	// part's) and the persona, whose AI switches every unit's AI on and off.
	static void FormationPart(GameObject root)
	{
		var formationRoot = Kit.Obj("FormationRoot", root);
		Kit.Sound(formationRoot, null, 0f);
		var fc = formationRoot.Add<FormationController>();
		fc.staySE = new AudioClip("se_stay", 0.5f);
		fc.stayOffSE = new AudioClip("se_stay_off", 0.5f);
		fc.changeSE = new AudioClip("se_formation", 0.5f);
		fc.lightObj = Kit.Obj("FormationLight", formationRoot);
		fc.lightObj.Add<Light>();
	}

	static void PersonaPart(GameObject root)
	{
		var persona = Kit.Obj("Persona", root);
		persona.Add<health>();
		persona.Add<team>();
		persona.Add<AI>().aiType = AiType.NONE;
		persona.Add<VacuumController>().isPersona = true;
	}

	// The camera rig following CameraTarget (which traces the player's camera target, or the slave of the
	// slave-move spell), and the Main Camera with its image effects (the pause turns on
	// the grey and blur ones, the vacuum the motion blur, the quality level the antialiasing).
	static void CameraPart(GameObject root, GameObject player)
	{
		var target = Kit.Obj("CameraTarget", root).At(0f, 0f, -5f);
		target.Add<CameraTargetController>().target = player.transform.Find("PlayerCameraTarget").gameObject;
		var rig = Kit.Obj("PlayerCamera", root);
		var pc = rig.Add<PlayerCamera>();
		pc.target = target;
		pc.inputRotOffset = Kit.Obj("RotOffset", rig);
		pc.cameraPosTarget = Kit.Obj("CameraPos", pc.inputRotOffset);
		pc.viewPoint = Kit.Obj("ViewPoint", pc.inputRotOffset);
		var cam = Kit.Obj("Main Camera", root, "MainCamera");
		cam.Add<Camera>();
		cam.Add<PostEffectManager>();
		foreach (Type effect in new[] { typeof(GrayscaleEffect), typeof(BlurEffect), typeof(MotionBlur), typeof(AntialiasingAsPostEffect) })
			((MonoBehaviour)cam.AddComponent(effect)).enabled = false;
		pc.targetCamera = cam;
	}

	// A HUD sprite (an NGUI widget the tweens fade), shown or not at first.
	static GameObject Sprite(string name, GameObject parent, string tag = null, float alpha = 1f)
	{
		var go = Kit.Obj(name, parent, tag);
		var sprite = go.Add<UISprite>();
		sprite.spriteName = name;
		sprite.alpha = alpha;
		return go;
	}

	// A two-digit counter: StageUINumController fades the sprites tagged with its Tag (num<d>, num<d>0).
	static void Counter(string name, GameObject parent, string tag, int tens)
	{
		var counter = Kit.Obj(name, parent);
		counter.Add<StageUINumController>().Tag = tag;
		for (int d = 0; d < 10; d++) Sprite("num" + d, counter, tag);
		for (int d = 0; d < tens; d++) Sprite("num" + d + "0", counter, tag);
	}

	// A panel that StageUITransform slides between an "in" and an "out" pose.
	static GameObject Sliding(string name, GameObject parent, float outY)
	{
		var panel = Kit.Obj(name, parent);
		var slide = panel.Add<StageUITransform>();
		slide.inObj = Kit.Obj(name + "In", parent);
		slide.outObj = Kit.Obj(name + "Out", parent).At(0f, outY, 0f);
		return panel;
	}

	// The battle HUD: HP bar, counters, exp gauge, SP tiers, formation name, stay sign, popups, messages.
	static void HudPart(GameObject ui)
	{
		var upper = Sliding("BattleUpperUIParts", ui, 5f);
		Shown(Kit.Obj("stage_ui_hp_bar", upper).At(-4f, 3f, 0f)).Add<StageUIHPController>();
		Counter("ui_slave_num", upper, "UISlaveNum", 10);
		Counter("ui_sp_num", upper, "UISpNum", 10);
		Counter("Level", upper, "UILevelNum", 1);
		Sprite("hyotan_exp", upper).Add<StageUIExpController>();
		for (int i = 0; i < 5; i++) Sprite("stage_ui_status" + i, upper, null, 0f).Add<StageUIStatusController>();
		var popUp = Kit.Obj("PopUp", upper).Add<StageUIPopUpController>();
		popUp.sprites = Array.ConvertAll(new[] { "LvUp", "sp_up", "atk_up", "atk_down", "def_up", "def_down" }, n => Sprite(n, popUp.gameObject));
		foreach (var sprite in popUp.sprites) if (sprite.name != "LvUp") sprite.Add<StageUIObjectEffectController>();

		var bottom = Kit.Obj("BattleBottomUI", ui).At(0f, -3f, 0f);
		var formation = Kit.Obj("UIFormation", bottom);
		formation.Add<StageUIChangeController>();
		for (int i = 0; i < 9; i++) Sprite("stage_ui_fromation_" + i, formation, "StageUIFormation");
		Sprite("stage_ui_fromation_stay", bottom, null, 0f).Add<StageUIStatusController>();

		var area = Sliding("MessageArea", ui, -6f).At(0f, -6f, 0f);
		var messages = area.Add<PopupMessageAreaController>();
		messages.messageAreaObject = area;
		messages.messageBodyObject = Kit.Obj("MessageBody", messages.messageAreaObject);
		messages.messageBodyObject.Add<TextMesh>();
		messages.onAppearSE = new AudioClip("se_message", 0.5f);
		Kit.Sound(area, null, 0f);
	}

	// The talk area of story events (text, speaker, portraits) and the "now saving" sign: it slides in
	// when a save starts, its text colour is TextareaFontController's but while its hold runs.
	static void TalkPart(GameObject ui)
	{
		var area = Sliding("Textarea", ui, -6f).At(0f, -6f, 0f);
		Shown(Kit.Obj("TextBody", area)).Add<TextMesh>();
		Shown(Kit.Obj("SpeakerName", area).At(-3f, 1f, 0f)).Add<TextMesh>();
		foreach (string side in new[] { "TalkCharacterLeft", "TalkCharacterRight" }) {
			var portrait = Kit.Obj(side, ui).At(side.EndsWith("Left") ? -5f : 5f, 0f, 0f);
			Shown(portrait).renderer.sharedMaterial.SetColor("_TintColor", new Color(0.5f, 0.5f, 0.5f, 0f));
			portrait.Add<TweenColorJs>();
		}
		var saving = Kit.Obj("NowSaving", ui).At(6f, -3.5f, 0f);
		Shown(saving);
		saving.Add<TextMesh>().text = "Now Saving...";
		var slide = saving.Add<TweenPosition>();
		slide.from = new Vector3(9f, -3.5f, 0f);
		slide.to = new Vector3(6f, -3.5f, 0f);
		slide.duration = 0.5f;
		slide.enabled = false;
		saving.Add<TextareaFontController>().color1 = Color.white;
		// A save's Reset and Play(true) also rewind and run this hold: while it runs (the 4 s the sign stays up),
		// it sets the colour after TextareaFontController, so a sign hidden by setAlpha(0) shows again.
		var hold = saving.Add<TweenColor>();
		hold.duration = 4f;
		hold.enabled = false;
	}

	// A cut-in graphic: CutInGraphController fades it through StageUIStatusController's colour tweens.
	static GameObject CutInGraph(string name, GameObject parent, string tag = "CutIn")
	{
		var go = Kit.Obj(name, parent, tag);
		Shown(go);
		go.Add<CutInGraphController>();
		go.Add<StageUIStatusController>();
		return go;
	}

	// CutInFacade picks the CutIn-tagged banner by name (or its parent's); the continue prompt has the
	// Yes/No buttons that call the player's SceneController.
	static void CutInPart(GameObject ui, GameObject player)
	{
		var cutIns = Kit.Obj("CutInRoot", ui);
		cutIns.Add<CutInFacade>();
		CutInGraph("CutInBG", ui, null);
		foreach (string name in new[] { "CutInGraphStageStart", "CutInGraphStageEnd", "CutInGraphGameOver" }) CutInGraph(name, cutIns);
		var prompt = Kit.Obj("CutsInContinue", cutIns);
		CutInGraph("CutInGraphContinue", prompt);
		var yes = Button(CutInGraph("CutInGraphContinueYes", prompt).At(-2f, -2f, 0f), player, "OnClickContinueYes");
		var no = Button(CutInGraph("CutInGraphContinueNo", prompt).At(2f, -2f, 0f), player, "OnClickContinueNo");
		Link(yes, no, true);
	}

	// A button of the key-navigated UI: Return sends functionName to the target.
	static UIButtonKeys Button(GameObject go, GameObject target, string functionName)
	{
		var keys = go.Add<UIButtonKeys>();
		var message = go.Add<UIButtonMessage>();
		message.target = target;
		message.functionName = functionName;
		go.Add<UIButtonSound>().audioClip = new AudioClip("se_select", 0.3f);
		return keys;
	}

	static void Link(UIButtonKeys a, UIButtonKeys b, bool sideways)
	{
		if (sideways) { a.selectOnRight = b; b.selectOnLeft = a; }
		else { a.selectOnDown = b; b.selectOnUp = a; }
	}

	// The pause menu: back to the game, the help screen, the pause image and back to the title.
	static void PausePart(GameObject ui, GameObject player)
	{
		var pause = Kit.Obj("Pause", ui);
		Shown(Kit.Obj("PauseTitle", pause).At(0f, 2f, 0f));
		var names = new[] { "BackButton", "ControllerExplanationButton", "PauseImageButton", "TitleBackButton" };
		var calls = new[] { "EndPause", "StartGameExplanation", "ShowImageOnPause", "TitleBack" };
		UIButtonKeys last = null;
		for (int i = 0; i < names.Length; i++) {
			var go = Kit.Obj(names[i], pause, "UIButton").At(0f, 1f - i, 0f);
			Shown(go);
			var keys = Button(go, player, calls[i]);
			if (last != null) Link(last, keys, false);
			last = keys;
		}
	}

	// The help screen opened from the pause menu: pages picked with left/right, the last one remembered.
	static void ExplanationPart(GameObject ui)
	{
		var help = Kit.Obj("GameExplanation", ui);
		var pages = new[] { "ExplanationMove", "ExplanationSlave", "ExplanationFormation" };
		var selection = help.Add<GameExplanationController>();
		UIButtonKeys last = null;
		for (int i = 0; i < pages.Length; i++) {
			var go = Kit.Obj(pages[i], help).At(-3f + 3f * i, 2f, 0f);
			Shown(go);
			var keys = go.Add<UIButtonKeys>();
			if (last != null) Link(last, keys, true);
			else selection.defaultObject = go;
			last = keys;
		}
	}

	// The formation ring (FormationLogoController): a logo per formation and the cancel logo in the centre
	// (the key links between logos and their explanations are the formation part's).
	static void FormationChangerPart(GameObject ui)
	{
		var changer = Kit.Obj("FormationChanger", ui);
		var flc = changer.Add<FormationLogoController>();
		flc.selectingFrame = Sprite("SelectingFrame", changer);
		flc.LOGO_CIRCLE_RADIUS = 3f;
		flc.enableCancelLogo = true;
		flc.cancelLogoIndex = 9;
		flc.logoInformation = new FormationLogoInformation[10];
		for (int i = 0; i < 10; i++) {
			var info = flc.logoInformation[i] = new FormationLogoInformation();
			info.status = FormationController.FormationIndexToStatus(i);
			info.targetLogo = Sprite("formation_logo_" + i, changer);
		}
	}
}
