/*
 * Enables the target's collider when SetElevatorActive is called or received.
 */
using UnityEngine;

public class GimmickElevatorController : MonoBehaviour {

	public GameObject target;

	public void SetElevatorActive(){
		target.collider.enabled = true;
	}
}
