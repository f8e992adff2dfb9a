// Stand-in for Unity's script messaging: callbacks and SendMessage found by reflection (private and inherited methods too).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class Messages
	{
		static readonly Dictionary<(Type, string), MethodInfo[]> cache = new Dictionary<(Type, string), MethodInfo[]>();
		const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		static bool IsEngineBase(Type t)
		{
			return t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component) || t == typeof(Object) || t == typeof(object);
		}

		// The methods of that name, most derived first; one a parameter list (a derived one hides the base one).
		internal static MethodInfo[] Methods(Type type, string name)
		{
			if (cache.TryGetValue((type, name), out MethodInfo[] found)) return found;
			var list = new List<MethodInfo>();
			for (Type t = type; t != null && !IsEngineBase(t); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(Declared))
					if (m.Name == name && !m.IsGenericMethodDefinition
						&& !list.Any(x => x.GetParameters().Select(p => p.ParameterType).SequenceEqual(m.GetParameters().Select(p => p.ParameterType))))
						list.Add(m);
			return cache[(type, name)] = list.ToArray();
		}

		internal static MethodInfo Callback(Type type, string name)
		{
			return Methods(type, name).FirstOrDefault(m => m.GetParameters().Length == 0);
		}

		internal static void Invoke(Component c, MethodInfo m, object[] args)
		{
			try {
				object r = m.Invoke(c, args);
				if (r is IEnumerator e && c is MonoBehaviour mb) mb.StartCoroutine(e);
			} catch (TargetInvocationException e) {
				Debug.LogException(e.InnerException ?? e);
			}
		}

		static bool Accepts(Type p, object arg)
		{
			return arg == null ? !p.IsValueType || Nullable.GetUnderlyingType(p) != null : p.IsInstanceOfType(arg);
		}

		// To the scripts (MonoBehaviours) of an active object, disabled ones too, as Unity does.
		internal static void Send(GameObject go, string name, bool hasArg, object arg, SendMessageOptions options)
		{
			// A null or destroyed object makes this return without a message. Unity throws a
			// MissingReferenceException when SendMessage is called on a destroyed object.
			if (Object.IsNull(go) || !go.activeInHierarchy) return;
			bool received = false;
			foreach (Component c in go.comps.ToArray()) {
				if (c.destroyed || !(c is MonoBehaviour)) continue;
				MethodInfo[] ms = Methods(c.GetType(), name);
				if (ms.Length == 0) continue;
				received = true;
				MethodInfo pick = hasArg ? ms.FirstOrDefault(m => m.GetParameters().Length == 1 && Accepts(m.GetParameters()[0].ParameterType, arg)) : null;
				object[] args = pick != null ? new[] { arg } : null;
				if (pick == null) pick = ms.FirstOrDefault(m => m.GetParameters().Length == 0);
				if (pick != null) { Invoke(c, pick, args); continue; }
				MethodInfo one = ms.FirstOrDefault(m => m.GetParameters().Length == 1);
				string why = one == null || !hasArg
					? "Calling function " + name + " with " + (hasArg ? "1 parameter" : "no parameters") + " but the function requires " + ms[0].GetParameters().Length + "."
					: "Object of type '" + (arg == null ? "null" : arg.GetType().FullName) + "' cannot be converted to type '" + one.GetParameters()[0].ParameterType.FullName + "'.";
				Debug.LogError("Failed to call function " + name + " of class " + c.GetType().Name + " (" + why + ")");
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + name + " has no receiver!");
		}
	}
}
