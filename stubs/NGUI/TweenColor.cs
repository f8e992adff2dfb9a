// Stand-in for the NGUI plug-in: the colour tween (a widget's colour, else the renderer's material colour).
using UnityEngine;

public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	public Color color
	{
		get
		{
			UIWidget w = GetComponent<UIWidget>();
			if (w != null) return w.color;
			Renderer r = renderer;
			return r != null && r.material != null ? r.material.color : Color.white;
		}
		set
		{
			UIWidget w = GetComponent<UIWidget>();
			if (w != null) { w.color = value; return; }
			Renderer r = renderer;
			if (r != null && r.material != null) r.material.color = value;
		}
	}

	protected override void OnUpdate(float factor) { color = Color.Lerp(from, to, factor); }

	// A duration of 0 sets the colour at once.
	public static TweenColor Begin(GameObject go, float duration, Color color)
	{
		TweenColor comp = UITweener.Begin<TweenColor>(go, duration);
		comp.from = comp.color;
		comp.to = color;
		if (duration <= 0f) {
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}
