// The gimmicks of the stage scenes, wired as a level would: Stage2_0 holds the switches a player works (a floor
// button five slaves hold down to raise an elevator, a lever that opens a gate, a wall a bomb breaks and the fence
// it held falling, and a shifter to Stage2_1), Stage2_1 the movers and obstacles (water a counter floods and a
// waiter drains, a lift, a float a guard's death starts, jump pad, wind, height limit, rocks, a breakable crate, a
// start point that clears a barrier).
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	static partial void AddGimmicks(string scene, GameObject objects)
	{
		if (scene == "Stage2_0") {
			ButtonElevator(objects);
			LeverGate(objects);
			WallAndFence(objects);
			ClearZone("ToStage2_1", objects, 0f, 20f, 4f).Add<SubStageShifter>().shiftScene = "Stage2_1";
		} else if (scene == "Stage2_1") {
			WaterWorks(objects);
			Rocks(objects, LiftAndFloat(objects));
			Blowers(objects);
			var barrier = Kit.Obj("Barrier", objects).At(0f, 0f, -2f);
			barrier.Add<BoxCollider>().size = new Vector3(4f, 2f, 1f);
			objects.transform.Find("StartPoint1").gameObject.Add<StartGimmickDeleteController>().gimmicks = new[] { barrier };
		}
	}

	static GameObject Trigger(string name, GameObject parent, float x, float z, float size)
	{
		var go = Kit.Obj(name, parent).At(x, 0f, z);
		var box = go.Add<BoxCollider>();
		box.isTrigger = true;
		box.center = new Vector3(0f, 1f, 0f);
		box.size = new Vector3(size, 2f, size);
		return go;
	}

	static GimmickElevatorHeightController.GimmickElevatorPhase Stop(GameObject parent, string name, Vector3 at, bool reset)
	{
		var phase = new GimmickElevatorHeightController.GimmickElevatorPhase();
		phase.point = Kit.Obj(name, parent).At(at.x, at.y, at.z);
		phase.isResetMove = reset;
		return phase;
	}

	static void Sounds(HeightShiftController shift, string move, string end)
	{
		Kit.Sound(shift.gameObject, null, 0f);
		shift.speed = 0.5f;
		shift.sound = new AudioClip(move, 2f);
		shift.endShiftSound = new AudioClip(end, 0.5f);
	}

	// The floor button: slaves on it for 0.5 s raise the elevator and make it usable; leaving lowers it.
	static void ButtonElevator(GameObject objects)
	{
		var elevator = Shown(Kit.Obj("Elevator", objects).At(10f, 0f, 5f));
		var floor = elevator.Add<BoxCollider>();
		floor.size = new Vector3(4f, 0.5f, 4f);
		floor.enabled = false;
		var usable = Kit.Obj("ElevatorSwitch", objects).Add<GimmickElevatorController>();
		usable.target = elevator;

		var pad = Shown(Trigger("ButtonPad", objects, 0f, 5f, 6f));
		var button = pad.Add<GimmickButtonController>();
		var lift = pad.Add<GimmickElevatorHeightController>();
		lift.target = elevator;
		Sounds(lift, "se_elevator_move", "se_elevator_stop");
		lift.phases = new List<GimmickElevatorHeightController.GimmickElevatorPhase> {
			Stop(objects, "ElevatorBottom", new Vector3(10f, 0f, 5f), false), Stop(objects, "ElevatorTop", new Vector3(10f, 4f, 5f), false) };
		button.onCallback.target = usable.gameObject;
		button.onCallback.func = "SetElevatorActive";
		button.offCallback.target = pad;
	}

	// The lever: the player walking into its switch pulls it (animation, sound), the gate sinks; it re-arms.
	static void LeverGate(GameObject objects)
	{
		var gate = Shown(Kit.Obj("Gate", objects).At(-8f, 0f, 5f));
		gate.Add<BoxCollider>().size = new Vector3(4f, 3f, 0.5f);
		var slide = gate.Add<GimmickObjectTransformer>();
		var down = new GimmickObjectTransformer.TransformInformation();
		down.timeSpan = 1.5f;
		down.isLocalTransform = false;
		down.speed = new Vector3(0f, -2f, 0f);
		slide.transforms = new[] { down };

		var lever = Kit.Obj("Lever", objects).At(-8f, 0f, -5f);
		var handle = Shown(Kit.Obj("LeverHandle", lever).At(0f, 1f, 0f));
		var pull = lever.Add<GimmickLeverController>();
		pull.switchObject = lever;
		pull.lever = handle;
		pull.action = Clip(handle.Add<Animation>(), "LeverDown", 0.5f);
		Kit.Sound(handle, "se_lever", 0.5f);
		var call = new GimmickLeverController.CallObject();
		call.target = gate;
		call.callbackGimmickEnd = "BeginTransformation";
		pull.callObjects = new List<GimmickLeverController.CallObject> { call };

		var sw = Trigger("LeverSwitch", objects, -8f, -5f, 2f).Add<GimmickTargetController>();
		sw.target = lever;
		sw.callFunction = "LeverOn";
		sw.names = new[] { "Player" };
		sw.ignoreEnmu = true;
		sw.timeToReactivate = 1f;
	}

	// The wall a bomb breaks (leaving rubble), and the fence it held, which then falls and fades.
	static void WallAndFence(GameObject objects)
	{
		var wall = Shown(Kit.Obj("BreakWall", objects, "Field").At(8f, 1f, -5f));
		wall.Add<BoxCollider>().size = new Vector3(1f, 2f, 4f);
		var reach = wall.Add<BoxCollider>();   // a blast next to the wall reaches it
		reach.isTrigger = true;
		reach.size = new Vector3(2.5f, 2f, 5f);
		wall.Add<Rigidbody>().isKinematic = true;
		wall.Add<GimmickBreakWallController>();
		wall.Add<DestroyObjectCreateController>().destroyObject = Host.Prefab(() => Shown(Kit.Obj("WallRubble")));

		var fence = Kit.Obj("Fence", objects).At(12f, 0f, -5f);
		var fall = fence.Add<GimmickController>();
		fall.gimmickTargets = new[] { wall };
		Clip(fence.Add<Animation>(), "FenceFall", 1f);
		Kit.Sound(fence, "se_fence_fall", 1f);
		fall.animationTime = 1f;
		fall.audioStartTime = 0.5f;
		fall.meshObject = Shown(Kit.Obj("FenceMesh", fence).At(0f, 1f, 0f));
		fall.enableWhenAnimationFinished = Kit.Obj("PathBeyond", objects).At(16f, 0f, -5f);
		fall.enableWhenAnimationFinished.SetActive(false);
	}

	// Slaves touching both switches count the water gate down: it floods, and its waiter drains it again.
	static void WaterWorks(GameObject objects)
	{
		var water = Shown(Kit.Obj("Water", objects).At(30f, -2f, 0f));
		var shift = water.Add<HeightShiftController>();
		Sounds(shift, "se_water", "se_water_end");
		var level = water.Add<WaterHeightController>();
		level.height = 2f;
		level.invertHeightSignAfterSwitch = true;
		var drain = water.Add<Waiter>();
		drain.waitTime = 4f;
		drain.eventReceiver = water;
		drain.eventName = "SwitchHeight";

		var counter = Kit.Obj("WaterCounter", objects).Add<GimmickCountController>();
		counter.target = water;
		counter.callFunction = "SwitchHeight";
		counter.counter = 2;
		var wait = new GimmickCountController.SendMessageParameters();
		wait.callFunction = "StartWaiting";
		counter.optionalCalls = new[] { wait };
		foreach (float z in new[] { -4f, 4f }) {
			var sw = Trigger("CountSwitch" + (z < 0 ? "A" : "B"), objects, 24f, z, 2f).Add<GimmickTargetController>();
			sw.target = counter.gameObject;
			sw.callFunction = "CountDown";
			sw.layers = new[] { LayerMask.NameToLayer("Slave") };
		}
	}

	// A lift the player steps on (it sinks back later), and a guard whose death starts the float and frees the push rock.
	static GameObject LiftAndFloat(GameObject objects)
	{
		var lift = Shown(Kit.Obj("Lift", objects).At(-10f, 0f, 10f));
		var up = lift.Add<GimmickElevatorHeightController>();
		Sounds(up, "se_lift_move", "se_lift_stop");
		up.resetTime = 3f;
		up.phases = new List<GimmickElevatorHeightController.GimmickElevatorPhase> {
			Stop(objects, "LiftLow", new Vector3(-10f, 0f, 10f), false), Stop(objects, "LiftHigh", new Vector3(-10f, 3f, 10f), true) };
		var step = Trigger("LiftStep", objects, -10f, 6f, 2f).Add<GimmickTargetController>();
		step.target = lift;
		step.callFunction = "SetShift";
		step.names = new[] { "Player" };
		step.timeToReactivate = 1f;

		var guard = Shown(Kit.Obj("Guard", objects).At(-20f, 0f, 30f));
		guard.Add<BoxCollider>();
		guard.Add<Rigidbody>().isKinematic = true;   // the player's hand (a trigger on a body without one) meets it
		guard.Add<health>().maxhealth = 10;
		guard.Add<team>().teamnumber = 2;

		var ride = Shown(Kit.Obj("Float", objects).At(-20f, 0f, 20f));
		Kit.Sound(ride, null, 0f);
		var floater = ride.Add<GimmickFloatController>();
		floater.targets = new[] { Kit.Obj("FloatA", objects).At(-20f, 0f, 20f), Kit.Obj("FloatB", objects).At(-30f, 0f, 20f) };
		floater.waitTime = 1f;
		floater.isMove = false;
		floater.movingSound = new AudioClip("se_float", 1f);
		var start = Kit.Obj("GuardEvent", objects).Add<DieWithEnemiesDead>();
		start.m_targetEnemies = new[] { guard.GetComponent<health>() };
		start.eventReceiver = ride;
		var move = new DieWithEnemiesDead.EventArguments();
		move.callMethod = "SetMove";
		start.callWhenDead = new[] { move };
		var guardLock = Kit.Obj("GuardLock", objects);
		guardLock.Add<DieWithEnemiesDead>().m_targetEnemies = new[] { guard.GetComponent<health>() };
		return guardLock;
	}

	// The push rock the guard holds, a rock rolling off the edge when the player comes near, a crate breaking to debris.
	static void Rocks(GameObject objects, GameObject guardLock)
	{
		var push = Shown(Kit.Obj("PushRock", objects).At(-20f, 1f, 40f));
		push.Add<SphereCollider>();
		var body = push.Add<Rigidbody>();
		body.isKinematic = true;
		body.useGravity = false;
		body.constraints = RigidbodyConstraints.FreezeAll;
		var pushed = push.Add<GimmickPushRockController>();
		pushed.gimmickTargets = new[] { guardLock };
		pushed.pushDir = new Vector3(0f, 0f, 1f);

		var root = Kit.Obj("RockGimmick", objects);
		var rock = Shown(Kit.Obj("RollingRock", root).At(90f, 1f, 60f));
		rock.Add<SphereCollider>();
		var rb = rock.Add<Rigidbody>();
		rb.useGravity = false;
		rb.constraints = RigidbodyConstraints.FreezeAll;
		Kit.Sound(rock, "se_rock_roll", 1f);
		var roll = rock.Add<GimmickRockController>();
		roll.GimmickRoot = root;
		roll.rock = rock;
		roll.pushDir = new Vector3(1f, 0f, 0f);
		roll.removeHeight = -3f;
		roll.fadeOutTime = 1f;
		var sensor = Kit.Obj("RockSensor", rock).At(-6f, 0f, 0f).Add<BoxCollider>();
		sensor.isTrigger = true;
		sensor.size = new Vector3(4f, 4f, 8f);

		var crate = Shown(Kit.Obj("Crate", objects).At(20f, 0.5f, 30f));
		crate.Add<BoxCollider>();
		crate.Add<Rigidbody>().isKinematic = true;
		var h = crate.Add<health>();
		h.maxhealth = 10;
		h.destroySelfWhenDead = true;
		crate.Add<team>().teamnumber = 2;
		var end = new health.EndObjectInformation();
		end.endObject = Host.Prefab(() => {
			var parts = Kit.Obj("CrateParts");
			for (int i = 0; i < 3; i++) Shown(Kit.Obj("Piece" + i, parts).At(i - 1f, 0.5f, 0f));
			parts.Add<GimmickBrokenActionController>().addColider = true;
			return parts;
		});
		end.callMethodAfterInstantiate = "BrokenPartsActivate";
		h.EndObjects = new List<health.EndObjectInformation> { end };
	}

	// A jump pad for slaves, a fan blowing team 1 along +z, a buoy that sinks no lower than y 1.
	static void Blowers(GameObject objects)
	{
		Shown(Trigger("JumpPad", objects, 10f, 20f, 3f)).Add<GimmickJumpController>().force = new Vector3(0f, 400f, 0f);
		var fan = Shown(Kit.Obj("Fan", objects).At(40f, 0f, 40f)).Add<GimmickWindController>();
		fan.force = new Vector3(0f, 0f, 6f);
		fan.windEffectRadius = 6f;
		var buoy = Shown(Kit.Obj("Buoy", objects).At(30f, 4f, -10f));
		buoy.Add<Rigidbody>();
		buoy.Add<HeightLimitController>().height = 1f;
	}
}
