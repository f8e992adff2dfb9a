/*
 * Sends SetCustomObject "child" to this object and Activate to targetLight.
 */
using UnityEngine;

public class Stage5boss4Controller : MonoBehaviour {
	
	public GameObject targetLight;
	
	public void EventStart() {
		SendMessage("SetCustomObject", "child");
		targetLight.SendMessage("Activate", SendMessageOptions.DontRequireReceiver);
	}
}
