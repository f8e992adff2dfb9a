using UnityEngine;

// Creates a unit's named objects (spells, effects, "StageClear", ...): the one of customObjects
// with that name is instantiated at the unit (its damage objects told their creator), or on and under a given parent.
public class CustomObjectController : MonoBehaviour {
	public GameObject[] customObjects;

	public void SetCustomObject(string objName) {
		GameObject prefab = FindCustomObject(objName);
		if (prefab == null) return;
		GameObject go = (GameObject)Instantiate(prefab, transform.position, transform.rotation);
		go.SendMessage("SetCreater", gameObject, SendMessageOptions.DontRequireReceiver);
	}

	public void SetCustomObjectWithParent(string objName, GameObject parent) {
		GameObject prefab = FindCustomObject(objName);
		if (prefab == null || parent == null) return;
		GameObject go = (GameObject)Instantiate(prefab, parent.transform.position, parent.transform.rotation);
		go.transform.parent = parent.transform;
	}

	GameObject FindCustomObject(string objName) {
		foreach (GameObject o in customObjects) {
			if (o != null && o.name == objName) return o;
		}
		return null;
	}
}
