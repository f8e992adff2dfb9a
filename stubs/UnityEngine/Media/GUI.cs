// Stand-in for Unity's engine (UnityEngine): text and on-screen GUI state (TextMesh, GUIText, GUITexture, GUI, GUILayout); nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class TextMesh : Component
	{
		public string text { get; set; } = "";
		public float characterSize { get; set; } = 1f;
	}

	public sealed class GUIText : Behaviour
	{
		public string text { get; set; } = "";
		public Vector2 pixelOffset { get; set; }
	}

	public sealed class GUITexture : Behaviour
	{
		public Texture texture { get; set; }
		public Rect pixelInset { get; set; }
	}

	public sealed class GUILayoutOption { }

	public class GUI
	{
		// What the last OnGUI pass showed (buttons in brackets), for the host's dump.
		public static readonly List<string> HostLabels = new List<string>();
		static readonly List<string> clicks = new List<string>();

		// The host calls this before each OnGUI pass.
		public static void HostBeginFrame() { HostLabels.Clear(); }
		// The next Button with this caption reports a click, once.
		public static void HostClick(string text) { clicks.Add(text); }

		public static void Label(Rect position, string text) { HostLabels.Add(text); }
		public static bool Button(Rect position, string text)
		{
			HostLabels.Add("[" + text + "]");
			return clicks.Remove(text);
		}
	}

	public class GUILayout
	{
		public static void Label(string text, params GUILayoutOption[] options) { GUI.HostLabels.Add(text); }
	}
}
