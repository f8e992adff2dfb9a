/*
 * A trigger volume that tells any entering object with a PlayerController that it has reached the
 * goal zone. Other colliders are ignored.
 */
using UnityEngine;
using System;

[System.Serializable]
public class GoalZoneController : MonoBehaviour {

    public void OnTriggerEnter(Collider other) {
        PlayerController playerController = other.GetComponent( typeof(PlayerController)) as PlayerController;
        if ( playerController ) {
            playerController.OnEnterToGoalZone();
        }
    }
}
