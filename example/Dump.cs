// The dump: a header (frame, scene, time, screen size and mode, quality level), then one line an active
// object in hierarchy order: path @position [rot=euler angles unless none], then what would show:
//   text="..." (TextMesh/GUIText), sprite=NAME (UISprite), color.a=A (UIWidget), tween.a=FROM->TO (TweenColor),
//   alpha=A (renderer's material colour), uv=(X, Y) (its texture offset), movie=NAME playing|stopped (its MovieTexture),
//   audio=CLIP playing|stopped vol=V [loop], oneshot=CLIP vol=V (the last PlayOneShot),
//   scale=(X, Y, Z) (unless one), tint.a=A (the material's _TintColor alpha, when set),
//   anim=CLIP (each playing animation state), hp=CUR/MAX (health),
//   leader=PARENT/NODE atk=A def=D view=V range=R (a slave's AI: the node it follows, its formation stats), tex=NAME (a TweenColorJs portrait's texture), selected (NGUI's key selection), off=Type,... (switched-off Behaviours and renderers).
// Numbers with two decimals, invariant culture; OnGUI labels on a last "gui:" line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

public static class Dump
{
	public static void Write(TextWriter o)
	{
		o.WriteLine("=== frame " + Time.frameCount + " scene " + Application.loadedLevelName + " time " + F(Time.time)
			+ " screen " + Screen.width + "x" + Screen.height + (Screen.fullScreen ? " full" : " window") + " quality " + QualitySettings.GetQualityLevel());
		foreach (GameObject go in Host.AllGameObjects)
			if (go.transform.parent == null) Walk(o, go.transform, go.name);
		if (GUI.HostLabels.Count > 0) o.WriteLine("gui: " + string.Join(" | ", GUI.HostLabels));
	}

	static void Walk(TextWriter o, Transform t, string path)
	{
		if (!t.gameObject.activeInHierarchy) return;
		o.WriteLine(Line(t.gameObject, path));
		foreach (Transform child in t) Walk(o, child, path + "/" + child.name);
	}

	public static string Line(GameObject go, string path)
	{
		var sb = new StringBuilder(path).Append(" @").Append(go.transform.position);
		if (go.transform.rotation != Quaternion.identity) sb.Append(" rot=").Append(go.transform.eulerAngles);
		var off = new List<string>();
		foreach (Component c in go.GetComponents(typeof(Component))) {
			if (c is Behaviour b && !b.enabled) off.Add(c.GetType().Name);
			switch (c) {
			case TextMesh tm: sb.Append(" text=\"").Append(Esc(tm.text)).Append('"'); break;
			case GUIText gt: sb.Append(" text=\"").Append(Esc(gt.text)).Append('"'); break;
			case UISprite sp: sb.Append(" sprite=").Append(sp.spriteName).Append(" color.a=").Append(F(sp.color.a)); break;
			case UIWidget w: sb.Append(" color.a=").Append(F(w.color.a)); break;
			case Animation an: foreach (AnimationState st in an) if (st.enabled) sb.Append(" anim=").Append(st.name); break;
			case Transform t: if (t.localScale != Vector3.one) sb.Append(" scale=").Append(t.localScale); if (go.renderer != null && go.renderer.sharedMaterial?.HostProperty("_TintColor") is Color tint) sb.Append(" tint.a=").Append(F(tint.a)); break;
			case health h: sb.Append(" hp=").Append(h.GetCurrenthealth()).Append('/').Append(h.GetMaxhealth()); break;
			case AI ai when ai.aiType == AiType.SLAVE: sb.Append(" leader=").Append(ai.companionleader == null ? "-" : ai.companionleader.parent.name + "/" + ai.companionleader.name).Append(" atk=").Append(go.GetComponent<health>().attack).Append(" def=").Append(go.GetComponent<health>().defense).Append(" view=").Append(F(ai.viewdistance)).Append(" range=").Append(F(ai.attackrange)); break;
			case TweenColorJs tj: sb.Append(" tex=").Append(go.renderer.sharedMaterial.mainTexture?.name); break;
			case TweenColor tc: sb.Append(" tween.a=").Append(F(tc.from.a)).Append("->").Append(F(tc.to.a)); break;
			case Renderer r:
				if (!r.enabled) off.Add(c.GetType().Name);
				Material m = r.sharedMaterial;
				if (m == null) break;
				sb.Append(" alpha=").Append(F(m.color.a));
				if (m.HostProperty("_MainTex.offset") is Vector2 uv) sb.Append(" uv=(").Append(F(uv.x)).Append(", ").Append(F(uv.y)).Append(')');
				if (m.mainTexture is MovieTexture mv) sb.Append(" movie=").Append(mv.name).Append(mv.isPlaying ? " playing" : " stopped");
				break;
			case AudioSource a:
				if (a.clip != null)
					sb.Append(" audio=").Append(a.clip.name).Append(a.isPlaying ? " playing" : " stopped").Append(" vol=").Append(F(a.volume)).Append(a.loop ? " loop" : "");
				if (a.HostOneShotClip != null)
					sb.Append(" oneshot=").Append(a.HostOneShotClip.name).Append(" vol=").Append(F(a.HostOneShotVolume));
				break;
			}
		}
		if (UICamera.selectedObject == go) sb.Append(" selected");
		if (off.Count > 0) sb.Append(" off=").Append(string.Join(",", off));
		return sb.ToString();
	}

	public static string Path(Transform t)
	{
		return t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
	}

	static string F(float f) { return f.ToString("0.00", CultureInfo.InvariantCulture); }
	static string Esc(string s) { return (s ?? "").Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\n", "\\n"); }
}
