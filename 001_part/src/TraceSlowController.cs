/*
 * Eases this object toward TargetObject each frame on the axes enabled by isTraceX/Y/Z, leaving
 * the other coordinates unchanged; the rotation is copied directly when isTraceRotation is set.
 * The target is resolved and remembered as in TraceObjectController.
 */
using UnityEngine;

[System.Serializable]
public class TraceSlowController : MonoBehaviour
{
	 
	
	public GameObject TargetObject;
	
	public string TargetObjectName;
	
	public bool isTraceRotation;
	
	private GameObject defaultTargetObject;
	
	public bool isTraceX = true;
	
	public bool isTraceY = true;
	
	public bool isTraceZ = true;
	
	public float speed = 1F;
	
	public virtual void  Start (){
		InitTracer();
	}
	
	public virtual void  InitTracer (){
		if (TargetObject == null && TargetObjectName != null) {
			TargetObject = GameObject.Find(TargetObjectName);
		}
		defaultTargetObject = TargetObject;
	}
	
	public virtual void  SetTarget ( GameObject go  ){
		TargetObject = go;
	}
	
	public virtual void  UnsetTarget (){
		TargetObject = null;
	}
	
	public virtual void  SetDefaultTarget (){
		TargetObject = defaultTargetObject;
	}
	
	public virtual void  Update (){
		if (TargetObject != null) {
			// Closes speed·deltaTime of the remaining gap each frame: at speed 1 and 60 fps that
			// is about 1/60. Vector3.Lerp clamps t at 1, so speed·deltaTime ≥ 1 snaps straight to
			// the target.
			Vector3 lerpVector = Vector3.Lerp(transform.position, TargetObject.transform.position, speed * Time.deltaTime);
			gameObject.transform.position = new Vector3(!isTraceX ? transform.position.x : lerpVector.x, !isTraceY ? transform.position.y : lerpVector.y, !isTraceZ ? transform.position.z : lerpVector.z);
			if (isTraceRotation) {
				gameObject.transform.rotation = TargetObject.transform.rotation;
			}
		}
	}
	
}
