/*
 * Fades its own object's colour in or out over a settable duration and names the method the tween
 * calls when it finishes. Set the callback before starting a fade, because each tween takes the
 * current value when it begins.
 */
using UnityEngine;

public class StageUIStatusController : MonoBehaviour {

	public float _duration = 1f;
	public string callback = string.Empty;

	public void SetDuration(float duration){
		_duration = duration;
	}

	public void TweenColorFadeIn(){
		Color color = Color.white;
		color.a = 1f;
		TweenColorBegin(gameObject, _duration, color );
	}

	//fade out
	public void TweenColorFadeOut(){
		Color color = Color.white;
		color.a = 0f;
		TweenColorBegin( gameObject, _duration, color );
	}
	
	public void SetCallback(string _callback){
		callback = _callback;
	}
	
	public void TweenColorBegin(GameObject go,float duration, Color color){
		TweenColor tw = TweenColor.Begin( go,duration, color );
		tw.method = UITweener.Method.EaseInOut;
		tw.callWhenFinished = callback;
	}

	private void InitFade(){
		Color color = Color.white;
		color.a = 0f;
		TweenColorBegin(gameObject, 0f,color );
	}
	
	// Event when the tween is done playing
	void OnFadeMaskComplete ()
	{
	}
}
