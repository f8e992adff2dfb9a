/*
 * Starts a cut-in on every active object tagged CutIn whose own name or parent's name matches the
 * hashtable's cutInName. It forwards the same hashtable to that object's CutInGraphController,
 * either at once or after offsetTime seconds counted in Update.
 */
using UnityEngine;
using System.Collections;

using System;

[System.Serializable]
public class CutInFacade : MonoBehaviour {

	private GameObject[] cutInObjects;

	private string name = String.Empty;
	private Hashtable _params;

	private float offsetTime;
	private float offsetTimer;
	private bool isWait;

	public virtual void  Start (){
		cutInObjects = GameObject.FindGameObjectsWithTag("CutIn");
	}
	
	public virtual void  SetCutIn ( Hashtable hash  ){
		// SetCutIn may arrive before Start has filled the cache, so the tagged objects are looked
		// up here as well.
		if(cutInObjects == null){
			cutInObjects = GameObject.FindGameObjectsWithTag("CutIn");
		}
		_params = hash;
		if(hash["offsetTime"] != null){
			offsetTime = float.Parse(hash["offsetTime"].ToString());
			offsetTimer = 0;
			isWait = true;
		}else{
			cutInStart();
		}
	}

	public virtual void  Update (){
		if(!isWait){
			return;
		}
		offsetTimer += Time.deltaTime;
		// E.g. offsetTime 0.3 starts the cut-in on the first frame whose summed delta time reaches
		// 0.3.
		if(offsetTimer < offsetTime){
			return;
		}
		cutInStart();
		isWait = false;
	}

	public virtual void  cutInStart (){
		var cutInName = _params["cutInName"] as string;
		for(var i=0; i<cutInObjects.Length; i++){
			var cutInObj = cutInObjects[i];
			if(cutInObj.active){
				if(cutInObj.name == cutInName || cutInObj.transform.parent && cutInObj.transform.parent.name == cutInName){
					CutInGraphController cutInGraph = cutInObj.GetComponent("CutInGraphController") as CutInGraphController;
					if(cutInGraph){
						cutInGraph.SetCutIn(_params);
					}
				}
			}
		}
	}

}
