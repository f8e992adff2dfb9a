/*
 * Switches effect components on this object by type: it enables or disables the component of the
 * given type, or returns it only while enabled; a missing component is ignored, or gives null.
 */
using UnityEngine;
using System;

[System.Serializable]
public class PostEffectManager : MonoBehaviour {

	// Use this for initialization
	public virtual void Start () {
	
	}
	
	// Update is called once per frame
	public virtual void Update () {
	
	}

	public virtual void SetPostEffectEnabled(System.Type effectType) {
		// The cast succeeds only for a MonoBehaviour; any other type is treated as missing.
		var image_effect = this.GetComponent(effectType) as MonoBehaviour;
		if(image_effect != null) {
			image_effect.enabled = true;
		}
	}

	public virtual void  SetPostEffectDisabled(System.Type effectType) {
		var image_effect = this.GetComponent(effectType) as MonoBehaviour;
		if(image_effect != null) {
			image_effect.enabled = false;
		}
	}


	
	public virtual MonoBehaviour GetPostEffectComponentIfEnabled(System.Type effectType) {
		var image_effect = this.GetComponent(effectType) as MonoBehaviour;
		
		if(image_effect != null && image_effect.enabled) {
			return image_effect;
		} else {
			return null;
		}
	}


}
