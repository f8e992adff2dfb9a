/*
 * Runs one cut-in animation per SetCutIn call as a FadeIn, Wait, FadeOut sequence driven by
 * fadeTimer in LateUpdate. ALPHA types hand the visual work to receivers of the SendMessage tween
 * messages on this object. RIGHT, LEFT, TOP and BOTTOM slide the object's local position linearly
 * in from off screen and back out the same side. The timeline comes from the hashtable: fadeTime
 * for each slide and waitTIme between them.
 */
using UnityEngine;
using System.Collections;
using System;

[System.Serializable]
public class CutInGraphController : MonoBehaviour {

	public bool isActive = false;
	
	public float fadeTimer = 0;

	private float fadeTime = 1;
	private float waitEndTime = 1;
	private float endTime = 1;
	private string type = "ALPHA";
	private string step = "FadeIn";

	/// <summary>
	/// SetCutIn places RIGHT and LEFT at ±heightOffset on x, while the horizontal slides in
	/// LateUpdate run over widthOffset.
	/// </summary>
	public int heightOffset = 1200;
	public int widthOffset = 2000;

	/// <summary>
	/// w and h hold the last slide distance computed in LateUpdate.
	/// </summary>
	public float w;
	public float h;

	public virtual void  Start (){
		SendMessage("InitFade",null,SendMessageOptions.DontRequireReceiver);
	}

	public virtual void  SetCutIn ( Hashtable hash  ){
		isActive = true;
		fadeTimer = 0;
		step = "FadeIn";
		// The keys fadeTime, waitTIme and type must all be present, since each value is read with
		// ToString before parsing.
		fadeTime = float.Parse(hash["fadeTime"].ToString());
		// Absolute times on fadeTimer, e.g. fadeTime 0.5 and waitTIme 1 give a wait ending at 1.5
		// and the fade-out ending at 2.0.
		waitEndTime = float.Parse(hash["waitTIme"].ToString()) + fadeTime;
		endTime = waitEndTime + fadeTime;
		type = hash["type"].ToString();
		switch(type){
		case "ALPHA_FADEIN":
			// SetDuration is sent requiring a receiver, unlike the other messages here.
			SendMessage("SetDuration",fadeTime);
			SendMessage("InitFade",null,SendMessageOptions.DontRequireReceiver);
			SendMessage("TweenColorFadeIn",null,SendMessageOptions.DontRequireReceiver);
			break;
		case "ALPHA_FADEOUT":
			SendMessage("SetDuration",fadeTime);
			SendMessage("TweenColorFadeOut",null,SendMessageOptions.DontRequireReceiver);
			break;
		case "ALPHA":
			SendMessage("InitFade",null,SendMessageOptions.DontRequireReceiver);
			SendMessage("SetDuration",fadeTime);
			break;
		case "RIGHT":
			Vector3 localPosRight = gameObject.transform.localPosition;
			// Slide types start off screen on their own side with full alpha on the shared
			// material, so every object sharing it is affected.
			localPosRight.x = heightOffset;
			gameObject.transform.localPosition = localPosRight;
			Vector3 localPoySRight = gameObject.transform.localPosition;
			localPoySRight.y = 0;
			gameObject.transform.localPosition = localPoySRight;
			Color localColorRight = gameObject.renderer.sharedMaterial.color;
			localColorRight.a = 255;
			gameObject.renderer.sharedMaterial.color = localColorRight;
			break;
		case "LEFT":
			Vector3 localPosLeft = gameObject.transform.localPosition;
			localPosLeft.x = -heightOffset;
			gameObject.transform.localPosition = localPosLeft;
			Vector3 localPoySLeft = gameObject.transform.localPosition;
			localPoySLeft.y = 0;
			gameObject.transform.localPosition = localPoySLeft;
			Color localColorLeft = gameObject.renderer.sharedMaterial.color;
			localColorLeft.a = 255;
			gameObject.renderer.sharedMaterial.color = localColorLeft;
			break;
		case "TOP":
			Vector3 localPosTop = gameObject.transform.localPosition;
			localPosTop.x = 0;
			gameObject.transform.localPosition = localPosTop;
			Vector3 localPoyTop = gameObject.transform.localPosition;
			localPoyTop.y = heightOffset;
			gameObject.transform.localPosition = localPoyTop;
			Color localColorTop = gameObject.renderer.sharedMaterial.color;
			localColorTop.a = 255;
			gameObject.renderer.sharedMaterial.color = localColorTop;
			break;
		case "BOTTOM":
			Vector3 contilocalPosTop = gameObject.transform.localPosition;
			contilocalPosTop.x = 0;
			gameObject.transform.localPosition = contilocalPosTop;
			Vector3 contilocalPoyTop = gameObject.transform.localPosition;
			contilocalPoyTop.y = -heightOffset;
			gameObject.transform.localPosition = contilocalPoyTop;
			Color contilocalColorTop = gameObject.renderer.sharedMaterial.color;
			contilocalColorTop.a = 255;
			gameObject.renderer.sharedMaterial.color = contilocalColorTop;
			break;
		}
	}

