// Stand-in for Unity's engine (UnityEngine): audio state (AudioSource, AudioClip); nothing is heard, playback runs on real time.
using System;

namespace UnityEngine
{
	public enum AudioRolloffMode { Logarithmic = 0, Linear = 1, Custom = 2 }

	public sealed class AudioClip : Object
	{
		// A placeholder clip of the given length in seconds.
		public AudioClip(string name, float length, int frequency = 44100)
		{
			this.name = name;
			this.length = length;
			this.frequency = frequency;
			samples = (int)Math.Round(length * frequency);
		}
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream)
		{
			return new AudioClip(name, (float)lengthSamples / frequency, frequency) { samples = lengthSamples };
		}
		public float length { get; private set; }
		public int samples { get; private set; }
		public int frequency { get; private set; }
	}

	public sealed class AudioSource : Behaviour
	{
		AudioClip m_Clip;
		float m_Volume = 1f, m_Pitch = 1f;
		// Playback: position m_Pos0 at real time m_T0 (m_T0 ahead of now while a delay runs).
		bool m_Playing, m_Paused;
		float m_T0, m_Pos0;

		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;
		public AudioRolloffMode rolloffMode { get; set; }
		// What the last PlayOneShot played, for the host's dump.
		public AudioClip HostOneShotClip { get; private set; }
		public float HostOneShotVolume { get; private set; }

		static float Now { get { return Time.realtimeSinceStartup; } }

		public AudioClip clip
		{
			get { return m_Clip; }
			set { if (!ReferenceEquals(value, m_Clip)) { Stop(); m_Clip = value; } }
		}
		public float volume { get { return m_Volume; } set { m_Volume = Math.Clamp(value, 0f, 1f); } }
		public float pitch
		{
			get { return m_Pitch; }
			set { if (m_Playing && !m_Paused) { m_Pos0 = RawPos; m_T0 = Now; } m_Pitch = value; }
		}

		float RawPos { get { return m_Paused ? m_Pos0 : m_Pos0 + (Now - m_T0) * m_Pitch; } }

		// A clip that has run to its end stops, as the engine's voice does.
		void Settle()
		{
			if (m_Playing && !loop && (m_Clip == null || RawPos >= m_Clip.length)) Stop();
		}

		public bool isPlaying { get { Settle(); return m_Playing && !m_Paused; } }
		public float time
		{
			get
			{
				Settle();
				if (!m_Playing) return 0f;
				float p = Math.Max(0f, RawPos);
				return loop && m_Clip.length > 0f ? p % m_Clip.length : p;
			}
		}
		public int timeSamples { get { return m_Clip == null ? 0 : (int)(time * m_Clip.frequency); } }

		public void Play()
		{
			if (m_Playing && m_Paused) { m_Paused = false; m_T0 = Now; return; }
			Play(0UL);
		}
		// Unity 4: the delay counts samples at 44100 Hz.
		public void Play(ulong delay)
		{
			if (m_Clip == null) return;
			m_Playing = true; m_Paused = false;
			m_Pos0 = 0f; m_T0 = Now + delay / 44100f;
		}
		public void Stop() { m_Playing = m_Paused = false; m_Pos0 = 0f; }
		public void Pause()
		{
			Settle();
			if (m_Playing && !m_Paused) { m_Pos0 = RawPos; m_Paused = true; }
		}
		public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			HostOneShotClip = clip;
			HostOneShotVolume = m_Volume * volumeScale;
		}

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { PlayClipAtPoint(clip, position, 1f); }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
		{
			var go = new GameObject("One shot audio");
			go.transform.position = position;
			var source = (AudioSource)go.AddComponent(typeof(AudioSource));
			source.clip = clip;
			source.volume = volume;
			source.Play();
			// Destroy counts scaled time, the sound real time.
			Destroy(go, clip.length * (Time.timeScale < 0.01f ? 0.01f : Time.timeScale));
		}

		// A copy made by Instantiate starts silent; playOnAwake starts it when enabled; disabling stops it.
		void Awake() { Stop(); }
		void OnEnable() { if (playOnAwake && m_Clip != null) Play(); }
		void OnDisable() { Stop(); }
	}
}
