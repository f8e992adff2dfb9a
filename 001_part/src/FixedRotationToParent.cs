/*
 * While parented, the world rotation is reset every frame to its value at Start, cancelling
 * inherited rotation.
 */
using UnityEngine;

[System.Serializable]
public class FixedRotationToParent : MonoBehaviour {

	private Quaternion initRotation;

	public virtual void  Start (){
		initRotation = transform.rotation;
	}

	public virtual void  Update (){
		if(transform.parent){
			transform.rotation = initRotation;
		}
	}
	
}
