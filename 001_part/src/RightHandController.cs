/*
 * On start, stores the SlaveController found on the object named Player.
 */
using UnityEngine;

[System.Serializable]
public class RightHandController : MonoBehaviour {

	public SlaveController slaveController;
    public string targetName = "Slave(Clone)";

    public virtual void Start () {
		slaveController = GameObject.Find ("Player").GetComponent ("SlaveController") as SlaveController;
	}
}
