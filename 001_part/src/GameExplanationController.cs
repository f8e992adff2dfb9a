using UnityEngine;

// On the help screen (GameExplanation): it reopens on the item that was selected when it was last
// closed, or on defaultObject the first time.
public class GameExplanationController : MonoBehaviour {
	public GameObject defaultObject;
	private GameObject savedObject;

	public void SelectSavedObjectOrDefaultObject() {
		UICamera.selectedObject = savedObject != null ? savedObject : defaultObject;
	}

	public void SaveCurrentSelection() {
		GameObject selected = UICamera.selectedObject;
		if (selected != null && selected.transform.parent == transform) savedObject = selected;
	}
}
