// Stand-in for Unity's Input, fed by the host's input script; KeyCode with Unity's names and values.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), now = new HashSet<KeyCode>(), before = new HashSet<KeyCode>();
		static readonly Dictionary<string, float> sticks = new Dictionary<string, float>(), smoothed = new Dictionary<string, float>();

		// The project's input settings: axes on keys (negative, positive); the others are joystick axes only.
		static readonly Dictionary<string, KeyCode[][]> keyAxes = new Dictionary<string, KeyCode[][]> {
			{ "Horizontal", new[] { new[] { KeyCode.LeftArrow }, new[] { KeyCode.RightArrow } } },
			{ "Vertical", new[] { new[] { KeyCode.DownArrow }, new[] { KeyCode.UpArrow } } },
			{ "Horizontal_Keyboard_for_FormationChange", new[] { new[] { KeyCode.LeftArrow }, new[] { KeyCode.RightArrow } } },
			{ "Vertical_Keyboard_for_FormationChange", new[] { new[] { KeyCode.DownArrow }, new[] { KeyCode.UpArrow } } },
		};

		public static void HostSetKey(KeyCode key, bool down) { if (down) held.Add(key); else held.Remove(key); }
		public static void HostSetAxis(string axis, float value) { sticks[axis] = value; }

		internal static void Reset() { held.Clear(); now.Clear(); before.Clear(); sticks.Clear(); smoothed.Clear(); }

		internal static void BeginFrame()
		{
			before.Clear(); before.UnionWith(now);
			now.Clear(); now.UnionWith(held);
			if (GetKeyDown(KeyCode.Return) && (GetKey(KeyCode.LeftAlt) || GetKey(KeyCode.RightAlt))) Screen.fullScreen = !Screen.fullScreen;   // the player's Alt+Enter
			// Keyboard axes move toward their key value at 3 units a second (sensitivity and gravity 3, snap on reversal).
			foreach (string axis in keyAxes.Keys) {
				float target = KeyValue(axis);
				smoothed.TryGetValue(axis, out float v);
				if (target != 0f && v != 0f && Math.Sign(target) != Math.Sign(v)) v = 0f;
				smoothed[axis] = Math.Abs(target - v) <= 3f / 60f ? target : v + Math.Sign(target - v) * 3f / 60f;
			}
		}

		static bool Has(HashSet<KeyCode> set, KeyCode key)
		{
			if (set.Contains(key)) return true;
			int k = (int)key;
			if (k < (int)KeyCode.JoystickButton0 || k > (int)KeyCode.JoystickButton19) return false;
			for (int j = 1; j <= 4; j++) if (set.Contains((KeyCode)(k + 20 * j))) return true;
			return false;
		}

		public static bool GetKey(KeyCode key) { return Has(now, key); }
		public static bool GetKeyDown(KeyCode key) { return Has(now, key) && !Has(before, key); }
		public static bool GetKeyUp(KeyCode key) { return !Has(now, key) && Has(before, key); }
		public static bool anyKeyDown { get { return now.Any(k => !before.Contains(k)); } }

		static float KeyValue(string axis)
		{
			KeyCode[][] keys = keyAxes[axis];
			return (keys[1].Any(GetKey) ? 1f : 0f) - (keys[0].Any(GetKey) ? 1f : 0f);
		}

		// Like Unity, of several inputs on one axis the one furthest from zero wins.
		static float Combine(float keys, string axis)
		{
			sticks.TryGetValue(axis, out float stick);
			return Math.Abs(stick) > Math.Abs(keys) ? stick : keys;
		}
		/// <summary>
		/// An axis that is not set up gives 0 here, from both GetAxisRaw and GetAxis, or only a
		/// value the host passed to HostSetAxis. Unity instead throws an ArgumentException naming
		/// the axis.
		/// </summary>
		public static float GetAxisRaw(string axisName)
		{
			return Combine(keyAxes.ContainsKey(axisName) ? KeyValue(axisName) : 0f, axisName);
		}
		public static float GetAxis(string axisName)
		{
			smoothed.TryGetValue(axisName, out float v);
			return Combine(v, axisName);
		}
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
		Exclaim = 33, DoubleQuote = 34, Hash = 35, Dollar = 36, Ampersand = 38, Quote = 39, LeftParen = 40, RightParen = 41,
		Asterisk = 42, Plus = 43, Comma = 44, Minus = 45, Period = 46, Slash = 47,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		Colon = 58, Semicolon = 59, Less = 60, Equals = 61, Greater = 62, Question = 63, At = 64,
		LeftBracket = 91, Backslash = 92, RightBracket = 93, Caret = 94, Underscore = 95, BackQuote = 96,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127,
		Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
		KeypadPeriod = 266, KeypadDivide = 267, KeypadMultiply = 268, KeypadMinus = 269, KeypadPlus = 270,
		KeypadEnter = 271, KeypadEquals = 272,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
		Insert = 277, Home = 278, End = 279, PageUp = 280, PageDown = 281,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, F13, F14, F15,
		Numlock = 300, CapsLock = 301, ScrollLock = 302,
		RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
		RightApple = 309, RightCommand = 309, LeftApple = 310, LeftCommand = 310, LeftWindows = 311, RightWindows = 312,
		AltGr = 313, Help = 315, Print = 316, SysReq = 317, Break = 318, Menu = 319,
		Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6,
		JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4, JoystickButton5,
		JoystickButton6, JoystickButton7, JoystickButton8, JoystickButton9, JoystickButton10, JoystickButton11,
		JoystickButton12, JoystickButton13, JoystickButton14, JoystickButton15, JoystickButton16, JoystickButton17,
		JoystickButton18, JoystickButton19,
		Joystick1Button0 = 350, Joystick1Button1, Joystick1Button2, Joystick1Button3, Joystick1Button4, Joystick1Button5,
		Joystick1Button6, Joystick1Button7, Joystick1Button8, Joystick1Button9, Joystick1Button10, Joystick1Button11,
		Joystick1Button12, Joystick1Button13, Joystick1Button14, Joystick1Button15, Joystick1Button16, Joystick1Button17,
		Joystick1Button18, Joystick1Button19,
		Joystick2Button0 = 370, Joystick2Button1, Joystick2Button2, Joystick2Button3, Joystick2Button4, Joystick2Button5,
		Joystick2Button6, Joystick2Button7, Joystick2Button8, Joystick2Button9, Joystick2Button10, Joystick2Button11,
		Joystick2Button12, Joystick2Button13, Joystick2Button14, Joystick2Button15, Joystick2Button16, Joystick2Button17,
		Joystick2Button18, Joystick2Button19,
		Joystick3Button0 = 390, Joystick3Button1, Joystick3Button2, Joystick3Button3, Joystick3Button4, Joystick3Button5,
		Joystick3Button6, Joystick3Button7, Joystick3Button8, Joystick3Button9, Joystick3Button10, Joystick3Button11,
		Joystick3Button12, Joystick3Button13, Joystick3Button14, Joystick3Button15, Joystick3Button16, Joystick3Button17,
		Joystick3Button18, Joystick3Button19,
		Joystick4Button0 = 410, Joystick4Button1, Joystick4Button2, Joystick4Button3, Joystick4Button4, Joystick4Button5,
		Joystick4Button6, Joystick4Button7, Joystick4Button8, Joystick4Button9, Joystick4Button10, Joystick4Button11,
		Joystick4Button12, Joystick4Button13, Joystick4Button14, Joystick4Button15, Joystick4Button16, Joystick4Button17,
		Joystick4Button18, Joystick4Button19,
	}
}
