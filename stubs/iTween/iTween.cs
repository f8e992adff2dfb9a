// Stand-in for the iTween plug-in: FadeTo, fading the alpha of the renderers' materials under an object over a time.
using System;
using UnityEngine;

// Added to the object it fades (as iTween does), it eases the alpha out (fast first, slowing) and removes itself at the end.
public class iTween : MonoBehaviour
{
	Material[] materials;
	float[] startAlphas;
	float targetAlpha, time, elapsed;

	public static void FadeTo(GameObject target, float alpha, float time)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.targetAlpha = alpha;
		tween.time = time;
		Renderer[] renderers = target.GetComponentsInChildren<Renderer>();
		tween.materials = new Material[renderers.Length];
		tween.startAlphas = new float[renderers.Length];
		for (int i = 0; i < renderers.Length; i++) {
			tween.materials[i] = renderers[i].material;
			tween.startAlphas[i] = tween.materials[i] != null ? tween.materials[i].color.a : 0f;
		}
	}

	void Update()
	{
		elapsed += Time.deltaTime;
		float t = time > 0f ? Mathf.Clamp01(elapsed / time) : 1f;
		float eased = t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
		for (int i = 0; i < materials.Length; i++) {
			if (materials[i] == null) continue;
			Color c = materials[i].color;
			c.a = Mathf.Lerp(startAlphas[i], targetAlpha, eased);
			materials[i].color = c;
		}
		if (t >= 1f) Destroy(this);
	}
}
