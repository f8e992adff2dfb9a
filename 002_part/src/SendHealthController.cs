using UnityEngine;

public class SendHealthController : MonoBehaviour {

	health hl;

	// Use this for initialization
	void Start () {
		hl = (health)GetComponent("health");
	}

	// Update is called once per frame
	void Update () {
		if (hl.isDead() || hl.GetCurrenthealth() == 0) {
			SendMessage("SetDead", true);
		}
	}
}
