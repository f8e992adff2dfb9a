using UnityEngine;

// Sets a spell off where it stands: Activate creates its blast (activateObject) there.
public class SpellActivateController : MonoBehaviour {
	public GameObject activateObject;

	public void Activate() {
		if (activateObject != null) Instantiate(activateObject, transform.position, transform.rotation);
	}
}
