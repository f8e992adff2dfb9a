/*
 * Releases rock when an object named targetName enters the trigger, then plays a rolling sound
 * and, once this object drops below removeHeight, fades the rock out and destroys GimmickRoot.
 */
using UnityEngine;

public class GimmickRockController : MonoBehaviour
{
	public GameObject GimmickRoot;
	public GameObject rock;

	public string targetName = "Player";
	public float InitPushPower = 10.0f;
	public Vector3 pushDir;
	public float removeHeight = 110.0f;
	public float fadeOutTime = 5.0f;
	
	public bool audioOn;
	public Vector3 prebPos;
	
	private float fadeTimer = 0.0f;

	void OnTriggerEnter( Collider other ){
		if(other.gameObject.name == targetName ){
			rock.rigidbody.constraints = RigidbodyConstraints.None;
			rock.rigidbody.velocity = pushDir * InitPushPower;
			rock.rigidbody.useGravity = true;

			audioOn = true;
			prebPos = transform.position;
		}
	}

	void Update(){
		// prebPos is set only at release, so the rolling sound plays while this object is at least
		// 2 units from where it was triggered.
		if(audioOn){
			
			// 転がる音
			if(Vector3.Distance(prebPos, transform.position) < 2.0f){
				if(audio.isPlaying){
					audio.Stop ();
				}
			}else{
				if(!audio.isPlaying){
                    SoundUtility.PlaySoundByCurrentSEVolume(this.audio);
				}
			}
			
			// 消滅演出
			if(transform.position.y < removeHeight){
				if(fadeTimer == 0){
					iTween.FadeTo (rock, 0.0f, fadeOutTime);
				}
				fadeTimer += Time.deltaTime;
				if(fadeTimer > fadeOutTime){
					Destroy(GimmickRoot);
				}
			}
		}
	}
}
