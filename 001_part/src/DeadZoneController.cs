/*
 * A trigger volume that tells any entering PlayerController it has reached a dead zone, but only
 * after the volume has existed for activateTime seconds. Entries before that are ignored.
 */
using UnityEngine;
using System;

[System.Serializable]
public class DeadZoneController : MonoBehaviour {
    bool isActive;
    float timer;
    float activateTime = 3.0f;

    // Use this for initialization
    public void Start () {
        isActive = false;
    }
	
	// Update is called once per frame
	public void Update () {
        if(!isActive){
            timer += Time.deltaTime;
            // The comparison is strict, so activation comes on the first frame after more than 3
            // seconds have built up. After that the timer stops counting.
            if(timer > activateTime){
                isActive = true;
            }
        }
	}

    public void OnTriggerEnter(Collider other) {
        if(isActive){
            PlayerController playerController = other.GetComponent( typeof(PlayerController)) as PlayerController;
            if ( playerController ) {
                playerController.OnEnterToDeadZone();
            }
        }
    }
}
