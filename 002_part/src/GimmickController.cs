/*
 * Waits until every object in gimmickTargets has been destroyed, then plays an animation,
 * optionally fades meshObject out and destroys itself, and once audioStartTime passes plays its
 * sound and enables a follow-up object.
 */
using UnityEngine;

public class GimmickController : MonoBehaviour {
	public GameObject[] gimmickTargets;
	private bool isGimmickEnd;

	private float animationTimer = 0.0f;
	public string animetionName = "FenceFall";
	public float animationTime = 2.0f;

	public bool isFadeOut = true;
	public GameObject meshObject;
	public float fadeOutTime = 1.0f;
	private float fadeOutTimer = 0.0f;

	public bool audioOn;
	public float audioStartTime;

	public GameObject enableWhenAnimationFinished;

	void Update () {
		// ギミック開始待ちの場合
		if(!isGimmickEnd){
			// ギミックターゲット配列にセットされたすべてのオブジェクトが破棄された場合、ギミック開始
			int count=0;
			foreach(GameObject target in gimmickTargets){
				if(target == null){
					count++;
				}
			}
			// An empty array matches on the first frame.
			if(count == gimmickTargets.Length){
				isGimmickEnd = true;
			}
		}else{
			// ギミック開始後の動作
			
			// ギミック作動演出
			if(animationTimer == 0.0f && animetionName != string.Empty){
                // animationTimer is zero only on the first frame after the start, so the animation
                // is played once and held on its last frame by ClampForever.
                if (this.animation != null)
                {
					this.animation.wrapMode = WrapMode.ClampForever;
					this.animation.Play (animetionName);
                }
			}else if(isFadeOut && animationTimer > animationTime){
				// The fade starts once; destruction follows when fadeOutTimer exceeds fadeOutTime,
				// e.g. about 1 s after the fade began.
				if(fadeOutTimer == 0){
					iTween.FadeTo ( meshObject, 0.0f, fadeOutTime);
				}else if(fadeOutTimer > fadeOutTime){
					Destroy(this.gameObject);
				}
				fadeOutTimer += Time.deltaTime;
			}
			
			animationTimer += Time.deltaTime;
			
			// 音源を鳴らす。必要に応じて新しくギミックオブジェクトを表示する。
			if(!audioOn &&  animationTimer > audioStartTime){
                if (this.audio != null) SoundUtility.PlaySoundByCurrentSEVolume(this.audio);
				
				audioOn = true;
				if(enableWhenAnimationFinished != null){
					enableWhenAnimationFinished.SetActiveRecursively(true);					
				}
			}
		}
	}
}
