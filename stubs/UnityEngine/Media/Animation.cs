// Stand-in for Unity's engine (UnityEngine): legacy animation state (Animation, AnimationState, AnimationClip) on scaled time;
// only a clip's localPosition curves move anything.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
	public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }

	public class AnimationClip : Object
	{
		float m_Length;
		public AnimationClip() { }
		// A placeholder clip of the given length in seconds.
		public AnimationClip(string name, float length) { this.name = name; m_Length = length; }
		public float length { get { return m_Length; } }
		public WrapMode wrapMode { get; set; }

		internal readonly List<(string path, int axis, AnimationCurve curve)> curves = new List<(string, int, AnimationCurve)>();
		// A curve of a Transform under the animated object (a path as Transform.Find takes it): localPosition.x, .y or .z.
		public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
		{
			// Unity's SetCurve animates any property of the given type; this stub ignores the type
			// and keeps only the three localPosition components, dropping every other property
			// without a message.
			int axis = Array.IndexOf(new[] { "localPosition.x", "localPosition.y", "localPosition.z" }, propertyName);
			if (axis >= 0) curves.Add((relativePath, axis, curve));
		}
	}

	public struct Keyframe
	{
		public Keyframe(float time, float value) { this.time = time; this.value = value; }
		public float time { get; set; }
		public float value { get; set; }
	}

	public class AnimationCurve
	{
		public Keyframe[] keys;
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

		// Held outside the keys; between two keys (flat tangents, as Keyframe(time, value) makes them) it eases from one value to the next.
		public float Evaluate(float time)
		{
			if (keys.Length == 0) return 0f;
			for (int i = 1; i < keys.Length; i++)
				if (time < keys[i].time) {
					float s = Mathf.Clamp01((time - keys[i - 1].time) / (keys[i].time - keys[i - 1].time));
					return keys[i - 1].value + (keys[i].value - keys[i - 1].value) * s * s * (3f - 2f * s);
				}
			return keys[keys.Length - 1].value;
		}
	}

	public sealed class AnimationState
	{
		internal readonly Animation owner;
		float m_Speed = 1f, m_T0, m_Pos0, m_StopAt = float.MaxValue;
		WrapMode m_Wrap;
		bool m_On;
		internal float endedAt;

		internal AnimationState(Animation owner, AnimationClip clip, string name) { this.owner = owner; this.clip = clip; this.name = name; }

		public string name { get; set; }
		public AnimationClip clip { get; private set; }
		public float length { get { return clip.length; } }
		public WrapMode wrapMode { get { return m_Wrap; } set { m_Wrap = value; } }

		static float Now { get { return Time.time; } }
		float RawTime { get { return m_On ? m_Pos0 + (Now - m_T0) * m_Speed : m_Pos0; } }
		internal WrapMode Mode
		{
			get { return m_Wrap != WrapMode.Default ? m_Wrap : clip.wrapMode != WrapMode.Default ? clip.wrapMode : owner.wrapMode; }
		}
		// When a Once clip runs out (past its end, or before 0 backwards); never for the others.
		internal float EndTime
		{
			get
			{
				WrapMode m = Mode;
				if (!m_On || m == WrapMode.Loop || m == WrapMode.PingPong || m == WrapMode.ClampForever || m_Speed == 0f) return float.MaxValue;
				return m_T0 + ((m_Speed > 0f ? length : 0f) - m_Pos0) / m_Speed;
			}
		}
		internal void Settle()
		{
			if (!m_On) return;
			float end = EndTime;
			if (m_StopAt <= end && Now >= m_StopAt) { m_Pos0 += (m_StopAt - m_T0) * m_Speed; m_On = false; endedAt = m_StopAt; }
			else if (Now >= end) { m_Pos0 = 0f; m_On = false; endedAt = end; }
		}

		public bool enabled
		{
			get { Settle(); return m_On; }
			set
			{
				Settle();
				if (value == m_On) { m_StopAt = float.MaxValue; return; }
				if (value) { m_On = true; m_T0 = Now; } else { m_Pos0 = RawTime; m_On = false; endedAt = Now; }
				m_StopAt = float.MaxValue;
			}
		}
		public float speed
		{
			get { return m_Speed; }
			set { Settle(); m_Pos0 = RawTime; m_T0 = Now; m_Speed = value; }
		}
		public float time
		{
			get { Settle(); return RawTime; }
			set { Settle(); m_Pos0 = value; m_T0 = Now; }
		}
		internal void FadeOut(float fade) { if (enabled) m_StopAt = Math.Min(m_StopAt, Now + fade); }
		internal void StartAt(float t) { m_On = true; m_T0 = t; m_Pos0 = 0f; m_StopAt = float.MaxValue; }
		internal AnimationState Copy(string copyName) { return new AnimationState(owner, clip, copyName) { m_Speed = m_Speed, m_Wrap = m_Wrap }; }
	}

	public sealed class Animation : Behaviour, IEnumerable
	{
		// The clip list, as the scene holds it; arrays are replaced, never changed, so a copy made by Instantiate shares nothing.
		AnimationClip[] m_Clips = new AnimationClip[0];
		string[] m_Names = new string[0];
		AnimationClip m_Default;
		WrapMode m_Wrap;
		Runtime m_Run;

		// The states of this very component; a copy made by Instantiate builds its own.
		sealed class Runtime
		{
			public Animation owner;
			public readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
			public readonly List<AnimationState> clones = new List<AnimationState>();
			public readonly List<KeyValuePair<AnimationState, float>> queue = new List<KeyValuePair<AnimationState, float>>();
		}

		Runtime Run
		{
			get
			{
				if (m_Run != null && ReferenceEquals(m_Run.owner, this)) return m_Run;
				m_Run = new Runtime { owner = this };
				for (int i = 0; i < m_Clips.Length; i++) m_Run.states[m_Names[i]] = new AnimationState(this, m_Clips[i], m_Names[i]);
				return m_Run;
			}
		}

		public bool playAutomatically { get; set; } = true;
		public AnimationClip clip
		{
			get { return m_Default; }
			set { m_Default = value; if (value != null && this[value.name] == null) AddClip(value, value.name); }
		}
		public WrapMode wrapMode
		{
			get { return m_Wrap; }
			set { m_Wrap = value; foreach (AnimationState s in Run.states.Values) s.wrapMode = value; }
		}
		public AnimationState this[string name]
		{
			get { AnimationState s; return Run.states.TryGetValue(name, out s) ? s : null; }
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			Runtime run = Run;
			int i = Array.IndexOf(m_Names, newName);
			if (i < 0) {
				m_Clips = m_Clips.Append(clip).ToArray();
				m_Names = m_Names.Append(newName).ToArray();
			} else {
				m_Clips = (AnimationClip[])m_Clips.Clone();
				m_Clips[i] = clip;
			}
			run.states[newName] = new AnimationState(this, clip, newName);
		}

		IEnumerable<AnimationState> All { get { return Run.states.Values.Concat(Run.clones); } }

		// Starts queued states once all others have run out, at the moment they did.
		void Advance()
		{
			Runtime run = Run;
			while (run.queue.Count > 0) {
				float end = run.queue[0].Value;
				foreach (AnimationState s in All) {
					s.Settle();
					if (s.enabled) { end = float.MaxValue; break; }
					end = Math.Max(end, s.endedAt);
				}
				if (end == float.MaxValue) break;
				run.queue[0].Key.StartAt(end);
				run.clones.Add(run.queue[0].Key);
				run.queue.RemoveAt(0);
			}
			run.clones.RemoveAll(s => !s.enabled);
		}

		AnimationState Find(string name)
		{
			AnimationState s = this[name];
			if (s == null)
				Debug.LogError("The animation state " + name + " could not be played because it couldn't be found!\nPlease attach an animation clip with the name '" + name + "' to this animation.");
			return s;
		}

		public bool isPlaying { get { Advance(); return All.Any(s => s.enabled); } }

		public bool Play() { return m_Default != null && Play(m_Default.name); }
		public bool Play(string animation)
		{
			AnimationState target = Find(animation);
			if (target == null) return false;
			Advance();
			Run.queue.Clear();
			foreach (AnimationState s in All) if (s != target) s.enabled = false;
			target.enabled = true;
			return true;
		}
		public void CrossFade(string animation) { CrossFade(animation, 0.3f); }
		public void CrossFade(string animation, float fadeLength)
		{
			AnimationState target = Find(animation);
			if (target == null) return;
			Advance();
			Run.queue.Clear();
			foreach (AnimationState s in All) if (s != target) s.FadeOut(fadeLength);
			target.enabled = true;
		}
		public AnimationState CrossFadeQueued(string animation, float fadeLength, QueueMode queue)
		{
			AnimationState source = Find(animation);
			if (source == null) return null;
			Advance();
			AnimationState copy = source.Copy(animation + " - Queued Clone");
			if (queue == QueueMode.PlayNow) {
				foreach (AnimationState s in All) s.FadeOut(fadeLength);
				copy.StartAt(Time.time);
				Run.clones.Add(copy);
			} else {
				Run.queue.Add(new KeyValuePair<AnimationState, float>(copy, Time.time));
			}
			return copy;
		}

		public IEnumerator GetEnumerator() { Advance(); return All.ToList().GetEnumerator(); }

		void OnEnable() { if (playAutomatically && m_Default != null) Play(); }

		// The engine samples the playing clips after Update: their curves move the transforms they name.
		void LateUpdate()
		{
			// Each enabled state writes its sampled value in turn, so the last one listed wins;
			// Unity blends overlapping states by weight, as during a CrossFade, which this stub
			// does not.
			foreach (AnimationState s in All.ToList()) {
				if (!s.enabled) continue;
				// Only Loop wraps the time; a PingPong state is sampled at its raw time and holds
				// its last key past the end, while Unity plays it back and forth.
				float time = s.Mode == WrapMode.Loop && s.length > 0f ? s.time % s.length : s.time;
				foreach (var c in s.clip.curves) {
					Transform t = c.path == "" ? transform : transform.Find(c.path);
					if (t == null) continue;
					Vector3 p = t.localPosition;
					p[c.axis] = c.curve.Evaluate(time);
					t.localPosition = p;
				}
			}
		}
	}
}
