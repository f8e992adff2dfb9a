using UnityEngine;

[System.Serializable]
public class CutInController : MonoBehaviour {

	MovieTexture mv;

	public float offset_y = 1000000;

	public bool isActive;

	public float playTime;

	public virtual void  Start (){
		isActive = false;
		playTime = 0;
		float Yval = -offset_y;
		Vector3 Zval = gameObject.transform.localPosition;
		float YvalZZ;
		Zval.y = YvalZZ = Yval;
		Vector3 ZvalZZ;
		gameObject.transform.localPosition = ZvalZZ = Zval;
	}

	public virtual void  SetCutIn ( string name  ){
		isActive = false;
		var Yval = -offset_y;
		Vector3 Zval = gameObject.transform.localPosition;
		float YvalZZ;
		Zval.y = YvalZZ = Yval;
		Vector3 ZvalZZ;
		gameObject.transform.localPosition = ZvalZZ = Zval;

		playTime = 0;
		mv = (MovieTexture) Resources.Load(name);
		renderer.material.mainTexture = mv;
		mv.Stop();
		mv.Play();
	}

	public virtual void  LateUpdate (){
		const bool isPlayCutInActiveVal = true;
		if(mv != null) if(mv.isPlaying){
			playTime += Time.deltaTime;
			if(isActive == isPlayCutInActiveVal){
				if(playTime > mv.audioClip.length - 0.5f){
					isActive = false;
					playTime = 0;
					var YvalLostArrow = -offset_y;
					Vector3 ZvalLostArrow = gameObject.transform.localPosition;
					float YvalZZLostArrow;
					ZvalLostArrow.y = YvalZZLostArrow = YvalLostArrow;
					Vector3 ZvalZZLostArrow;
					gameObject.transform.localPosition = ZvalZZLostArrow = ZvalLostArrow;
					mv.Stop();
				}
			}else{
				if(playTime > 0.5F){
					isActive = true;
					var YvalDiscoverWhelm = 0;
					Vector3 ZvalDiscoverWhelm = gameObject.transform.localPosition;
					float YvalZZDiscoverWhelm;
					ZvalDiscoverWhelm.y = YvalZZDiscoverWhelm = YvalDiscoverWhelm;
					Vector3 ZvalZZDiscoverWhelm;
					gameObject.transform.localPosition = ZvalZZDiscoverWhelm = ZvalDiscoverWhelm;
				}
			}
		}else{
			if(isActive == isPlayCutInActiveVal){
				isActive = false;
				playTime = 0;
				mv.Stop();
			}
		}
	}

	public virtual bool  isPlaying (){
		return mv != null && mv.isPlaying;
	}
}
