// Stand-in for Unity's player loop: the host API the example drives (scenes, frames, object life cycle) and Time.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Host
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Component> components = new List<Component>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly Dictionary<string, Func<Object>> resources = new Dictionary<string, Func<Object>>();
		static readonly Dictionary<string, Object> loadedResources = new Dictionary<string, Object>();
		static readonly Dictionary<string, Type> typesByName = new Dictionary<string, Type>();
		static readonly List<KeyValuePair<Object, double>> destroyQueue = new List<KeyValuePair<Object, double>>();
		static readonly List<Component> pendingAwake = new List<Component>();
		internal static int assetDepth, deferDepth;
		static string pendingLoad;
		static AsyncOperation pendingOp;

		public static bool QuitRequested { get; internal set; }
		public static IEnumerable<GameObject> AllGameObjects { get { return objects.Where(g => !g.destroyed).ToArray(); } }

		public static void RegisterScene(string name, Action build) { scenes[name] = build; }
		public static void RegisterResource(string path, Func<Object> make) { resources[path] = make; loadedResources.Remove(path); }

		// Builds a prefab: what `build` creates is an asset, outside the scene (no callbacks, not found by Find), to be Instantiated.
		public static GameObject Prefab(Func<GameObject> build)
		{
			assetDepth++;
			try { return build(); } finally { assetDepth--; }
		}

		public static void Reset()
		{
			foreach (GameObject g in objects) { g.destroyed = true; foreach (Component c in g.comps) c.destroyed = true; }
			objects.Clear(); components.Clear(); scenes.Clear(); resources.Clear(); loadedResources.Clear();
			destroyQueue.Clear(); pendingAwake.Clear();
			assetDepth = deferDepth = 0;
			pendingLoad = null; pendingOp = null; QuitRequested = false;
			Time.Reset(); Input.Reset(); Scheduler.Reset(); Physics.Reset(); Random.Reset(); PlayerPrefs.Forget(); Screen.Reset(); QualitySettings.Reset();
			Application.loadedLevelName = "";
			Application.targetFrameRate = -1;
		}

		public static void LoadScene(string name)
		{
			LoadNow(name);
			ProcessDestroys();
		}

		public static void RunFrame()
		{
			Time.BeginFrame();
			Input.BeginFrame();
			RunStarts();
			Time.inFixed = true;
			// Every fixed step owed is run here, however many there are, unlike Unity, which
			// limits a frame's catch-up through Time.maximumDeltaTime.
			while (Time.fixedNow + Time.fixedDeltaTime <= Time.now + 1e-7) {
				Time.fixedNow += Time.fixedDeltaTime;
				Each("FixedUpdate");
				Physics.Simulate(Time.fixedDeltaTime);
			}
			Time.inFixed = false;
			RunStarts();
			Each("Update");
			Scheduler.ResumeCoroutines();
			Scheduler.RunInvokes();
			Each("LateUpdate");
			GUI.HostBeginFrame();
			Each("OnGUI");
			ProcessDestroys();
			if (pendingLoad != null) {
				string name = pendingLoad;
				AsyncOperation op = pendingOp;
				pendingLoad = null; pendingOp = null;
				LoadNow(name);
				if (op != null) op.done = true;
				ProcessDestroys();
			}
		}

		internal static void QueueLoad(string name, AsyncOperation op) { pendingLoad = name; pendingOp = op; }
		internal static bool HasScene(string name) { return name != null && scenes.ContainsKey(name); }

		static void LoadNow(string name)
		{
			if (!HasScene(name)) {
				Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			foreach (GameObject g in objects.ToArray())
				if (!g.destroyed && g.transform.parent == null && !g.keepOnLoad) DestroyNow(g);
			Cleanup();
			Application.loadedLevelName = name;
			deferDepth++;
			try { scenes[name](); }
			catch (Exception e) { Debug.LogException(e); }
			finally { deferDepth--; }
			if (deferDepth == 0) {
				while (pendingAwake.Count > 0) {
					Component[] list = pendingAwake.ToArray();
					pendingAwake.Clear();
					foreach (Component c in list) if (!c.destroyed && c.go.activeInHierarchy) Activate(c);
				}
			}
		}

		internal static Object LoadResource(string path)
		{
			if (loadedResources.TryGetValue(path, out Object o)) return o;
			if (!resources.TryGetValue(path, out Func<Object> make)) return null;
			assetDepth++;
			try { o = make(); } finally { assetDepth--; }
			loadedResources[path] = o;
			return o;
		}

		internal static void Register(GameObject go) { if (!go.isAsset) objects.Add(go); }

		// A component class by its name, in every loaded assembly (AddComponent("ClassName")).
		internal static Type FindType(string name)
		{
			if (typesByName.TryGetValue(name, out Type found)) return found;
			foreach (var asm in AppDomain.CurrentDomain.GetAssemblies()) {
				if (asm.IsDynamic || !asm.GetReferencedAssemblies().Any(r => r.Name == typeof(Object).Assembly.GetName().Name) && asm != typeof(Object).Assembly) continue;
				Type[] types;
				try { types = asm.GetTypes(); } catch (System.Reflection.ReflectionTypeLoadException e) { types = e.Types; }
				found = types.FirstOrDefault(t => t != null && t.Name == name && !t.IsAbstract && typeof(Component).IsAssignableFrom(t));
				if (found != null) return typesByName[name] = found;
			}
			return null;
		}

		internal static Component AddComponent(GameObject go, Type type)
		{
			if (type == null || type.IsAbstract || !typeof(Component).IsAssignableFrom(type)) {
				Debug.LogError("AddComponent asking for invalid type " + type);
				return null;
			}
			if (type == typeof(Transform)) return go.transform;
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type t in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
					if (t != null && !t.IsAbstract && go.GetComponent(t) == null) AddComponent(go, t);
			var c = (Component)Activator.CreateInstance(type, true);
			c.go = go;
			Cloner.InitFields(c, type, 0);
			Attach(c);
			if (go.activeInHierarchy) Activate(c);
			return c;
		}

		internal static void Attach(Component c) { c.go.comps.Add(c); if (!c.go.isAsset) components.Add(c); }

		// Awake once, then OnEnable when switched on; held back while a scene is being built.
		internal static void Activate(Component c)
		{
			if (deferDepth > 0) { pendingAwake.Add(c); return; }
			if (!c.awoken) { c.awoken = true; Call(c, "Awake"); }
			if (!c.destroyed && !c.onEnableDone && c.IsEnabled && c.go.activeInHierarchy) {
				c.onEnableDone = true;
				Call(c, "OnEnable");
			}
		}

		static void Disable(Component c, bool objectOff)
		{
			if (c.onEnableDone) { c.onEnableDone = false; Call(c, "OnDisable"); }
			if (objectOff && c is MonoBehaviour mb) Scheduler.StopAll(mb);
		}

		// Runs a change of activity or parenting, then sends OnEnable/OnDisable (and first Awake) to what it switched.
		internal static void ChangeHierarchy(GameObject go, Action change)
		{
			GameObject[] sub = go.transform.Subtree().Select(t => t.go).ToArray();
			bool[] before = sub.Select(g => g.activeInHierarchy).ToArray();
			change();
			for (int i = 0; i < sub.Length; i++)
				if (before[i] && !sub[i].activeInHierarchy)
					foreach (Component c in sub[i].comps.ToArray()) Disable(c, true);
			for (int i = 0; i < sub.Length; i++)
				if (!before[i])
					foreach (Component c in sub[i].comps.ToArray())
						if (!c.destroyed && sub[i].activeInHierarchy) Activate(c);
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (b.go == null || b.destroyed || !b.go.activeInHierarchy) return;
			if (b.enabled) Activate(b);
			else Disable(b, false);
		}

		internal static void QueueDestroy(Object o, float delay)
		{
			if (!Object.IsNull(o)) destroyQueue.Add(new KeyValuePair<Object, double>(o, Time.now + delay));
		}

		static void ProcessDestroys()
		{
			for (int round = 0; round < 100; round++) {
				var due = destroyQueue.Where(e => e.Value <= Time.now + 1e-7).ToList();
				if (due.Count == 0) break;
				destroyQueue.RemoveAll(e => due.Contains(e));
				foreach (var e in due) DestroyNow(e.Key);
			}
			Cleanup();
		}

		static void Cleanup()
		{
			objects.RemoveAll(g => g.destroyed);
			components.RemoveAll(c => c.destroyed);
		}

		internal static void DestroyNow(Object o)
		{
			if (Object.IsNull(o)) return;
			if (o is GameObject g) {
				GameObject[] sub = g.transform.Subtree().Select(t => t.go).ToArray();
				foreach (GameObject s in sub) foreach (Component c in s.comps.ToArray()) Disable(c, true);
				foreach (GameObject s in sub) foreach (Component c in s.comps.ToArray()) if (c.awoken) Call(c, "OnDestroy");
				if (g.destroyed) return;
				g.transform.SetParentRaw(null);
				foreach (GameObject s in sub) { s.destroyed = true; foreach (Component c in s.comps) c.destroyed = true; }
			} else if (o is Transform) {
				Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
			} else if (o is Component c) {
				Disable(c, true);
				if (c.awoken) Call(c, "OnDestroy");
				c.destroyed = true;
				c.go.comps.Remove(c);
			} else o.destroyed = true;
		}

		static void RunStarts()
		{
			for (bool any = true; any;) {
				any = false;
				foreach (Component c in components.ToArray())
					if (!c.started && c.onEnableDone && !c.destroyed) { c.started = true; any = true; Call(c, "Start"); }
			}
		}

		// Those enabled when the pass begins and still enabled: one switched on during the pass waits for the next frame.
		static void Each(string callback)
		{
			foreach (Component c in components.Where(c => c.started && c.onEnableDone && !c.destroyed).ToArray())
				if (c.onEnableDone && !c.destroyed) Call(c, callback);
		}

		internal static void Call(Component c, string callback)
		{
			var m = Messages.Callback(c.GetType(), callback);
			if (m != null) Messages.Invoke(c, m, null);
		}
	}

	public static class Time
	{
		internal static double now, fixedNow, real;
		internal static bool inFixed;
		static float frameDelta;
		public static float deltaTime { get { return inFixed ? fixedDeltaTime : frameDelta; } }
		public static float time { get { return (float)(inFixed ? fixedNow : now); } }
		public static float fixedTime { get { return (float)fixedNow; } }
		/// <summary>
		/// This counts only simulated frames, 1/60 second each since Reset, unlike Unity's wall
		/// clock, so it never moves between frames.
		/// </summary>
		public static float realtimeSinceStartup { get { return (float)real; } }
		public static int frameCount { get; private set; }
		public static float timeScale { get; set; } = 1f;
		public static float fixedDeltaTime { get; set; } = 0.02f;

		/// <summary>
		/// Each frame here lasts exactly 1/60 second of real time, scaled by timeScale for game
		/// time, unlike Unity, which measures how long each frame really took. With timeScale 0.5,
		/// time and deltaTime go up by about 0.0083 a frame, while realtimeSinceStartup still goes
		/// up by about 0.0167.
		/// </summary>
		internal static void BeginFrame()
		{
			frameCount++;
			real += 1.0 / 60.0;
			frameDelta = timeScale / 60f;
			now += timeScale / 60.0;
		}
		internal static void Reset()
		{
			now = fixedNow = real = 0; inFixed = false; frameDelta = 0; frameCount = 0;
			timeScale = 1f; fixedDeltaTime = 0.02f;
		}
	}
}
