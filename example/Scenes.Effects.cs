// Effects and small behaviours where a level holds them: Stage4_0's props (spinning, random, scrolling and fading
// effects, timed destroyers, tracers, FXMaker helpers, a loose crate, an event whose story starts movie cut-ins
// and a waiter), Stage4_1's movies, trial sign and screen-fitted billboard; in StageCommon the camera's FPS
// readouts, the ambient loop, the movie cut-in quads; and the sample scripts' own scenes (title, stage1, Main (JS)).
using System;
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// Creates a named object under the given parent at x, y, z and passes it through Shown. Nearly
	/// every prop in this file is made this way, and each caller then adds its own components to
	/// the returned object.
	/// </summary>
	static GameObject FxProp(string name, GameObject parent, float x, float y, float z)
	{
		return Shown(Kit.Obj(name, parent).At(x, y, z));
	}

	/// <summary>
	/// Stage4_0 gets the prop set from Stage4Props and then stops at the next check, because only
	/// Stage4_1 gets past that return. Every other scene adds nothing here.
	/// </summary>
	static partial void AddProps(string scene, GameObject objects)
	{
		if (scene == "Stage4_0") Stage4Props(objects);
		if (scene != "Stage4_1") return;
		// These movie names are paths registered in RegisterSamples, both at 1280 by 720. The
		// names on each side must match.
		Kit.Obj("MovieFit", objects).Add<PlayVideoFit>().movieName = "Movies/stage4_fit";
		Kit.Obj("MovieLetterbox", objects).Add<PlayVideoLetterbox>().movieName = "Movies/stage4_letterbox";
		// The sign holds one prefab for the trial version and one for the normal version. Each
		// factory sets its own position: the barrier at (30, 1, 30) and the path at (30, 0, 40).
		var sign = Kit.Obj("TrialSign", objects).Add<ObjectInstantiaterByTrialVersionCondition>();
		sign.objectForTrialVersion = Host.Prefab(() => Shown(Kit.Obj("TrialBarrier").At(30f, 1f, 30f)));
		sign.objectForNormalVersion = Host.Prefab(() => Shown(Kit.Obj("SecretPath").At(30f, 0f, 40f)));
		var board = FxProp("Billboard", objects, -30f, 3f, 30f);
		board.transform.localScale = new Vector3(4f, 3f, 1f);
		board.Add<ScreenAspectController>();
	}

	/// <summary>
	/// Most props hang under the Props parent at (10, 0, 10). The spark light, firefly, smoke,
	/// crate, gate and event sit under objects instead.
	/// </summary>
	static void Stage4Props(GameObject objects)
	{
		var props = Kit.Obj("Props", objects).At(10f, 0f, 10f);
		var mill = FxProp("Windmill", props, 0f, 3f, 0f);
		mill.Add<SM_rotateThis>();
		// The vane is a child of the windmill, which has SM_rotateThis.
		FxProp("Vane", mill, 0f, 1f, 0f).Add<FixedRotationToParent>();
		FxProp("Rock", props, 2f, 0f, 0f).Add<SM_randomRotation>();
		FxProp("Bush", props, 4f, 0f, 0f).Add<SM_randomScale>();
		var plant = FxProp("Plant", props, 6f, 0f, 0f);
		var anim = plant.Add<Animation>();
		anim.wrapMode = WrapMode.Loop;
		// Both clips are made on the same Animation that the randomizer chooses from.
		plant.Add<SM_animRandomizer>().animList = new[] { Clip(anim, "sway", 2f), Clip(anim, "bend", 1f) };
		var grass = FxProp("Grass", props, 8f, 0f, 0f);
		var wave = grass.Add<Animation>();
		wave.clip = new AnimationClip("wave", 1.5f);
		wave.wrapMode = WrapMode.Loop;
		grass.Add<SM_animSpeedRandomizer>();
		var plant001 = FxProp("plant001", props, 8f, 0f, 2f);
		Clip(plant001.Add<Animation>(), "loop", 3f);
		Kit.Obj("PlantSpeed", props).Add<changeANI>().plant001 = plant001;
		FxProp("Waterfall", props, 0f, 2f, 4f).Add<SM_UVScroller>();
		FxProp("Flash", props, 2f, 1f, 4f).Add<SM_materialAlphaFader>();
		FxProp("RimGlow", props, 4f, 1f, 4f).Add<SM_TransRimShaderFader>();
		var spark = FxProp("Spark", props, 6f, 1f, 4f);
		spark.Add<SM_destroyThisTimed>().destroyTime = 2f;
		// The tracer's target, Spark, has SM_destroyThisTimed with a destroyTime of 2.
		var sparkLight = Kit.Obj("SparkLight", objects).Add<Tracer>();
		sparkLight.target = spark;
		sparkLight.offset_y = 1f;
		FxProp("Witch", props, 0f, 6f, 8f).Add<NightWitch>();
		FxProp("Turntable", props, 2f, 0f, 8f).Add<SimpleTurn>();
		var debris = FxProp("Debris", props, 4f, 0f, 8f);
		// Ember is a child of Debris, and detachChildren is set on the destructor that times out
		// after 1.5 s.
		var timed = debris.Add<TimedObjectDestructor>();
		timed.timeOut = 1.5f;
		timed.detachChildren = true;
		FxProp("Ember", debris, 0f, 1f, 0f);
		// The firefly names its target as the string "Player" rather than holding a reference, and
		// isTraceY is off.
		var firefly = FxProp("Firefly", objects, 5f, 2f, -5f).Add<TraceSlowController>();
		firefly.TargetObjectName = "Player";
		firefly.isTraceY = false;
		var leaf = FxProp("Leaf", props, 6f, 5f, 8f);
		leaf.Add<BoxCollider>().size = new Vector3(0.5f, 0.1f, 0.5f);
		leaf.Add<Rigidbody>().useGravity = true;
		leaf.Add<HeightLimitController>().height = 2f;
		FxProp("EditorMarker", props, 8f, 0f, 8f).Add<Dissapearonstart>();
		// The chain returns the BoxCollider's own gameObject, so collidekill goes on BushPassage
		// itself.
		FxProp("BushPassage", props, 10f, 1f, 0f).Add<BoxCollider>().gameObject.Add<collidekill>();

		// FXMaker: an effect whose detached smoke still hears speed changes, and a part kept switched off.
		var effect = Kit.Obj("HitEffect", props).At(10f, 1f, 8f);
		effect.Add<EffectScriptSample>();
		Kit.Obj("Unused", effect).Add<NcDontActive>();
		// The smoke stands under objects, not under the effect, and NcDetachObject.Create then
		// links it to the effect.
		var smoke = Kit.Obj("HitEffectSmoke", objects).At(20f, 1f, 18f);
		smoke.Add<EffectScriptSample>();
		NcDetachObject.Create(effect, smoke);

		// A loose crate in front of the player (Pusher on the player moves it).
		var crate = FxProp("Crate", objects, 0f, 0.5f, -3f);
		crate.Add<BoxCollider>();
		crate.Add<Rigidbody>();
		var marker = FxProp("CrateMarker", objects, 0f, 2f, -3f).Add<Tracer>();
		marker.target = crate;
		marker.offset_y = 1.5f;

		// An event to the player's right: its story starts both movie cut-ins and the waiter that opens the gate.
		var gate = FxProp("Gate", objects, 10f, 1f, -5f);
		// The gate has a 600 s TimedObjectDestructor. The waiter, whose eventReceiver is the gate,
		// is set up with the event name "DestroyNow".
		gate.Add<TimedObjectDestructor>().timeOut = 600f;
		var waiter = Kit.Obj("GateWaiter", objects).Add<Waiter>();
		waiter.eventReceiver = gate;
		waiter.eventName = "DestroyNow";
		// The trigger is 1 wide and 8 deep, centred at x 4.
		var zone = Kit.Obj("CutInEvent", objects).At(4f, 1f, -5f);
		var box = zone.Add<BoxCollider>();
		box.isTrigger = true;
		box.size = new Vector3(1f, 2f, 8f);
		var ev = zone.Add<EventController>();
		ev.isMove = false;
		ev.isOneTime = true;
		ev.NextSceneStatus = SceneStatus.NONE;
		// Each story entry finds its target by name. CutInMovie and CutInMovieTexture are made in
		// CommonEffects, and GateWaiter is made above. The param values are resource paths from
		// RegisterSamples, so a rename on either side breaks the lookup.
		ev.storyJson = new TextAsset("{\"story\":["
			+ "{\"name\":\"Guide\",\"body\":\"Look!\",\"left\":\"Textures/portrait_stage4\",\"targetName\":\"CutInMovie\",\"function\":\"SetCutIn\",\"param\":\"Movies/cutin_stage4\"},"
			+ "{\"name\":\"Guide\",\"body\":\"The gate opens.\",\"targetName\":\"GateWaiter\",\"function\":\"StartWaiting\"},"
			+ "{\"name\":\"Guide\",\"body\":\"Go!\",\"targetName\":\"CutInMovieTexture\",\"function\":\"SetCutInTexture\",\"param\":\"Movies/cutin_texture_stage4\"}]}");
	}

	/// <summary>
	/// The camera has to be a direct child of root named "Main Camera". Otherwise Find returns null
	/// and reading .gameObject throws a NullReferenceException.
	/// </summary>
	static partial void CommonEffects(GameObject root, GameObject player, GameObject ui)
	{
		root.Add<StageStatusController>();
		root.Add<RelationController>();
		ui.Add<UICameraDisplay>();
		var cam = root.transform.Find("Main Camera").gameObject;
		cam.Add<FPSDisplayController>();
		cam.Add<FpsDisplay>();
		var ambient = Kit.Obj("AmbientPlayer", root);
		Kit.Sound(ambient, null, 0f);
		// The looping player gets a 30 s "ambient_wind" clip at volume 0.6.
		var loop = ambient.Add<AlwaysPlayingPlayer>();
		loop.sound = new AudioClip("ambient_wind", 30f);
		loop.volume = 0.6f;
		// These two object names are the targets that the Stage4_0 story calls.
		FxProp("CutInMovie", ui, 0f, 0f, -1f).Add<CutInController>();
		FxProp("CutInMovieTexture", ui, 0f, 0f, -1f).Add<CutInTextuerController>();
	}

	/// <summary>
	/// Registers the movie and texture resources by path, next to the three sample scenes. The two
	/// 4 s stage movies also give a 1280 by 720 size.
	/// </summary>
	static partial void RegisterSamples()
	{
		Host.RegisterResource("Movies/cutin_stage4", () => new MovieTexture("cutin_stage4", 3f));
		Host.RegisterResource("Movies/cutin_texture_stage4", () => new MovieTexture("cutin_texture_stage4", 2f));
		Host.RegisterResource("Movies/stage4_fit", () => new MovieTexture("stage4_fit", 4f, 1280, 720));
		Host.RegisterResource("Movies/stage4_letterbox", () => new MovieTexture("stage4_letterbox", 4f, 1280, 720));
		Host.RegisterResource("Textures/portrait_stage4", () => new Texture2D(256, 512) { name = "portrait_stage4" });
		Add("title", () => Kit.Obj("Title").Add<TitleMenuController1>());
		Add("stage1", BuildSampleStage);
		Add("Main (JS)", BuildSampleShooter);
	}

	/// <summary>
	/// The camera is tagged MainCamera, 5 up and at the given z behind the origin: -10 for stage1
	/// and -15 for the shooter.
	/// </summary>
	static GameObject SampleCamera(float z)
	{
		var cam = Kit.Obj("Main Camera", null, "MainCamera").At(0f, 5f, z);
		cam.Add<Camera>();
		return cam;
	}

	/// <summary>
	/// The floor is tagged Field, and its 1-high box centred at y -0.5 puts its top at y 0.
	/// </summary>
	static GameObject SampleFloor()
	{
		var floor = Kit.Obj("Floor", null, "Field").At(0f, -0.5f, 0f);
		floor.Add<BoxCollider>().size = new Vector3(100f, 1f, 100f);
		return floor;
	}

	// The prototype stage: the older all-in-one character dropped onto a waypoint, its path sensor beside an obstacle.
	static void BuildSampleStage()
	{
		SampleCamera(-10f);
		SampleFloor();
		// The CharacterController has its centre at 1 with height 2, so its bottom is at the
		// object's origin, which starts 2 above the floor.
		var hero = FxProp("Character", null, 0f, 2f, 0f);
		var cc = hero.Add<CharacterController>();
		cc.center = new Vector3(0f, 1f, 0f);
		cc.height = 2f;
		var anim = hero.Add<Animation>();
		var pca = hero.Add<PlatformCharacterAction>();
		pca._Animation = anim;
		pca.idleAnimation = Clip(anim, "idle", 2f);
		pca.walkAnimation = Clip(anim, "walk", 1f);
		pca.runAnimation = Clip(anim, "run", 0.8f);
		pca.jumpPoseAnimation = Clip(anim, "jump", 0.5f);
		pca.createSlaveAnimation = Clip(anim, "create_slave", 0.5f);
		pca.catchingAnimation = Clip(anim, "catch", 0.5f);
		pca.attackAnimation = Clip(anim, "attack", 0.6f);
		pca.fire4Animation = Clip(anim, "fire4", 0.6f);
		hero.Add<Navmeshtarget>();
		// The sensor is a trigger sphere with radius 1. Its kinematic Rigidbody means a Rigidbody
		// is present for trigger contacts with the Rock, which has none.
		var sensor = Kit.Obj("PathSensor", hero).At(0f, 1f, 0f);
		var sphere = sensor.Add<SphereCollider>();
		sphere.isTrigger = true;
		sphere.radius = 1f;
		sensor.Add<Rigidbody>().isKinematic = true;
		sensor.Add<simplepathcol>();
		var waypoint = Kit.Obj("Waypoint1").At(0f, 0.5f, 0f);
		var area = waypoint.Add<BoxCollider>();
		area.isTrigger = true;
		waypoint.Add<Waypoint>();
		// The Rock is tagged "obstacle" and is a trigger box beside the character at x 1.5.
		var rock = Kit.Obj("Rock", null, "obstacle").At(1.5f, 1f, 0f);
		rock.Add<BoxCollider>().isTrigger = true;
	}

	// The shooter sample: key bindings, a boss and an enemy flying at the player, and the restart board.
	static void BuildSampleShooter()
	{
		SampleCamera(-15f);
		Kit.Obj("Setup").Add<Setup_js>();
		var player = FxProp("Player", null, 0f, 0f, 0f);
		// One bullet prefab, destroyed after 2 s, is shared by the boss and the enemy.
		var bullet = Host.Prefab(() => {
			var go = FxProp("Bullet", null, 0f, 0f, 0f);
			go.Add<TimedObjectDestructor>().timeOut = 2f;
			return go;
		});
		var boss = FxProp("Boss", null, 0f, 0f, 30f);
		// Turning 180 degrees about y makes both shooters face -z, toward the player at the
		// origin.
		boss.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
		var bs = boss.Add<Boss_js>();
		bs.Bullet = bullet;
		bs.Player = player;
		var enemy = FxProp("Enemy", null, 5f, 0f, 30f);
		enemy.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
		var es = enemy.Add<Enemy_js>();
		es.Bullet = bullet;
		es.Player = player;
		var board = FxProp("Restart", null, 0f, 3f, 0f);
		board.Add<BoxCollider>();
		// The GUIText is created on a child and then handed to restart_js through GetComponent.
		var text = Kit.Obj("ResetText", board);
		text.Add<GUIText>().text = "Click to restart";
		board.Add<restart_js>().resetText = text.GetComponent<GUIText>();
	}
}