	/// <summary>
	/// ALPHA_FADEIN and ALPHA_FADEOUT have no case below: their tween starts in SetCutIn and step
	/// stays FadeIn while only the timer advances.
	/// </summary>
	public virtual void  LateUpdate (){
		if(isActive){
			fadeTimer += Time.deltaTime;
			switch(step){
			case "FadeIn":
				switch(type){
				// The ALPHA fade-in tween is triggered once, and the state moves straight to Wait.
				case "ALPHA":
					SendMessage("TweenColorFadeIn",null,SendMessageOptions.DontRequireReceiver);
					step = "Wait";
					break;
				case "RIGHT":
					// Distance grows with elapsed fraction, e.g. widthOffset 2000, fadeTime 0.5,
					// fadeTimer 0.25 gives w 1000 and x 1000; once w reaches widthOffset the
					// object snaps to 0.
					w = widthOffset * (fadeTimer / fadeTime);
					if(w < widthOffset){
						Vector3 localPosRight = gameObject.transform.localPosition;
						localPosRight.x = widthOffset - w;
						gameObject.transform.localPosition = localPosRight;
					}else{
						Vector3 localPosRight = gameObject.transform.localPosition;
						localPosRight.x = 0;
						gameObject.transform.localPosition = localPosRight;
						step = "Wait";
					}
					break;
				case "LEFT":
					w = widthOffset * (fadeTimer / fadeTime);
					if(w < widthOffset){
						Vector3 localPosLeft = gameObject.transform.localPosition;
						localPosLeft.x = w - widthOffset;
						gameObject.transform.localPosition = localPosLeft;
					}else{
						Vector3 localPosLeft = gameObject.transform.localPosition;
						localPosLeft.x = 0;
						gameObject.transform.localPosition = localPosLeft;
						step = "Wait";
					}
					break;
				case "TOP":
					h = heightOffset * (fadeTimer / fadeTime);
					if(h < heightOffset){
						Vector3 localPosTop = gameObject.transform.localPosition;
						localPosTop.y = heightOffset - h;
						gameObject.transform.localPosition = localPosTop;
					}else{
						Vector3 localPosTop = gameObject.transform.localPosition;
						localPosTop.y = 0;
						gameObject.transform.localPosition = localPosTop;
						step = "Wait";
					}
					break;
				case "BOTTOM":
					h = heightOffset * (fadeTimer / fadeTime);
					if(h < heightOffset){
						Vector3 localPosTop = gameObject.transform.localPosition;
						localPosTop.y = h - heightOffset;
						gameObject.transform.localPosition = localPosTop;
					}else{
						Vector3 localPosTop = gameObject.transform.localPosition;
						localPosTop.y = 0;
						gameObject.transform.localPosition = localPosTop;
						step = "Wait";
					}
					break;
				}
				break;
			case "Wait":
				// The wait ends at waitEndTime measured from the start, not from when the fade-in
				// finished.
				if(waitEndTime < fadeTimer){
					step = "FadeOut";
				}
				break;
			case "FadeOut":
				switch(type){
				case "ALPHA":
					SendMessage("TweenColorFadeOut",null,SendMessageOptions.DontRequireReceiver);
					isActive = false;
					break;
				case "RIGHT":
					// w shrinks from widthOffset to 0 over the last fadeTime, so x moves from 0
					// back to widthOffset; below zero the object is pinned there and deactivated.
					w = widthOffset * ((endTime - fadeTimer) / fadeTime);
					if(w > 0){
						Vector3 localPosRight = gameObject.transform.localPosition;
						localPosRight.x = widthOffset - w;
						gameObject.transform.localPosition = localPosRight;
					}else{
						Vector3 localPosRight = gameObject.transform.localPosition;
						localPosRight.x = widthOffset;
						gameObject.transform.localPosition = localPosRight;
						isActive = false;
					}
					break;
				case "LEFT":
					w = widthOffset * ((endTime - fadeTimer) / fadeTime);
					if(w > 0){
						Vector3 localPosLeft = gameObject.transform.localPosition;
						localPosLeft.x = w - widthOffset;
						gameObject.transform.localPosition = localPosLeft;
					}else{
						Vector3 localPosLeft = gameObject.transform.localPosition;
						localPosLeft.x = -widthOffset;
						gameObject.transform.localPosition = localPosLeft;
						isActive = false;
					}
					break;
				case "TOP":
					h = heightOffset * ((endTime - fadeTimer) / fadeTime);
					if(h > 0){
						Vector3 localPosTop = gameObject.transform.localPosition;
						localPosTop.y = heightOffset - h;
						gameObject.transform.localPosition = localPosTop;
					}else{
						Vector3 localPosTop = gameObject.transform.localPosition;
						localPosTop.y = heightOffset;
						gameObject.transform.localPosition = localPosTop;
						isActive = false;
					}
					break;
				case "BOTTOM":
					h = heightOffset * ((endTime - fadeTimer) / fadeTime);
					if(h > 0){
						Vector3 localPosTop = gameObject.transform.localPosition;
						localPosTop.y = h - heightOffset;
						gameObject.transform.localPosition = localPosTop;
					}else{
						Vector3 localPosTop = gameObject.transform.localPosition;
						localPosTop.y = -heightOffset;
						gameObject.transform.localPosition = localPosTop;
						isActive = false;
					}
					break;
				}
				break;
			}
		}
	}

}
