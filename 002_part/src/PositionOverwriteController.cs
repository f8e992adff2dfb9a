using UnityEngine;

// Keeps this object at its target's position (a shot's creator, set through SetTarget).
public class PositionOverwriteController : MonoBehaviour {
	public GameObject target;

	public void SetTarget(GameObject go) {
		target = go;
	}

	void LateUpdate() {
		if (target != null) transform.position = target.transform.position;
	}
}
