// Stand-in for Unity's engine (UnityEngine): the object model. Plain and deterministic, no rendering.
// SKELETON written by the coordinator as the contract between the stand-in's parts; the core part fills it.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		public virtual string name { get; set; }
		public HideFlags hideFlags { get; set; }
		public static implicit operator bool(Object o) { throw new NotImplementedException(); }
		public static Object Instantiate(Object original) { throw new NotImplementedException(); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { throw new NotImplementedException(); }
		public static void Destroy(Object obj) { throw new NotImplementedException(); }
		public static void Destroy(Object obj, float t) { throw new NotImplementedException(); }
		public static void DontDestroyOnLoad(Object target) { throw new NotImplementedException(); }
		public static Object FindObjectOfType(Type type) { throw new NotImplementedException(); }
		public static Object[] FindObjectsOfType(Type type) { throw new NotImplementedException(); }
	}

	public class Component : Object
	{
		public GameObject gameObject { get { throw new NotImplementedException(); } }
		public Transform transform { get { throw new NotImplementedException(); } }
	}

	public class Behaviour : Component
	{
		public bool enabled { get; set; }
	}

	public class MonoBehaviour : Behaviour
	{
	}

	public sealed class GameObject : Object
	{
		public GameObject() { }
		public GameObject(string name) { }
		public Transform transform { get { throw new NotImplementedException(); } }
	}

	public class Transform : Component, IEnumerable
	{
		public Vector3 position { get; set; }
		public Vector3 localPosition { get; set; }
		public Quaternion rotation { get; set; }
		public Quaternion localRotation { get; set; }
		public Vector3 localScale { get; set; }
		public Transform parent { get; set; }
		public IEnumerator GetEnumerator() { throw new NotImplementedException(); }
	}

	public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSave = 4, NotEditable = 8, HideAndDontSave = 13 }
}
