/*
 * Adds force once to each object named Slave(Clone) as it enters the trigger, through its
 * Rigidbody.
 */
using UnityEngine;

public class GimmickJumpController : MonoBehaviour {
	public Vector3 force = new Vector3( 0, 1, 0 ); // ジャンプする方向を加える ※この値には力を調整する数値をかけないと巨大化します。

	void OnTriggerEnter( Collider other )
	{
		if( other.gameObject.name == "Slave(Clone)" ){
			other.gameObject.rigidbody.AddForce (force);
		}
	}
}
