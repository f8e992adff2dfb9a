using UnityEngine;

// The "popup" effect of a HUD sprite: SetObjectEffect pops it up to popScale times its size and
// lets it shrink back over popTime; ResetObjectEffect puts it back at its size at once.
public class StageUIObjectEffectController : MonoBehaviour {
	public float popScale = 1.5f;
	public float popTime = 0.2f;
	private Vector3 baseScale;
	private float timer = -1;

	void Awake() {
		baseScale = transform.localScale;
	}

	void Update() {
		if (timer < 0) return;
		timer += Time.deltaTime;
		float rate = Mathf.Clamp01(timer / popTime);
		transform.localScale = baseScale * Mathf.Lerp(popScale, 1f, rate);
		if (rate >= 1f) timer = -1;
	}

	public void SetObjectEffect(string effectName) {
		if (effectName != "popup") return;
		timer = 0;
		transform.localScale = baseScale * popScale;
	}

	public void ResetObjectEffect(string effectName) {
		if (effectName != "popup") return;
		timer = -1;
		transform.localScale = baseScale;
	}
}
