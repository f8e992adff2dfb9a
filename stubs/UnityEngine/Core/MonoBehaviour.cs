// Stand-in for Unity's engine (UnityEngine): MonoBehaviour with its coroutines and Invoke, and the yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) { return Scheduler.Start(this, routine); }
		// Unity stops by name only the coroutines started by name; the game starts none that way.
		public void StopCoroutine(string methodName) { }
		public void StopAllCoroutines() { Scheduler.StopAll(this); }
		public void Invoke(string methodName, float time) { Scheduler.AddInvoke(this, methodName, time); }
		public static void print(object message) { Debug.Log(message); }
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object wait;
		internal int waitFrame;
		internal double waitUntil;
		internal bool done;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	internal static class Scheduler
	{
		static readonly List<Coroutine> running = new List<Coroutine>();
		sealed class Pending { public MonoBehaviour owner; public string method; public double due; }
		static readonly List<Pending> invokes = new List<Pending>();

		internal static void Reset() { running.Clear(); invokes.Clear(); }

		internal static Coroutine Start(MonoBehaviour mb, IEnumerator routine)
		{
			if (routine == null) return null;
			if (!mb.gameObject.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { owner = mb };
			co.stack.Push(routine);
			running.Add(co);
			Step(co);
			return co;
		}

		internal static void StopAll(MonoBehaviour mb)
		{
			foreach (Coroutine co in running) if (co.owner == (object)mb) co.done = true;
		}

		// Runs the coroutine to its next wait; a yielded IEnumerator runs first, to its end.
		static void Step(Coroutine co)
		{
			while (!co.done) {
				if (co.stack.Count == 0) { co.done = true; return; }
				IEnumerator top = co.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); co.done = true; return; }
				if (!more) { co.stack.Pop(); continue; }
				object y = top.Current;
				if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
				co.wait = y;
				co.waitFrame = Time.frameCount;
				if (y is WaitForSeconds w) co.waitUntil = Time.now + w.seconds;
				return;
			}
		}

		static bool Ready(Coroutine co)
		{
			if (Time.frameCount <= co.waitFrame) return co.wait is Coroutine c0 && c0.done;
			switch (co.wait) {
				case WaitForSeconds _: return Time.now >= co.waitUntil - 1e-7;
				case Coroutine other: return other.done;
				case WWW www: return www.isDone;
				case AsyncOperation op: return op.isDone;
				default: return true;
			}
		}

		internal static void ResumeCoroutines()
		{
			foreach (Coroutine co in running.ToArray()) {
				if (co.done) continue;
				if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { co.done = true; continue; }
				if (Ready(co)) Step(co);
			}
			running.RemoveAll(co => co.done);
		}

		internal static void AddInvoke(MonoBehaviour mb, string method, float delay)
		{
			invokes.Add(new Pending { owner = mb, method = method, due = Time.now + delay });
		}

		internal static void RunInvokes()
		{
			foreach (Pending p in invokes.Where(p => p.due <= Time.now + 1e-7).ToArray()) {
				invokes.Remove(p);
				if (p.owner.destroyed) continue;
				var m = Messages.Callback(p.owner.GetType(), p.method);
				if (m == null) Debug.LogError("Trying to Invoke method: " + p.owner.GetType().Name + "." + p.method + " couldn't be called.");
				else Messages.Invoke(p.owner, m, null);
			}
			invokes.RemoveAll(p => p.owner.destroyed);
		}
	}
}
