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

	public int heightOffset = 1200;
	public int widthOffset = 2000;

	public float w;
	public float h;

	public virtual void  Start (){
		SendMessage("InitFade",null,SendMessageOptions.DontRequireReceiver);
	}

	public virtual void  SetCutIn ( Hashtable hash  ){
		isActive = true;
		fadeTimer = 0;
		step = "FadeIn";
		fadeTime = float.Parse(hash["fadeTime"].ToString());
		waitEndTime = float.Parse(hash["waitTIme"].ToString()) + fadeTime;
		endTime = waitEndTime + fadeTime;
		type = hash["type"].ToString();
		switch(type){
		case "ALPHA_FADEIN":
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
			float xRight;
			localPosRight.x = xRight = heightOffset;
			Vector3 sRight;
			gameObject.transform.localPosition = sRight = localPosRight;
			Vector3 localPoySRight = gameObject.transform.localPosition;
			float yRight;
			localPoySRight.y = yRight = 0;
			Vector3 wRight;
			gameObject.transform.localPosition = wRight = localPoySRight;
			Color localColorRight = gameObject.renderer.sharedMaterial.color;
			float localColorARight;
			localColorRight.a = localColorARight = 255;
			Color tRight;
			gameObject.renderer.sharedMaterial.color = tRight = localColorRight;
			break;
		case "LEFT":
			Vector3 localPosLeft = gameObject.transform.localPosition;
			float xLeft;
			localPosLeft.x = xLeft = -heightOffset;
			Vector3 sLeft;
			gameObject.transform.localPosition = sLeft = localPosLeft;
			Vector3 localPoySLeft = gameObject.transform.localPosition;
			float yLeft;
			localPoySLeft.y = yLeft = 0;
			Vector3 wLeft;
			gameObject.transform.localPosition = wLeft = localPoySLeft;
			Color localColorLeft = gameObject.renderer.sharedMaterial.color;
			float localColorALeft;
			localColorLeft.a = localColorALeft = 255;
			Color tLeft;
			gameObject.renderer.sharedMaterial.color = tLeft = localColorLeft;
			break;
		case "TOP":
			Vector3 localPosTop = gameObject.transform.localPosition;
			float xTop;
			localPosTop.x = xTop = 0;
			Vector3 sTop;
			gameObject.transform.localPosition = sTop = localPosTop;
			Vector3 localPoyTop = gameObject.transform.localPosition;
			float yTop;
			localPoyTop.y = yTop = heightOffset;
			Vector3 wTop;
			gameObject.transform.localPosition = wTop = localPoyTop;
			Color localColorTop = gameObject.renderer.sharedMaterial.color;
			float localColorATop;
			localColorTop.a = localColorATop = 255;
			Color tTop;
			gameObject.renderer.sharedMaterial.color = tTop = localColorTop;
			break;
		case "BOTTOM":
			Vector3 contilocalPosTop = gameObject.transform.localPosition;
			float contixTop;
			contilocalPosTop.x = contixTop = 0;
			Vector3 contisTop;
			gameObject.transform.localPosition = contisTop = contilocalPosTop;
			Vector3 contilocalPoyTop = gameObject.transform.localPosition;
			float contiyTop;
			contilocalPoyTop.y = contiyTop = -heightOffset;
			Vector3 contiwTop;
			gameObject.transform.localPosition = contiwTop = contilocalPoyTop;
			Color contilocalColorTop = gameObject.renderer.sharedMaterial.color;
			float contilocalColorATop;
			contilocalColorTop.a = contilocalColorATop = 255;
			Color contitTop;
			gameObject.renderer.sharedMaterial.color = contitTop = contilocalColorTop;
			break;
		}
	}

	public virtual void  LateUpdate (){
		if(isActive){
			fadeTimer += Time.deltaTime;
			switch(step){
			case "FadeIn":
				switch(type){
				case "ALPHA":
					SendMessage("TweenColorFadeIn",null,SendMessageOptions.DontRequireReceiver);
					step = "Wait";
					break;
				case "RIGHT":
					w = widthOffset * (fadeTimer / fadeTime);
					if(w < widthOffset){
						Vector3 localPosRight = gameObject.transform.localPosition;
						float xRight;
						localPosRight.x = xRight = widthOffset - w;
						Vector3 sRight;
						gameObject.transform.localPosition = sRight = localPosRight;
					}else{
						Vector3 localPosRight = gameObject.transform.localPosition;
						float xRight;
						localPosRight.x = xRight = 0;
						Vector3 sRight;
						gameObject.transform.localPosition = sRight = localPosRight;
						step = "Wait";
					}
					break;
				case "LEFT":
					w = widthOffset * (fadeTimer / fadeTime);
					if(w < widthOffset){
						Vector3 localPosLeft = gameObject.transform.localPosition;
						float xLeft;
						localPosLeft.x = xLeft = w - widthOffset;
						Vector3 sLeft;
						gameObject.transform.localPosition = sLeft = localPosLeft;
					}else{
						Vector3 localPosLeft = gameObject.transform.localPosition;
						float xLeft;
						localPosLeft.x = xLeft = 0;
						Vector3 sLeft;
						gameObject.transform.localPosition = sLeft = localPosLeft;
						step = "Wait";
					}
					break;
				case "TOP":
					h = heightOffset * (fadeTimer / fadeTime);
					if(h < heightOffset){
						Vector3 localPosTop = gameObject.transform.localPosition;
						float yTop;
						localPosTop.y = yTop = heightOffset - h;
						Vector3 sTop;
						gameObject.transform.localPosition = sTop = localPosTop;
					}else{
						Vector3 localPosTop = gameObject.transform.localPosition;
						float yTop;
						localPosTop.y = yTop = 0;
						Vector3 sTop;
						gameObject.transform.localPosition = sTop = localPosTop;
						step = "Wait";
					}
					break;
				case "BOTTOM":
					h = heightOffset * (fadeTimer / fadeTime);
					if(h < heightOffset){
						Vector3 localPosTop = gameObject.transform.localPosition;
						float yTop;
						localPosTop.y = yTop = h - heightOffset;
						Vector3 sTop;
						gameObject.transform.localPosition = sTop = localPosTop;
					}else{
						Vector3 localPosTop = gameObject.transform.localPosition;
						float yTop;
						localPosTop.y = yTop = 0;
						Vector3 sTop;
						gameObject.transform.localPosition = sTop = localPosTop;
						step = "Wait";
					}
					break;
				}
				break;
			case "Wait":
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
					w = widthOffset * ((endTime - fadeTimer) / fadeTime);
					if(w > 0){
						Vector3 localPosRight = gameObject.transform.localPosition;
						float xRight;
						localPosRight.x = xRight = widthOffset - w;
						Vector3 sRight;
						gameObject.transform.localPosition = sRight = localPosRight;
					}else{
						Vector3 localPosRight = gameObject.transform.localPosition;
						float xRight;
						localPosRight.x = xRight = widthOffset;
						Vector3 sRight;
						gameObject.transform.localPosition = sRight = localPosRight;
						isActive = false;
					}
					break;
				case "LEFT":
					w = widthOffset * ((endTime - fadeTimer) / fadeTime);
					if(w > 0){
						Vector3 localPosLeft = gameObject.transform.localPosition;
						float xLeft;
						localPosLeft.x = xLeft = w - widthOffset;
						Vector3 sLeft;
						gameObject.transform.localPosition = sLeft = localPosLeft;
					}else{
						Vector3 localPosLeft = gameObject.transform.localPosition;
						float xLeft;
						localPosLeft.x = xLeft = -widthOffset;
						Vector3 sLeft;
						gameObject.transform.localPosition = sLeft = localPosLeft;
						isActive = false;
					}
					break;
				case "TOP":
					h = heightOffset * ((endTime - fadeTimer) / fadeTime);
					if(h > 0){
						Vector3 localPosTop = gameObject.transform.localPosition;
						float yTop;
						localPosTop.y = yTop = heightOffset - h;
						Vector3 sTop;
						gameObject.transform.localPosition = sTop = localPosTop;
					}else{
						Vector3 localPosTop = gameObject.transform.localPosition;
						float yTop;
						localPosTop.y = yTop = heightOffset;
						Vector3 sTop;
						gameObject.transform.localPosition = sTop = localPosTop;
						isActive = false;
					}
					break;
				case "BOTTOM":
					h = heightOffset * ((endTime - fadeTimer) / fadeTime);
					if(h > 0){
						Vector3 localPosTop = gameObject.transform.localPosition;
						float yTop;
						localPosTop.y = yTop = h - heightOffset;
						Vector3 sTop;
						gameObject.transform.localPosition = sTop = localPosTop;
					}else{
						Vector3 localPosTop = gameObject.transform.localPosition;
						float yTop;
						localPosTop.y = yTop = -heightOffset;
						Vector3 sTop;
						gameObject.transform.localPosition = sTop = localPosTop;
						isActive = false;
					}
					break;
				}
				break;
			}
		}
	}

}
