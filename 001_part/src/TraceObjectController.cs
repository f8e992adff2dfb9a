/*
 * Moves this object onto TargetObject's position every frame, and also copies its rotation when
 * isTraceRotation is set. A target missing at Start is looked up by TargetObjectName and
 * remembered as the default that SetDefaultTarget restores.
 */
using UnityEngine;

[System.Serializable]
public class TraceObjectController : MonoBehaviour
{
	 
	
	public GameObject TargetObject;
	
	public string TargetObjectName;
	
	public bool isTraceRotation;
	
	private GameObject defaultTargetObject;
	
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
		// With no target, such as after UnsetTarget, the object stays where it is.
		if (TargetObject != null) {
			gameObject.transform.position = TargetObject.transform.position;
			if (isTraceRotation) {
				gameObject.transform.rotation = TargetObject.transform.rotation;
			}
		}
	}
	
}
