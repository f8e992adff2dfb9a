using UnityEngine;

// What the camera follows: it traces its target's position and heading; SetFadeMove hands it a
// new target, to which it glides over fadeTime before tracing it.
public class CameraTargetController : MonoBehaviour {
	public GameObject target;
	public float fadeTime = 0.5f;
	private float fadeTimer = -1;
	private Vector3 fadeFrom;

	public void SetFadeMove(GameObject newTarget) {
		target = newTarget;
		fadeFrom = transform.position;
		fadeTimer = 0;
	}

	void LateUpdate() {
		if (target == null) return;
		Vector3 to = target.transform.position;
		if (fadeTimer >= 0) {
			fadeTimer += Time.deltaTime;
			float rate = Mathf.Clamp01(fadeTimer / fadeTime);
			to = Vector3.Lerp(fadeFrom, to, rate);
			if (rate >= 1f) fadeTimer = -1;
		}
		transform.position = to;
		transform.rotation = target.transform.rotation;
	}
}
