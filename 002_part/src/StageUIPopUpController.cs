/*
 * Shows named pop-up sprites for a limited time. Starting one resets its timer and fades it in.
 * Except for the one named LvUp, it is also sent SetObjectEffect with "popup". Each frame, the
 * timers of displayed sprites grow by the frame time, and a sprite fades out once its timer passes
 * wait_time. The isDisplay and times arrays run parallel to sprites and are sized to it in Awake
 * when the list is not empty.
 */
using UnityEngine;

public class StageUIPopUpController : MonoBehaviour {
	public GameObject[] sprites;
	public bool[] isDisplay;
	public float[] times;
	public float fade_in_time = 0.2f;
	public float wait_time = 1f;
	public float fade_out_time = 0.5f;
		
		
	void Awake(){
		if(sprites.Length > 0){
			isDisplay = new bool[sprites.Length];
			times = new float[sprites.Length];
			int i=0;
			foreach(GameObject sprite in sprites){
				times[i] = 0f;
				isDisplay[i] = false;
				TweenColorInit(sprite);
				i++;
			}
		}
	}

	void Update(){
		EndPopUp();	
	}
		
		
	public void ResetAllPopUp(){
		foreach(GameObject sprite in sprites){
			if(! sprite.name.Equals("LvUp")){
				sprite.SendMessage("ResetObjectEffect", "popup" );
			}
			TweenColorInit(sprite);
		}
		
	}
	/// <summary>
	/// Every sprite with the given name is started, so duplicates all show; the index i keeps the
	/// parallel arrays in step.
	/// </summary>
	public void StartPopUp(string name){
			int i=0;
			foreach(GameObject sprite in sprites){
					if(sprite.name == name){
							//init
							times[i]=0f;
							isDisplay[i]=true;
							TweenColorFadeIn(sprite);
							//send message to  scale object
							if(! sprite.name.Equals("LvUp")){
								sprite.SendMessage("SetObjectEffect", "popup" );
							}
					}
					i++;
		 	}
	}
	
	public void EndPopUp(){
		int i=0;
		foreach(bool disp in isDisplay){
				if(disp){
					times[i]+=Time.deltaTime;
					// With wait_time 1, a sprite stays up for just over one second of frame time
					// after StartPopUp, counted from the start of its fade-in.
					if(times[i] > wait_time){
						//set invisible
						isDisplay[i]=false;
						times[i] = 0f;
						TweenColorFadeOut(sprites[i]);
					}
					
				}
				i++;
		}
		
	}
		
		
	//fade in
	public void TweenColorFadeIn(GameObject go){
		Color color = Color.white;
		color.a = 1f;
		TweenColorBegin(go, fade_in_time,color );
	}
	
	//fade out
	public void TweenColorFadeOut(GameObject go){
		Color color = Color.white;
		color.a = 0f;
		TweenColorBegin(go, fade_out_time,color );
	}
	//init
	public void TweenColorInit(GameObject go){
		Color color = Color.white;
		color.a = 0f;
		TweenColorBegin(go, 0f,color );
	}
	
	public void TweenColorBegin(GameObject go,float duration, Color color){
		TweenColor tw = TweenColor.Begin( go,duration, color );
		tw.method = UITweener.Method.EaseInOut;
		tw.callWhenFinished = "OnFadeMaskComplete";
	}
	
	// Event when the tween is done playing
	public void OnFadeMaskComplete ()
	{
		EndPopUp();
	}
}
