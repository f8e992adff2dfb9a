// Stand-in for Unity's serializer as scripts see it: fields of a new component, and Instantiate's deep copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Cloner
	{
		const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<(Type, bool), FieldInfo[]> fieldCache = new Dictionary<(Type, bool), FieldInfo[]>();
		static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

		static bool IsEngineBase(Type t)
		{
			return t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component) || t == typeof(Object) || t == typeof(object);
		}
		static bool IsStub(Type t) { return t.Assembly == typeof(Object).Assembly; }
		static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

		static bool Marked(Type t) { return t.IsDefined(typeof(SerializableAttribute), false); }
		static bool SerializableClass(Type t)
		{
			return t.IsClass && Marked(t) && !t.IsAbstract && !t.IsGenericType && t.Assembly != typeof(object).Assembly
				&& !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t) && !typeof(IEnumerable).IsAssignableFrom(t);
		}

		static bool SerializableType(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray || IsList(t)) {
				Type e = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
				return (!t.IsArray || t.GetArrayRank() == 1) && !e.IsArray && !IsList(e) && SerializableType(e);
			}
			if (t.IsValueType) return t.Namespace == "UnityEngine" || Marked(t);
			return SerializableClass(t);
		}

		// The fields the serializer keeps: public or [SerializeField], not [NonSerialized], of a type it handles.
		// A stand-in component of stubs/ keeps all its fields (its state is all "serialized").
		static FieldInfo[] Fields(Type type, bool all)
		{
			if (fieldCache.TryGetValue((type, all), out FieldInfo[] found)) return found;
			var list = new List<FieldInfo>();
			for (Type t = type; t != null && !IsEngineBase(t); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Declared))
					if (all ? IsStub(t) || Serialized(f) : Serialized(f)) list.Add(f);
			return fieldCache[(type, all)] = list.ToArray();
		}
		static bool Serialized(FieldInfo f)
		{
			return !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && SerializableType(f.FieldType);
		}

		static object Create(Type t)
		{
			try { return Activator.CreateInstance(t, true); }
			catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
		}

		// As the serializer leaves them: strings "", arrays and lists empty, [Serializable] class instances never null.
		internal static void InitFields(object o, Type type, int depth)
		{
			foreach (FieldInfo f in Fields(type, false)) {
				if (f.GetValue(o) != null) continue;
				Type t = f.FieldType;
				object v = null;
				if (t == typeof(string)) v = "";
				else if (t.IsArray) v = Array.CreateInstance(t.GetElementType(), 0);
				else if (IsList(t)) v = Activator.CreateInstance(t);
				else if (SerializableClass(t) && depth < 7) { v = Create(t); InitFields(v, t, depth + 1); }
				if (v != null) f.SetValue(o, v);
			}
		}

		internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
		{
			if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			if (src == null) {
				// Any other object gets a shallow member-wise copy, so it shares its arrays, lists
				// and class instances with the original and also takes its unserialized fields.
				// Unity copies such an object through its serializer.
				var copy = (Object)memberwiseClone.Invoke(original, null);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var pairs = new List<(Component from, Component to)>();
			GameObject root = CloneObject(src, null, map, pairs);
			root.name = src.name + "(Clone)";
			Transform rt = root.transform, st = src.transform;
			rt.localPosition = position ?? st.position;
			rt.localRotation = rotation ?? st.rotation;
			rt.localScale = st.localScale;
			foreach (var (from, to) in pairs) {
				Type t = from.GetType();
				CopyFields(from, to, t, map, 0);
				if (from is Behaviour b) ((Behaviour)to).isEnabled = b.isEnabled;
				InitFields(to, t, 0);
			}
			foreach (Transform t in rt.Subtree())
				foreach (Component c in t.go.comps.ToArray())
					if (!c.destroyed && t.go.activeInHierarchy) Host.Activate(c);
			return (Object)map[original];
		}

		static GameObject CloneObject(GameObject s, Transform parent, Dictionary<object, object> map, List<(Component, Component)> pairs)
		{
			var d = new GameObject(s.name) { tag = s.tag, layer = s.layer, hideFlags = s.hideFlags };
			d.selfActive = s.selfActive;
			map[s] = d;
			map[s.transform] = d.transform;
			d.transform.SetParentRaw(parent);
			d.transform.localPosition = s.transform.localPosition;
			d.transform.localRotation = s.transform.localRotation;
			d.transform.localScale = s.transform.localScale;
			foreach (Component c in s.comps.Skip(1)) {
				if (c.destroyed) continue;
				var k = (Component)Create(c.GetType());
				k.go = d;
				Host.Attach(k);
				map[c] = k;
				pairs.Add((c, k));
			}
			foreach (Transform child in s.transform.children.ToArray())
				if (!child.destroyed) CloneObject(child.go, d.transform, map, pairs);
			return d;
		}

		static void CopyFields(object from, object to, Type type, Dictionary<object, object> map, int depth)
		{
			foreach (FieldInfo f in Fields(type, true)) f.SetValue(to, CopyValue(f.GetValue(from), map, depth));
		}

		// Objects inside the cloned hierarchy become their clones; arrays, lists and [Serializable] instances are copied.
		static object CopyValue(object v, Dictionary<object, object> map, int depth)
		{
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out object m) ? m : o;
			Type t = v.GetType();
			if (t.IsValueType || v is string) return v;
			if (v is Array a && t.GetArrayRank() == 1) {
				Array b = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) b.SetValue(CopyValue(a.GetValue(i), map, depth), i);
				return b;
			}
			if (IsList(t)) {
				var l = (IList)Activator.CreateInstance(t);
				foreach (object x in (IList)v) l.Add(CopyValue(x, map, depth));
				return l;
			}
			if (v is IDictionary d && t.IsGenericType) {
				var n = (IDictionary)Activator.CreateInstance(t);
				foreach (DictionaryEntry e in d) n[e.Key] = CopyValue(e.Value, map, depth);
				return n;
			}
			if (SerializableClass(t) && depth < 7) {
				object n = Create(t);
				CopyFields(v, n, t, map, depth + 1);
				return n;
			}
			return v;
		}
	}
}
