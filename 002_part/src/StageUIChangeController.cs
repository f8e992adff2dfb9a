/*
 * Fades tagged formation sprites so that only the one named with the prefix plus the current
 * number is visible. The sprites are collected by tag on first use. At that point the matching
 * sprite fades in and the others are made transparent at once. Later number changes fade the match
 * to full alpha and the rest out. A preview number fades its match only to half alpha. Every fade
 * goes through one helper that starts an eased colour tween on the object.
 */
using UnityEngine;

public class StageUIChangeController : MonoBehaviour {

	private GameObject[] num_sprites;
	private int prev_num;
	public string prefix = "stage_ui_fromation_";
	public string Tag = "StageUIFormation";
	public float _duration = 0.2f;

	private int pre_num;
	private bool isPreview;

	public void SetDuration(float duration){
		_duration = duration;
	}


	// Use this for initialization
	void Start () {
		InitSprite();
	}
	
	private void InitSprite(){
		if(num_sprites == null){
			num_sprites = GameObject.FindGameObjectsWithTag(Tag);
			// Example: prefix "stage_ui_fromation_" and prev_num 3 select the sprite named
			// stage_ui_fromation_3.
			string formation_name = prefix + prev_num.ToString();
				
			foreach(GameObject num_sprite in num_sprites){
				if(num_sprite.name.CompareTo(formation_name) == 0){
					TweenColorFadeIn(num_sprite);
				}else{
					TweenColorInit(num_sprite);
				}
			}
		}
	}
		
	private void UpdateNum(float _num){
		InitSprite();
		
		// The float is truncated, so 2.9 selects the sprite for 2.
		int num = (int)_num;
		string formation_name = prefix + num.ToString();
		// After a preview (PreUpdateNum) the fades run again even for an unchanged number, which
		// clears the preview.
		if(prev_num != num || isPreview){
			prev_num = num;
			isPreview = false;

			foreach(GameObject num_sprite in num_sprites){
				if(num_sprite.name.CompareTo(formation_name) == 0){
					TweenColorFadeIn(num_sprite);
				}else{
					TweenColorFadeOut(num_sprite);
				}
			}
		}
	}
	private void PreUpdateNum(float _num){
		int num = (int)_num;
		string formation_name = prefix + num.ToString();
		if(pre_num != num){
			pre_num = num;
			isPreview = true;
			
			foreach(GameObject num_sprite in num_sprites){
				if(num_sprite.name.CompareTo(formation_name) == 0){
					TweenColorFadeInHalf(num_sprite);
				}else{
					TweenColorFadeOut(num_sprite);
				}
			}
		}
	}
	//fade in
	public void TweenColorFadeIn(GameObject go){
		Color color = Color.white;
		color.a = 1f;
		TweenColorBegin(go, _duration,color );
	}
	//fade in half
	public void TweenColorFadeInHalf(GameObject go){
		Color color = Color.white;
		color.a = 0.5f;
		TweenColorBegin(go, _duration,color );
	}
	
	//fade out
	public void TweenColorFadeOut(GameObject go){
		Color color = Color.white;
		color.a = 0f;
		TweenColorBegin(go, _duration,color );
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
	void OnFadeMaskComplete ()
	{
		Debug.Log( "Mask Faded" );
	}
}
