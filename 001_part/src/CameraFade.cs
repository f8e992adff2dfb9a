/*
 * Hides the camera overlay until StartFade, then tints it from color0 to the given color and back,
 * each half taking time seconds. At full cover it sends Fadein to the receiver, which does the
 * visible swap; at the end it sends Fadeout and hides itself again. Receivers without these
 * methods are ignored.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class CameraFade : MonoBehaviour
{
    public float time;
    public Color color0;
	public string ColorPropertyName;
	
	public CameraFade() {
		time = 4f;
		color0 = Color.clear;
		ColorPropertyName = "_TintColor";
	}

	public virtual void Start ()
    {
		gameObject.active = false;
	}

	public virtual void StartFade (Color fadeColor, GameObject messageReceiver)
    {
        // The object must be active before StartCoroutine, since coroutines cannot start on an
        // inactive object.
        gameObject.active = true;
		StopAllCoroutines();
		StartCoroutine(Fade(fadeColor, messageReceiver));
	}
	
	private IEnumerator Fade(Color color1, GameObject messageReceiver)
    {
		Material mat = renderer.material;
		// With time 4, t grows by 0.25 per second, so each half lasts about 4 seconds and the
		// whole fade about 8.
		float nTime = 1 / time;
		float t = 0;
		Color color;

		while(t <= 1.0f) {
			color =	Color.Lerp(color0, color1, t);
			mat.SetColor(ColorPropertyName, color);
			t += nTime * Time.deltaTime;
			yield return null;
		}
		if(messageReceiver) messageReceiver.SendMessage("Fadein", SendMessageOptions.DontRequireReceiver);
		t = 0;
		while(t <= 1.0f) {
			color =	Color.Lerp(color1, color0, t);
			mat.SetColor(ColorPropertyName, color);
			t += nTime * Time.deltaTime;
			yield return null;
		}
		if(messageReceiver) messageReceiver.SendMessage("Fadeout", SendMessageOptions.DontRequireReceiver);
		gameObject.active = false;
	}
    public virtual void Main ()
    {
	}
}
