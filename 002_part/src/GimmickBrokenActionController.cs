/*
 * Turns an object and all of its child transforms, the root included, into loose physics pieces
 * with random tilts, adding SelfDestroyController to the root.
 */
using UnityEngine;

public class GimmickBrokenActionController : MonoBehaviour {

	public bool addColider;
	public float randomForce = 100.0f;

	public void BrokenPartsActivate(){

		this.gameObject.AddComponent("SelfDestroyController");

		Transform[] ts=this.transform.GetComponentsInChildren<Transform>();
		foreach( Transform t in ts ){
			t.gameObject.AddComponent("Rigidbody");
			
			if(addColider){
				t.gameObject.AddComponent("BoxCollider");
			}
			// X and Z angles are random degrees within plus or minus randomForce, so -100 to 100
			// by default.
			t.eulerAngles=new Vector3( Random.Range( -randomForce, randomForce ),
			                          0,
			                          Random.Range( -randomForce, randomForce ) );
			
		}
	}
}
