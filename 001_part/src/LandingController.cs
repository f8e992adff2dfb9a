/*
 * Once the object lands on a collider tagged Field or character (other than the Player), this
 * component stops the rigidbody and removes itself, unless the slave is currently caught.
 */
using UnityEngine;
using System;
[RequireComponent(typeof(SlaveExistController))]
[System.Serializable]
public class LandingController : MonoBehaviour {
    SlaveExistController slaveExistController;
    public void OnCollisionEnter(Collision collision) {
        if(collision.gameObject.tag == "Field" || collision.gameObject.tag == "character"){
            if(collision.gameObject.name == "Player") return;
            slaveExistController = (SlaveExistController)gameObject.GetComponent("SlaveExistController");
            // While the slave is CATCHED, the component stays in place and checks again on the
            // next collision.
            if(slaveExistController.state != SlaveStatus.CATCHED){
                gameObject.transform.rigidbody.velocity = Vector3.zero;
                Destroy(this);
            }
        }
    }
}
