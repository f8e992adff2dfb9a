using UnityEngine;

// The exp gauge: its x scale follows the share of the way to the next level (0 to 1), the full
// width being its starting x scale.
public class StageUIExpController : MonoBehaviour {
	private float fullScale = -1;

	public void SetExp(float expRate) {
		if (fullScale < 0) fullScale = transform.localScale.x;
		transform.localScale = new Vector3(fullScale * Mathf.Clamp01(expRate), transform.localScale.y, transform.localScale.z);
	}
}
