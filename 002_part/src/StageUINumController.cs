/*
 * Shows a two-digit number by fading in the tagged sprites named for its ones and tens digits and
 * fading out every other sprite with the same tag. The sprites are found by tag when it wakes.
 * Later calls only act when the truncated value differs from the last one.
 */
using UnityEngine;

public class StageUINumController : MonoBehaviour {

	private GameObject[] num_sprites;
	private int prev_num=0;
	public string Tag;

	private string prefix = "num";//i.e. num00, num10.. 

	void Awake(){
		initSprites();
	}


	private void initSprites(){
		num_sprites = GameObject.FindGameObjectsWithTag(Tag);
		// Splits the number with remainder and integer division: 47 gives ones digit 7 and tens
		// digit 4.
		int ones = prev_num % 10;
		int tens = prev_num / 10;
		string ones_name = prefix + ones.ToString();
		string tens_name = prefix + tens.ToString() + "0";
		
		foreach(GameObject num_sprite in num_sprites){
			if(num_sprite.name.CompareTo(ones_name) == 0){
				TweenColorFadeIn(num_sprite);
			}else if(num_sprite.name.CompareTo(tens_name) == 0){
				TweenColorFadeIn(num_sprite);
			}else{
				TweenColorInit(num_sprite);
			}
		}
	}
	
	private void UpdateNum(float _num){
		if(num_sprites == null){
			initSprites();
		}
		
		int num = (int)_num;
		int ones = num % 10;
		int tens = num / 10;
		
		string ones_name = prefix + ones.ToString();
		// For 47 the names compared are num7 and num40.
		string tens_name = prefix + tens.ToString() + "0";
		
		// An unchanged value starts no tweens, so repeated calls leave the sprites as they are.
		if(prev_num != num){
			prev_num = num;
			foreach(GameObject num_sprite in num_sprites){
				if(num_sprite.name.CompareTo(ones_name) == 0){
					TweenColorFadeIn(num_sprite);
				}else if(num_sprite.name.CompareTo(tens_name) == 0){
					TweenColorFadeIn(num_sprite);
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
		TweenColorBegin(go, 0.2f,color );
	}
	
	//fade out
	public void TweenColorFadeOut(GameObject go){
		Color color = Color.white;
		color.a = 0f;
		TweenColorBegin(go, 0.2f,color );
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
