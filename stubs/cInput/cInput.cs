// Stand-in for the cInput key-binding plug-in: named actions bound to a primary and a secondary key, kept in PlayerPrefs.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class cInput
{
	// Each binding is stored as "primary|secondary" under "cInput_" + action, and read back at first use.
	const string Prefix = "cInput_";
	static readonly Dictionary<string, string[]> bindings = new Dictionary<string, string[]>();
	static readonly Dictionary<string, string[]> axes = new Dictionary<string, string[]>();
	// Keys made from joystick axes: the last frame each was read and its state then and before.
	static readonly Dictionary<string, int[]> axisKeyStates = new Dictionary<string, int[]>();
	// An action asked for with no key defined is reported once, not every frame.
	static readonly HashSet<string> reported = new HashSet<string>();

	public static void Init() { bindings.Clear(); }

	static string[] Binding(string action)
	{
		if (bindings.TryGetValue(action, out string[] keys)) return keys;
		if (!PlayerPrefs.HasKey(Prefix + action)) return null;
		keys = PlayerPrefs.GetString(Prefix + action).Split('|');
		if (keys.Length < 2) keys = new[] { keys[0], Keys.None };
		return bindings[action] = keys;
	}

	static void Store(string action, string primary, string secondary)
	{
		bindings[action] = new[] { primary, secondary };
		PlayerPrefs.SetString(Prefix + action, primary + "|" + secondary);
		PlayerPrefs.Save();
	}

	static void Missing(string action)
	{
		if (reported.Add(action)) Debug.LogError("cInput: no key is defined for " + action);
	}

	public static bool IsKeyDefined(string action) { return Binding(action) != null; }

	// Defines the action only when it is not defined yet (a saved binding wins).
	public static void SetKey(string action, string primary) { SetKey(action, primary, Keys.None); }
	public static void SetKey(string action, string primary, string secondary)
	{
		if (!IsKeyDefined(action)) Store(action, primary, secondary);
	}

	public static void ChangeKey(string action, string primary, string secondary) { Store(action, primary, secondary); }

	public static void SetAxis(string axis, string negativeAction, string positiveAction)
	{
		axes[axis] = new[] { negativeAction, positiveAction };
	}

	// index 1 the primary key, 2 the secondary, 0 the action's own name.
	public static string GetText(string action) { return GetText(action, 1); }
	public static string GetText(string action, int index)
	{
		if (index == 0) return action;
		string[] keys = Binding(action);
		if (keys == null) { Missing(action); return string.Empty; }
		return keys[index == 2 ? 1 : 0];
	}

	enum Query { Held, Down, Up }

	static bool Check(string action, Query q)
	{
		string[] keys = Binding(action);
		if (keys == null) { Missing(action); return false; }
		return CheckKey(keys[0], q) || CheckKey(keys[1], q);
	}

	static bool CheckKey(string name, Query q)
	{
		if (name.StartsWith("Joy") && name.Contains(" Axis ")) return CheckAxisKey(name, q);
		if (!Enum.TryParse(name, out KeyCode key) || key == KeyCode.None) return false;
		return q == Query.Held ? Input.GetKey(key) : q == Query.Down ? Input.GetKeyDown(key) : Input.GetKeyUp(key);
	}

	// "Joy1 Axis 1-" is held while the axis "Joy1 Axis 1" is past the dead zone on the minus side.
	static bool CheckAxisKey(string name, Query q)
	{
		float value = Input.GetAxisRaw(name.Substring(0, name.Length - 1));
		int held = (name.EndsWith("-") ? value < -0.2f : value > 0.2f) ? 1 : 0;
		if (!axisKeyStates.TryGetValue(name, out int[] s)) axisKeyStates[name] = s = new[] { -1, 0, 0 };
		if (s[0] != Time.frameCount) { s[2] = s[0] == Time.frameCount - 1 ? s[1] : 0; s[0] = Time.frameCount; s[1] = held; }
		return q == Query.Held ? held == 1 : q == Query.Down ? held == 1 && s[2] == 0 : held == 0 && s[2] == 1;
	}

	public static bool GetKey(string action) { return Check(action, Query.Held); }
	public static bool GetKeyDown(string action) { return Check(action, Query.Down); }
	public static bool GetKeyUp(string action) { return Check(action, Query.Up); }
	public static bool GetButtonDown(string action) { return Check(action, Query.Down); }
	public static bool GetButtonUp(string action) { return Check(action, Query.Up); }
}

// The key names the bindings take: KeyCode names, and joystick axis directions.
public static class Keys
{
	public const string None = "None";
	public const string Space = "Space";
	public const string UpArrow = "UpArrow";
	public const string DownArrow = "DownArrow";
	public const string RightArrow = "RightArrow";
	public const string Joy1Axis1Negative = "Joy1 Axis 1-";
	public const string Joy1Axis1Positive = "Joy1 Axis 1+";
}
