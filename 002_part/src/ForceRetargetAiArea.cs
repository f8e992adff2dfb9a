/*
 * Every AI staying inside this trigger is pointed at target and gets the forced view distance.
 * With isSlaveOnly, every AI is activated but only slaves are retargeted. The area destroys itself
 * once target is gone.
 */
using UnityEngine;

public class ForceRetargetAiArea : MonoBehaviour {
	public GameObject target;
	public bool isSlaveOnly = true;
	public float forceviewdistance = 100;
		
	void OnTriggerStay(Collider other){
		if(target){
			AI ai = other.gameObject.GetComponent("AI") as AI;
			if(ai){
				if(isSlaveOnly){
					ai.SetActive (true);
					if(ai.isSlave()){
						ai.SetForceTarget(target.transform);
						ai.viewdistance = forceviewdistance;
					}
				}else{
					ai.SetForceTarget(target.transform);
					ai.viewdistance = forceviewdistance;
				}
			}
		}else{
			Destroy(gameObject);
		}
	}
}
