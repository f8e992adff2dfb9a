/*
 * Makes a spawned object invincible on Start, then handles its collisions. When it hits a "Field"
 * or "character" object that is neither the player nor a spawned slave, it checks its own
 * SlaveExistController. If the object is a bomb and not CATCHED, it spawns the Bomb prefab, sets
 * that prefab's sound to the current SE volume, and removes the slave. Otherwise, while not
 * CATCHED, it only stops its rigidbody.
 */
using System;
using UnityEngine;

[System.Serializable]
[RequireComponent(typeof(SlaveExistController))]
public class BombController : MonoBehaviour {
	private SlaveExistController slaveExistController;
	
	public virtual void Start () {
		SendMessage("SetInvincible",true);
		// RemoveUnit uses DontRequireReceiver, so no error is raised when no component here
		// handles it, unlike SetInvincible above.
		SendMessage("RemoveUnit",SendMessageOptions.DontRequireReceiver);
	}
	
	public virtual void OnCollisionEnter(Collision collision) {
		if (collision.gameObject.tag == "Field" || collision.gameObject.tag == "character") {
			if (collision.gameObject.name=="Player" || collision.gameObject.name=="Slave(Clone)") {
				return;
			}
			
			slaveExistController=gameObject.GetComponent("SlaveExistController") as SlaveExistController;
			//bodgy?ボムメッセージが変わらないのでコレで
			if(slaveExistController.isBomb && slaveExistController.state!=SlaveStatus.CATCHED) {
				var obj = Instantiate(slaveExistController.Bomb,transform.position,transform.rotation) as GameObject;
				var se = obj.GetComponent(typeof(AudioSource)) as AudioSource;
				//bodgy
				se.volume = ConfigUnity.getCurrentSEVolume();
				
				slaveExistController.RemoveSlave();
			} else if (slaveExistController.state!=SlaveStatus.CATCHED){
				gameObject.transform.rigidbody.velocity = Vector3.zero;
			}
		}
	}
}
