// Stand-in for Unity's engine (UnityEngine): render state (Renderer, Material, textures, movies, Camera, Light, Skybox, RenderSettings, TextAsset); nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		Material[] m_Mats = new Material[0];
		public bool enabled { get; set; } = true;
		public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }

		// As the scene sets them; arrays are replaced, never changed, so a copy made by Instantiate shares nothing it can change.
		public Material[] sharedMaterials { get { return (Material[])m_Mats.Clone(); } set { m_Mats = (Material[])value.Clone(); } }
		public Material sharedMaterial
		{
			get { return m_Mats.Length > 0 ? m_Mats[0] : null; }
			set { var a = m_Mats.Length > 0 ? (Material[])m_Mats.Clone() : new Material[1]; a[0] = value; m_Mats = a; }
		}
		// The first read makes this renderer its own copy, as Unity does.
		public Material material { get { return Instance(0); } }
		public Material[] materials
		{
			get { for (int i = 0; i < m_Mats.Length; i++) Instance(i); return (Material[])m_Mats.Clone(); }
		}
		Material Instance(int i)
		{
			if (i >= m_Mats.Length || m_Mats[i] == null) return null;
			if (!ReferenceEquals(m_Mats[i].owner, this)) {
				var a = (Material[])m_Mats.Clone();
				a[i] = new Material(m_Mats[i]) { name = m_Mats[i].name + " (Instance)", owner = this };
				m_Mats = a;
			}
			return m_Mats[i];
		}
	}

	public class MeshRenderer : Renderer { }

	public class Material : Object
	{
		readonly Dictionary<string, object> m_Props;
		internal Renderer owner;

		// A placeholder material with the given name; every colour reads white until set.
		public Material(string name) { this.name = name; m_Props = new Dictionary<string, object>(); }
		public Material(Material source) { name = source.name; m_Props = new Dictionary<string, object>(source.m_Props); }

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

		public Color GetColor(string propertyName) { object v; return m_Props.TryGetValue(propertyName, out v) ? (Color)v : Color.white; }
		public void SetColor(string propertyName, Color color) { m_Props[propertyName] = color; }
		public void SetFloat(string propertyName, float value) { m_Props[propertyName] = value; }
		public Texture GetTexture(string propertyName) { object v; return m_Props.TryGetValue(propertyName, out v) ? (Texture)v : null; }
		public void SetTexture(string propertyName, Texture texture) { m_Props[propertyName] = texture; }
		public void SetTextureOffset(string propertyName, Vector2 offset) { m_Props[propertyName + ".offset"] = offset; }
		public void SetTextureScale(string propertyName, Vector2 scale) { m_Props[propertyName + ".scale"] = scale; }
		// Host: a property as last set (a texture's offset and scale under "<name>.offset", "<name>.scale"), or null.
		public object HostProperty(string key) { object v; return m_Props.TryGetValue(key, out v) ? v : null; }
	}

	public class Texture : Object
	{
		public int width { get; set; }
		public int height { get; set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	// A movie plays for its duration in real time; its sound is a clip of the same length.
	public sealed class MovieTexture : Texture
	{
		bool m_Playing;
		float m_Start;
		public MovieTexture(string name, float duration, int width = 1280, int height = 720)
		{
			this.name = name;
			this.duration = duration;
			this.width = width;
			this.height = height;
			audioClip = new AudioClip(name, duration);
		}
		public float duration { get; private set; }
		public AudioClip audioClip { get; private set; }
		public bool isPlaying { get { return m_Playing && Time.realtimeSinceStartup - m_Start < duration; } }
		public void Play() { if (!isPlaying) m_Start = Time.realtimeSinceStartup; m_Playing = true; }
		public void Stop() { m_Playing = false; }
	}

	public class TextAsset : Object
	{
		public TextAsset(string text) { this.text = text; }
		public string text { get; private set; }
	}

	public sealed class Skybox : Behaviour
	{
		public Material material { get; set; }
	}

	public sealed class RenderSettings
	{
		public static Material skybox { get; set; }
	}

	public sealed class Light : Behaviour { }

	public sealed class Camera : Behaviour
	{
		public float fieldOfView { get; set; } = 60f;

		// The first enabled camera on an active object tagged MainCamera.
		public static Camera main
		{
			get
			{
				foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera")) {
					var c = go.GetComponent(typeof(Camera)) as Camera;
					if (c != null && c.enabled) return c;
				}
				return null;
			}
		}

		// Perspective: the viewport's centre looks along the camera's forward axis.
		public Ray ViewportPointToRay(Vector3 position)
		{
			float h = (float)Math.Tan(fieldOfView * 0.5f * Math.PI / 180.0), aspect = (float)Screen.width / Screen.height;
			Vector3 dir = transform.rotation * new Vector3((2f * position.x - 1f) * h * aspect, (2f * position.y - 1f) * h, 1f);
			return new Ray(transform.position, dir);
		}
	}
}
