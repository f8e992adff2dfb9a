using UnityEngine;

// Creates destroyObject where this object was when it is destroyed. It registers with the
// StageCommon's UnitlistManager, which deactivates it before a scene change so that unloading
// the scene creates nothing.
public class DestroyObjectCreateController : MonoBehaviour {
	public GameObject destroyObject;
	private bool isActive = true;

	void Start() {
		GameObject stageCommon = GameObject.Find("StageCommon");
		if (stageCommon != null) stageCommon.SendMessage("AddDestroyObjectCreator", gameObject, SendMessageOptions.DontRequireReceiver);
	}

	public void DeActivate() {
		isActive = false;
	}

	void OnDestroy() {
		if (isActive && destroyObject != null) Instantiate(destroyObject, transform.position, transform.rotation);
	}
}
