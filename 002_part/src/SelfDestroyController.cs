/*
 * Destroys its GameObject destroyTime seconds after it starts updating, or on the first frame
 * after it touches an object tagged collisionTag when isCollisionDestroy is set. It can also fade
 * out its audio first.
 */
using UnityEngine;

public class SelfDestroyController : MonoBehaviour {
	
	float timer = 0.0f;
			
	public float destroyTime = 5.0f;
	public bool isCollisionDestroy;
	private bool isCollision;
	public string collisionTag;
	
	public bool fadeoutSoundBeforeDestroy;
	public float fadeoutTime = 0.5f;
	
	// Update is called once per frame
	void Update () {
		timer += Time.deltaTime;
		
		// e.g. destroyTime 5 and fadeoutTime 0.5 start the fade after 4.5 s; clearing the flag
		// makes it start once.
		if (fadeoutSoundBeforeDestroy && timer > destroyTime - fadeoutTime) {
			SoundUtility.StartFadeoutFromCurrentVolume(audio, fadeoutTime);
			fadeoutSoundBeforeDestroy = false;
		}
		
		if (timer > destroyTime) {
			Destroy(gameObject);	// 自身を消す
		}
		
		if (isCollisionDestroy && isCollision) {
			Destroy(gameObject);
		}
	}
	
	void OnTriggerEnter(Collider other) {
		SetCollision(other.gameObject);	
	}
	
	void OnCollisionEnter(Collision collision) {
		SetCollision(collision.gameObject);
	}
	
	void SetCollision(GameObject go) {
		// The hit is recorded even when isCollisionDestroy is false; it has an effect only when
		// that flag is set.
		if (go.tag == collisionTag) {
			isCollision = true;	
		}	
	}
}
