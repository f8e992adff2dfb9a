/*
 * Destroys its own game object when a trigger is entered by a Shot-tagged object named
 * Bomb(Clone).
 */
using UnityEngine;

public class GimmickBreakWallController : MonoBehaviour {
	void OnTriggerEnter( Collider other ) {
		if(other.gameObject.CompareTag("Shot")){
			if(other.gameObject.name.Equals( "Bomb(Clone)" )){
				Destroy( this.gameObject ) ;
			}
			
		}	
	}
}
