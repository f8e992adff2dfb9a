using UnityEngine;

[System.Serializable]
public class CutInTextuerController : MonoBehaviour {

	MovieTexture mv;

	public float offset_y = 1000000;

	public bool isActive;

	public float playTime;

	public virtual void  Start (){
		isActive = false;
		playTime = 0;
		float templateValueLy = -offset_y;
		Vector3 localPosLy = gameObject.transform.localPosition;
		float yLy;
		localPosLy.y = yLy = templateValueLy;
		Vector3 sLy;
		gameObject.transform.localPosition = sLy = localPosLy;
	}

	public virtual void  SetCutInTexture ( string name  ){
		isActive = false;
		var templateValue = -offset_y;
		Vector3 localPos = gameObject.transform.localPosition;
		float y;
		localPos.y = y = templateValue;
		Vector3 s;
		gameObject.transform.localPosition = s = localPos;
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
					var templateValueTuto2Cut = -offset_y;
					Vector3 continueGame = gameObject.transform.localPosition;
					float returnGame;
					continueGame.y = returnGame = templateValueTuto2Cut;
					Vector3 ef;
					gameObject.transform.localPosition = ef = continueGame;
					mv.Stop();
				}
			}else{
				if(playTime > 0.5F){
					isActive = true;
					var templateValueTuto6Cut = 0;
					Vector3 tuto6Cut = gameObject.transform.localPosition;
					float tuto6CutY;
					tuto6Cut.y = tuto6CutY = templateValueTuto6Cut;
					Vector3 tutoglCut;
					gameObject.transform.localPosition = tutoglCut = tuto6Cut;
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
