// Stand-in for Unity's engine (UnityEngine): the object model (Object, GameObject, Component, Behaviour). Plain and deterministic, no rendering.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		string objName = "";
		internal bool destroyed;
		public virtual string name { get { return objName; } set { objName = value; } }
		public HideFlags hideFlags { get; set; }

		internal static bool IsNull(Object o) { return (object)o == null || o.destroyed; }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o == null ? destroyed : o is Object u && this == u; }
		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
		public override string ToString() { return destroyed ? "null" : name + " (" + GetType().FullName + ")"; }

		public static Object Instantiate(Object original) { return Cloner.Instantiate(original, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Instantiate(original, position, rotation); }
		public static void Destroy(Object obj) { Host.QueueDestroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { Host.QueueDestroy(obj, t); }
		public static void DestroyObject(Object obj) { Host.QueueDestroy(obj, 0f); }
		public static void DestroyImmediate(Object obj) { Host.DestroyNow(obj); }
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null) go.keepOnLoad = true;
		}
		public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
		public static Object[] FindObjectsOfType(Type type)
		{
			var found = new List<Object>();
			foreach (GameObject go in Host.AllGameObjects) {
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (Component c in go.comps) if (type.IsInstanceOfType(c) && !c.destroyed) found.Add(c);
			}
			return found.ToArray();
		}
	}

	public class Component : Object
	{
		internal GameObject go;
		internal bool awoken, onEnableDone, started;
		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go?.transform; } }
		public override string name { get { return go.name; } set { go.name = value; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		public bool active { get { return go.active; } set { go.active = value; } }
		public bool CompareTag(string t) { return go.CompareTag(t); }

		public Component GetComponent(Type type) { return go.GetComponent(type); }
		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public Component GetComponent(string type) { return go.GetComponent(type); }
		public Component GetComponentInChildren(Type type) { return go.GetComponentInChildren(type); }
		public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return go.GetComponentsInChildren<T>(includeInactive); }

		public AudioSource audio { get { return go.audio; } }
		public Renderer renderer { get { return go.renderer; } }
		public Rigidbody rigidbody { get { return go.rigidbody; } }
		public Collider collider { get { return go.collider; } }
		public Animation animation { get { return go.animation; } }
		public Camera camera { get { return go.camera; } }

		public void SendMessage(string methodName) { go.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { go.SendMessage(methodName, value); }
		public void SendMessage(string methodName, SendMessageOptions options) { go.SendMessage(methodName, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { go.SendMessage(methodName, value, options); }

		// Whether the engine treats this component as switched on (Behaviour.enabled; always for the others).
		internal virtual bool IsEnabled { get { return true; } }
	}

	public class Behaviour : Component
	{
		internal bool isEnabled = true;
		public bool enabled
		{
			get { return isEnabled; }
			set { if (isEnabled == value) return; isEnabled = value; Host.EnabledChanged(this); }
		}
		internal override bool IsEnabled { get { return isEnabled; } }
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> comps = new List<Component>();
		internal bool selfActive = true, keepOnLoad, isAsset;
		string objTag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			isAsset = Host.assetDepth > 0;
			Host.Register(this);
			var t = new Transform { go = this };
			comps.Add(t);
		}
		public GameObject(string name, params Type[] components) : this(name)
		{
			foreach (Type c in components) AddComponent(c);
		}

		public Transform transform { get { return (Transform)comps[0]; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Any string is stored here, and null becomes Untagged. Unity throws a UnityException when
		/// the tag is not one defined in the project.
		/// </summary>
		public string tag { get { return objTag; } set { objTag = value ?? "Untagged"; } }
		/// <summary>
		/// Any int is stored. Unity accepts only layers 0 to 31 and logs an error for other values.
		/// </summary>
		public int layer { get; set; }
		public bool CompareTag(string t) { return objTag == t; }

		// Active in the scene: itself and all its parents; a prefab (asset) never is.
		internal bool ChainActive
		{
			get { for (Transform t = transform; t != null; t = t.parent) if (!t.go.selfActive) return false; return true; }
		}
		public bool activeSelf { get { return selfActive; } }
		public bool activeInHierarchy { get { return !isAsset && !destroyed && ChainActive; } }
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
		public void SetActive(bool value)
		{
			if (selfActive == value) return;
			Host.ChangeHierarchy(this, () => selfActive = value);
		}
		public void SetActiveRecursively(bool state)
		{
			Host.ChangeHierarchy(this, () => { foreach (Transform t in transform.Subtree()) t.go.selfActive = state; });
		}

		public Component AddComponent(Type type) { return Host.AddComponent(this, type); }
		public T AddComponent<T>() where T : Component { return (T)Host.AddComponent(this, typeof(T)); }
		public Component AddComponent(string className)
		{
			Type t = Host.FindType(className);
			if (t == null) { Debug.LogError("AddComponent asking for invalid class name '" + className + "'"); return null; }
			return Host.AddComponent(this, t);
		}

		public Component GetComponent(Type type) { return comps.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c)); }
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(string type) { return comps.FirstOrDefault(c => !c.destroyed && c.GetType().Name == type); }
		public Component[] GetComponents(Type type) { return comps.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray(); }
		public Component GetComponentInChildren(Type type) { return GetComponentsInChildren(type).FirstOrDefault(); }
		public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T)); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
		{
			var found = new List<Component>();
			foreach (Transform t in transform.Subtree())
				if (includeInactive || t.go.ChainActive)
					found.AddRange(t.go.GetComponents(type));
			return found.ToArray();
		}
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
		}

		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }

		public void SendMessage(string methodName) { Messages.Send(this, methodName, false, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { Messages.Send(this, methodName, true, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { Messages.Send(this, methodName, false, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { Messages.Send(this, methodName, true, value, options); }

		public static GameObject Find(string name)
		{
			string[] path = name.Split('/');
			bool fromRoot = name.StartsWith("/");
			var segs = path.Where(s => s.Length > 0).ToArray();
			if (segs.Length == 0) return null;
			foreach (GameObject go in Host.objects) {
				if (!go.activeInHierarchy) continue;
				Transform t = go.transform;
				int i = segs.Length - 1;
				while (i >= 0 && t != null && t.go.name == segs[i]) { t = t.parent; i--; }
				if (i < 0 && (!fromRoot || t == null)) return go;
			}
			return null;
		}
		public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			// A tag that is not defined gives an empty array here, and null from
			// FindGameObjectWithTag. Unity throws a UnityException saying the tag is not defined.
			return Host.AllGameObjects.Where(g => g.objTag == tag && g.activeInHierarchy).ToArray();
		}
	}

	public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSave = 4, NotEditable = 8, HideAndDontSave = 13 }
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
	public enum Space { World = 0, Self = 1 }

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1, m_Type2;
		public RequireComponent(Type t) { m_Type0 = t; }
		public RequireComponent(Type t0, Type t1) { m_Type0 = t0; m_Type1 = t1; }
		public RequireComponent(Type t0, Type t1, Type t2) { m_Type0 = t0; m_Type1 = t1; m_Type2 = t2; }
	}
}

namespace UnityEngine.Events
{
	// Two game files import this namespace and use none of it.
	internal static class EventsPlaceholder { }
}
