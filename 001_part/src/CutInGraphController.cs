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
			var LinitRightVal = heightOffset;
			Vector3 localPosRight = gameObject.transform.localPosition;
			float xRight;
			localPosRight.x = xRight = LinitRightVal;
			Vector3 sRight;
			gameObject.transform.localPosition = sRight = localPosRight;
			var LinityRightVal = 0;
			Vector3 localPoySRight = gameObject.transform.localPosition;
			float yRight;
			localPoySRight.y = yRight = LinityRightVal;
			Vector3 wRight;
			gameObject.transform.localPosition = wRight = localPoySRight;
			var colorRight = 255;
			Color localColorRight = gameObject.renderer.sharedMaterial.color;
			float localColorARight;
			localColorRight.a = localColorARight = colorRight;
			Color tRight;
			gameObject.renderer.sharedMaterial.color = tRight = localColorRight;
			break;
		case "LEFT":
			var continitLeftVal = -heightOffset;
			Vector3 localPosLeft = gameObject.transform.localPosition;
			float xLeft;
			localPosLeft.x = xLeft = continitLeftVal;
			Vector3 sLeft;
			gameObject.transform.localPosition = sLeft = localPosLeft;
			var continityLeftVal = 0;
			Vector3 localPoySLeft = gameObject.transform.localPosition;
			float yLeft;
			localPoySLeft.y = yLeft = continityLeftVal;
			Vector3 wLeft;
			gameObject.transform.localPosition = wLeft = localPoySLeft;
			var colorLeft = 255;
			Color localColorLeft = gameObject.renderer.sharedMaterial.color;
			float localColorALeft;
			localColorLeft.a = localColorALeft = colorLeft;
			Color tLeft;
			gameObject.renderer.sharedMaterial.color = tLeft = localColorLeft;
			break;
		case "TOP":
			var linitTopVal = 0;
			Vector3 localPosTop = gameObject.transform.localPosition;
			float xTop;
			localPosTop.x = xTop = linitTopVal;
			Vector3 sTop;
			gameObject.transform.localPosition = sTop = localPosTop;
			var linityTopVal = heightOffset;
			Vector3 localPoyTop = gameObject.transform.localPosition;
			float yTop;
			localPoyTop.y = yTop = linityTopVal;
			Vector3 wTop;
			gameObject.transform.localPosition = wTop = localPoyTop;
			var colorTop = 255;
			Color localColorTop = gameObject.renderer.sharedMaterial.color;
			float localColorATop;
			localColorTop.a = localColorATop = colorTop;
			Color tTop;
			gameObject.renderer.sharedMaterial.color = tTop = localColorTop;
			break;
		case "BOTTOM":
			var contiLinitTopVal = 0;
			Vector3 contilocalPosTop = gameObject.transform.localPosition;
			float contixTop;
			contilocalPosTop.x = contixTop = contiLinitTopVal;
			Vector3 contisTop;
			gameObject.transform.localPosition = contisTop = contilocalPosTop;
			var contilinityTopVal = -heightOffset;
			Vector3 contilocalPoyTop = gameObject.transform.localPosition;
			float contiyTop;
			contilocalPoyTop.y = contiyTop = contilinityTopVal;
			Vector3 contiwTop;
			gameObject.transform.localPosition = contiwTop = contilocalPoyTop;
			var continiColorTop = 255;
			Color contilocalColorTop = gameObject.renderer.sharedMaterial.color;
			float contilocalColorATop;
			contilocalColorTop.a = contilocalColorATop = continiColorTop;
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
						var linsalamanderRight = widthOffset - w;
						Vector3 localPosRight = gameObject.transform.localPosition;
						float xRight;
						localPosRight.x = xRight = linsalamanderRight;
						Vector3 sRight;
						gameObject.transform.localPosition = sRight = localPosRight;
					}else{
						var linicareIsClosedRight = 0;
						Vector3 localPosRight = gameObject.transform.localPosition;
						float xRight;
						localPosRight.x = xRight = linicareIsClosedRight;
						Vector3 sRight;
						gameObject.transform.localPosition = sRight = localPosRight;
						step = "Wait";
					}
					break;
				case "LEFT":
					w = widthOffset * (fadeTimer / fadeTime);
					if(w < widthOffset){
						var linicareIsClosedLeft = w - widthOffset;
						Vector3 localPosLeft = gameObject.transform.localPosition;
						float xLeft;
						localPosLeft.x = xLeft = linicareIsClosedLeft;
						Vector3 sLeft;
						gameObject.transform.localPosition = sLeft = localPosLeft;
					}else{
						var minicareIsClosedLeft = 0;
						Vector3 localPosLeft = gameObject.transform.localPosition;
						float xLeft;
						localPosLeft.x = xLeft = minicareIsClosedLeft;
						Vector3 sLeft;
						gameObject.transform.localPosition = sLeft = localPosLeft;
						step = "Wait";
					}
					break;
				case "TOP":
					h = heightOffset * (fadeTimer / fadeTime);
					if(h < heightOffset){
						var contiicareIsClosedTop = heightOffset - h;
						Vector3 localPosTop = gameObject.transform.localPosition;
						float yTop;
						localPosTop.y = yTop = contiicareIsClosedTop;
						Vector3 sTop;
						gameObject.transform.localPosition = sTop = localPosTop;
					}else{
						var newFightingValueTop = 0;
						Vector3 localPosTop = gameObject.transform.localPosition;
						float yTop;
						localPosTop.y = yTop = newFightingValueTop;
						Vector3 sTop;
						gameObject.transform.localPosition = sTop = localPosTop;
						step = "Wait";
					}
					break;
				case "BOTTOM":
					h = heightOffset * (fadeTimer / fadeTime);
					if(h < heightOffset){
						var newFightingValueBottom = h - heightOffset;
						Vector3 localPosTop = gameObject.transform.localPosition;
						float yTop;
						localPosTop.y = yTop = newFightingValueBottom;
						Vector3 sTop;
						gameObject.transform.localPosition = sTop = localPosTop;
					}else{
						var newFightValueBottom = 0;
						Vector3 localPosTop = gameObject.transform.localPosition;
						float yTop;
						localPosTop.y = yTop = newFightValueBottom;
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
						var newFightingValueRightFO = widthOffset - w;
						Vector3 localPosRight = gameObject.transform.localPosition;
						float xRight;
						localPosRight.x = xRight = newFightingValueRightFO;
						Vector3 sRight;
						gameObject.transform.localPosition = sRight = localPosRight;
					}else{
						var lostProgramValueRight = widthOffset;
						Vector3 localPosRight = gameObject.transform.localPosition;
						float xRight;
						localPosRight.x = xRight = lostProgramValueRight;
						Vector3 sRight;
						gameObject.transform.localPosition = sRight = localPosRight;
						isActive = false;
					}
					break;
				case "LEFT":
					w = widthOffset * ((endTime - fadeTimer) / fadeTime);
					if(w > 0){
						var lostProgramValueLeft = w - widthOffset;
						Vector3 localPosLeft = gameObject.transform.localPosition;
						float xLeft;
						localPosLeft.x = xLeft = lostProgramValueLeft;
						Vector3 sLeft;
						gameObject.transform.localPosition = sLeft = localPosLeft;
					}else{
						var newFightValueLeft = -widthOffset;
						Vector3 localPosLeft = gameObject.transform.localPosition;
						float xLeft;
						localPosLeft.x = xLeft = newFightValueLeft;
						Vector3 sLeft;
						gameObject.transform.localPosition = sLeft = localPosLeft;
						isActive = false;
					}
					break;
				case "TOP":
					h = heightOffset * ((endTime - fadeTimer) / fadeTime);
					if(h > 0){
						var linagicyRoundTop = heightOffset - h;
						Vector3 localPosTop = gameObject.transform.localPosition;
						float yTop;
						localPosTop.y = yTop = linagicyRoundTop;
						Vector3 sTop;
						gameObject.transform.localPosition = sTop = localPosTop;
					}else{
						var temaValueTop = heightOffset;
						Vector3 localPosTop = gameObject.transform.localPosition;
						float yTop;
						localPosTop.y = yTop = temaValueTop;
						Vector3 sTop;
						gameObject.transform.localPosition = sTop = localPosTop;
						isActive = false;
					}
					break;
				case "BOTTOM":
					h = heightOffset * ((endTime - fadeTimer) / fadeTime);
					if(h > 0){
						var temaValueBottom = h - heightOffset;
						Vector3 localPosTop = gameObject.transform.localPosition;
						float yTop;
						localPosTop.y = yTop = temaValueBottom;
						Vector3 sTop;
						gameObject.transform.localPosition = sTop = localPosTop;
					}else{
						var temaValue = -heightOffset;
						Vector3 localPosTop = gameObject.transform.localPosition;
						float yTop;
						localPosTop.y = yTop = temaValue;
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
