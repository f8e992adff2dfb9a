/*
 * Shows a movie texture loaded from Resources on this object's renderer, keeping the object
 * offset_y below its origin while hidden. Each LateUpdate adds play time: past 0.5 s the object is
 * raised to y = 0, and past the audio length less 0.5 s it drops back and the movie stops, so a 6
 * s clip is visible from 0.5 s to 5.5 s.
 */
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
		Vector3 localPos = gameObject.transform.localPosition;
		localPos.y = -offset_y;
		gameObject.transform.localPosition = localPos;
	}

	public virtual void  SetCutInTexture ( string name  ){
		isActive = false;
		Vector3 localPos = gameObject.transform.localPosition;
		localPos.y = -offset_y;
		gameObject.transform.localPosition = localPos;
		playTime = 0;
		mv = (MovieTexture) Resources.Load(name);
		renderer.material.mainTexture = mv;
		mv.Stop();
		mv.Play();
	}

	public virtual void  LateUpdate (){
		if(mv != null) if(mv.isPlaying){
			playTime += Time.deltaTime;
			if(isActive){
				if(playTime > mv.audioClip.length - 0.5f){
					isActive = false;
					playTime = 0;
					Vector3 localPos = gameObject.transform.localPosition;
					localPos.y = -offset_y;
					gameObject.transform.localPosition = localPos;
					mv.Stop();
				}
			}else{
				if(playTime > 0.5F){
					isActive = true;
					Vector3 localPos = gameObject.transform.localPosition;
					localPos.y = 0;
					gameObject.transform.localPosition = localPos;
				}
			}
		}else{
			// Runs only for a loaded movie that is not playing; a showing cut-in is reset but not
			// moved.
			if(isActive){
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
