using UnityEngine;

// Receiver of SelectGameObject (SceneController's pause and help screens, FormationInfoController):
// the given button becomes the one the UI camera's key navigation starts from.
public class UISelectController : MonoBehaviour {
	public void SelectGameObject(GameObject go) {
		UICamera.selectedObject = go;
	}
}
