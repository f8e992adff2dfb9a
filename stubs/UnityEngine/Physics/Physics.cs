// Stand-in for Unity's engine (UnityEngine): Physics (gravity, raycasts, the fixed-step simulation and its
// trigger/collision messages), RaycastHit, Collision and LayerMask with the game's layers.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	/// <summary>
	/// Only distance and collider are filled. Unity's hit also gives the point and normal of
	/// contact.
	/// </summary>
	public struct RaycastHit
	{
		public float distance { get; internal set; }
		public Collider collider { get; internal set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	/// <summary>
	/// Only the other collider's object is given. Unity's Collision also carries contacts and
	/// relative velocity.
	/// </summary>
	public class Collision
	{
		internal Collider collider;
		public GameObject gameObject { get { return collider.gameObject; } }
	}

	public struct LayerMask
	{
		// Unity's built-in layers and the game's own (user layers from 8).
		internal static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "", "", "", "Slave", "SlaveFlying", "nonCollision" };
		internal const int NonCollision = 10;

		public static int NameToLayer(string layerName)
		{
			if (!string.IsNullOrEmpty(layerName))
				for (int i = 0; i < names.Length; i++) if (names[i] == layerName) return i;
			return -1;
		}
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);
		const float Tol = 1e-3f, TouchTol = 1e-2f;

		public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

		// The layer collision matrix: "nonCollision" meets only the Default layer (the field); all others meet all.
		internal static bool LayersCollide(int a, int b)
		{
			if (a == LayerMask.NonCollision) return b == 0;
			if (b == LayerMask.NonCollision) return a == 0;
			return true;
		}

		internal class Entry
		{
			public Collider c;
			public Rigidbody rb;
			public Bounds b;
			public Vector3 lo, hi, sc;
			public float sr;
			public int layer;
			public bool trigger, cc;
			public bool Dynamic { get { return rb != null && !rb.isKinematic; } }
			public void Measure() { b = c.WorldBounds(); lo = b.min; hi = b.max; sr = c.WorldSphere(out sc); }
		}

		struct Pair
		{
			public Collider a, b;
			public Pair(Collider a, Collider b) { this.a = a; this.b = b; }
			public override bool Equals(object o)
			{
				Pair p = (Pair)o;
				return ReferenceEquals(a, p.a) && ReferenceEquals(b, p.b) || ReferenceEquals(a, p.b) && ReferenceEquals(b, p.a);
			}
			public override int GetHashCode() { return RuntimeHelpers.GetHashCode(a) ^ RuntimeHelpers.GetHashCode(b); }
		}

		static List<Pair> triggers = new List<Pair>(), touches = new List<Pair>();

		// Forget all contacts and restore gravity (the host's Reset).
		internal static void Reset()
		{
			triggers.Clear();
			touches.Clear();
			gravity = new Vector3(0f, -9.81f, 0f);
		}

		internal static List<Collider> LiveColliders()
		{
			List<Collider> list = new List<Collider>();
			foreach (Object o in Object.FindObjectsOfType(typeof(Collider)))
			{
				Collider c = o as Collider;
				if (c != null && c.Live) list.Add(c);
			}
			return list;
		}

		static bool InHierarchy(Transform t, Transform root)
		{
			for (; t != null; t = t.parent) if (ReferenceEquals(t, root)) return true;
			return false;
		}

		// Solid colliders a CharacterController on that layer runs into (not its own object or children).
		internal static List<Collider> Solids(Collider self, int layer)
		{
			List<Collider> list = LiveColliders();
			list.RemoveAll(c => c.isTrigger || InHierarchy(c.transform, self.transform) || !LayersCollide(layer, c.gameObject.layer));
			return list;
		}

		// The body's own solid colliders as one box, and the boxes of the solids it can run into within reach.
		internal static Bounds BodyBounds(Rigidbody rb, List<Entry> own, List<Entry> live, Vector3 reach, out List<Bounds> boxes, out bool solid)
		{
			// All of a body's solid colliders are merged into one axis-aligned box. Unity collides
			// each shape on its own.
			Bounds box = default(Bounds);
			solid = false;
			foreach (Entry e in own)
			{
				if (e.trigger) continue;
				if (solid) box.Encapsulate(e.b);
				else { box = e.b; solid = true; }
			}
			boxes = new List<Bounds>();
			if (!solid) return box;
			int layer = rb.gameObject.layer;
			Vector3 lo = box.min - reach, hi = box.max + reach;
			foreach (Entry e in live)
			{
				if (e.trigger || e.hi.x < lo.x || e.lo.x > hi.x || e.hi.z < lo.z || e.lo.z > hi.z || e.hi.y < lo.y || e.lo.y > hi.y) continue;
				if (!ReferenceEquals(e.rb, rb) && LayersCollide(layer, e.layer) && !Penetrates(box, e.b)) boxes.Add(e.b);
			}
			return box;
		}

		internal static bool Penetrates(Bounds a, Bounds b)
		{
			Vector3 a0 = a.min, a1 = a.max, b0 = b.min, b1 = b.max;
			for (int i = 0; i < 3; i++)
				if (a0[i] >= b1[i] - Tol || a1[i] <= b0[i] + Tol) return false;
			return true;
		}

		// How far a box may go along one axis before it meets one of the boxes (hit = its index, or -1).
		internal static float SweepAxis(Bounds box, int axis, float want, List<Bounds> boxes, out int hit)
		{
			hit = -1;
			float d = want;
			int o1 = (axis + 1) % 3, o2 = (axis + 2) % 3;
			Vector3 mn = box.min, mx = box.max;
			for (int i = 0; i < boxes.Count; i++)
			{
				Vector3 bmn = boxes[i].min, bmx = boxes[i].max;
				if (mn[o1] >= bmx[o1] - Tol || mx[o1] <= bmn[o1] + Tol || mn[o2] >= bmx[o2] - Tol || mx[o2] <= bmn[o2] + Tol) continue;
				if (want > 0f && mx[axis] <= bmn[axis] + Tol)
				{
					float a = bmn[axis] - mx[axis];
					if (a < d) { d = a; hit = i; }
				}
				else if (want < 0f && mn[axis] >= bmx[axis] - Tol)
				{
					float a = bmx[axis] - mn[axis];
					if (a > d) { d = a; hit = i; }
				}
			}
			return d;
		}

		static bool Touches(Entry a, Entry b, float tol)
		{
			if (a.sr >= 0f && b.sr >= 0f) return (a.sc - b.sc).magnitude <= a.sr + b.sr + tol;
			if (a.sr >= 0f) return (b.b.ClosestPoint(a.sc) - a.sc).magnitude <= a.sr + tol;
			if (b.sr >= 0f) return (a.b.ClosestPoint(b.sc) - b.sc).magnitude <= b.sr + tol;
			return a.lo.x <= b.hi.x + tol && a.hi.x >= b.lo.x - tol && a.lo.y <= b.hi.y + tol && a.hi.y >= b.lo.y - tol
				&& a.lo.z <= b.hi.z + tol && a.hi.z >= b.lo.z - tol;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo)
		{
			return Raycast(origin, direction, out hitInfo, Mathf.Infinity, DefaultRaycastLayers);
		}

		// Nearest collider (triggers too, as Unity 4 does) the ray enters; colliders holding the origin are passed through.
		static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = default(RaycastHit);
			Vector3 dir = direction.normalized;
			if (dir == Vector3.zero) return false;
			float best = maxDistance;
			bool found = false;
			foreach (Collider c in LiveColliders())
			{
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				float t;
				if (!RayEnters(c, origin, dir, out t) || t > best) continue;
				best = t;
				found = true;
				hitInfo = new RaycastHit { collider = c, distance = t };
			}
			return found;
		}

		static bool RayEnters(Collider c, Vector3 o, Vector3 dir, out float t)
		{
			t = 0f;
			Vector3 sc;
			float r = c.WorldSphere(out sc);
			if (r >= 0f)
			{
				Vector3 oc = o - sc;
				float b = Vector3.Dot(oc, dir), k = Vector3.Dot(oc, oc) - r * r, disc = b * b - k;
				if (k <= 0f || disc < 0f) return false;
				t = -b - Mathf.Sqrt(disc);
				return t >= 0f;
			}
			// Every collider that is not a sphere, such as a box or a CharacterController, is hit
			// by its axis-aligned bounds. Unity tests the rotated shape itself.
			Bounds box = c.WorldBounds();
			if (box.Contains(o)) return false;
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			Vector3 mn = box.min, mx = box.max;
			for (int i = 0; i < 3; i++)
			{
				if (System.Math.Abs(dir[i]) < 1e-8f)
				{
					if (o[i] < mn[i] || o[i] > mx[i]) return false;
					continue;
				}
				float t1 = (mn[i] - o[i]) / dir[i], t2 = (mx[i] - o[i]) / dir[i];
				if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
				if (t1 > tmin) tmin = t1;
				if (t2 < tmax) tmax = t2;
				if (tmin > tmax) return false;
			}
			t = tmin;
			return tmin >= 0f;
		}

		// One fixed step (the frame loop calls it after FixedUpdate): bodies move, then overlapping
		// colliders get OnTriggerEnter/Stay/Exit and newly touching solids OnCollisionEnter.
		internal static void Simulate(float dt)
		{
			List<Entry> live = new List<Entry>();
			Dictionary<Rigidbody, List<Entry>> bodies = new Dictionary<Rigidbody, List<Entry>>(ReferenceEqualityComparer.Instance);
			foreach (Collider c in LiveColliders())
			{
				Entry e = new Entry { c = c, rb = c.attachedRigidbody, trigger = c.isTrigger, cc = c is CharacterController, layer = c.gameObject.layer };
				e.Measure();
				live.Add(e);
				if (e.rb == null) continue;
				List<Entry> own;
				if (!bodies.TryGetValue(e.rb, out own)) bodies[e.rb] = own = new List<Entry>();
				own.Add(e);
			}

			foreach (Object o in Object.FindObjectsOfType(typeof(Rigidbody)))
			{
				Rigidbody rb = o as Rigidbody;
				if (rb == null || rb.isKinematic) continue;
				List<Entry> own;
				if (!bodies.TryGetValue(rb, out own)) own = new List<Entry>();
				rb.Step(dt, own, live);
				foreach (Entry e in own) e.Measure();
			}

			live.Sort((x, y) => x.lo.x.CompareTo(y.lo.x));

			List<Pair> newTriggers = new List<Pair>(), newTouches = new List<Pair>();
			for (int i = 0; i < live.Count; i++)
			{
				Entry a = live[i];
				float reach = a.hi.x + TouchTol;
				for (int j = i + 1; j < live.Count && live[j].lo.x <= reach; j++)
				{
					Entry b = live[j];
					if (a.rb != null && ReferenceEquals(a.rb, b.rb) || !LayersCollide(a.layer, b.layer)) continue;
					if (a.trigger || b.trigger)
					{
						if ((a.rb != null || a.cc || b.rb != null || b.cc) && Touches(a, b, 0f)) newTriggers.Add(new Pair(a.c, b.c));
					}
					else if ((a.Dynamic || b.Dynamic) && Touches(a, b, TouchTol)) newTouches.Add(new Pair(a.c, b.c));
				}
			}

			HashSet<Pair> was = new HashSet<Pair>(triggers), now = new HashSet<Pair>(newTriggers);
			// As in Unity 4, a collider that is switched off, deactivated or destroyed leaves without OnTriggerExit.
			foreach (Pair p in triggers)
				if (!now.Contains(p) && p.a.Live && p.b.Live) Both(p, "OnTriggerExit", p.b, p.a);
			foreach (Pair p in newTriggers)
				Both(p, was.Contains(p) ? "OnTriggerStay" : "OnTriggerEnter", p.b, p.a);
			triggers = newTriggers;

			// Only OnCollisionEnter is sent. Unity also sends OnCollisionStay while solids keep
			// touching and OnCollisionExit when they part.
			was = new HashSet<Pair>(touches);
			foreach (Pair p in newTouches)
			{
				if (!was.Contains(p)) Both(p, "OnCollisionEnter", new Collision { collider = p.b }, new Collision { collider = p.a });
			}
			touches = newTouches;
		}


		// p.a hears about p.b (argA) and p.b about p.a (argB); a Rigidbody's object up the hierarchy hears too.
		static void Both(Pair p, string message, object argA, object argB)
		{
			Send(p.a, p.b, message, argA);
			Send(p.b, p.a, message, argB);
		}

		static void Send(Collider to, Collider other, string message, object arg)
		{
			if (!to || !other) return;
			GameObject go = to.gameObject;
			go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
			Rigidbody rb = to ? to.attachedRigidbody : null;
			if (rb && !ReferenceEquals(rb.gameObject, go)) rb.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
		}
	}
}
