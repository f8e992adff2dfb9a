/*
 * Moves this object around a loop of target points: it lerps from targets[phase] to the next
 * point, snaps there and waits waitTime, then resumes with the moving sound, which is stopped
 * during each wait.
 */
using UnityEngine;

public class GimmickFloatController : MonoBehaviour {
	public GameObject[] targets;
	private float timer;
	public float speed = 1.0f;
	public int phase = 0;
	public float waitTime = 0.0f;
	public bool isWait = false;
	public bool isMove = true;
	public AudioClip movingSound;
	public float volume = 1.0f;
	public bool loopSound = true;

	void Update()
	{
		if(isMove){
			timer += Time.deltaTime;
			
			if(isWait){
				if(waitTime < timer){
					isWait = false;
					timer = 0;
					if( audio != null && movingSound != null){
						audio.loop = loopSound;
	                    audio.clip = movingSound;
	                    SoundUtility.PlaySoundByCurrentSEVolume(audio, volume);
					}
				}
				return;
			}
	
			// Lerp clamps at 1, so with speed 1 each leg takes one second whatever its length; the
			// 0.05 check then snaps to the point.
			this.gameObject.transform.position = Vector3.Lerp (targets[phase].transform.position, 
			                                                   targets[(phase + 1) % targets.Length].transform.position,
			                                                  timer * speed);
	
			if(Vector3.Distance ( this.gameObject.transform.position, targets[(phase + 1) % targets.Length].transform.position ) < 0.05 ){
				// Wraps to 0 after the last point, closing the loop.
				phase = (phase + 1) % targets.Length;
				this.gameObject.transform.position = targets[phase].transform.position;
				timer = 0.0f;
				isWait = true;
				if( audio != null && movingSound != null){
	                audio.Stop();
				}
			}
		}
	}

	public void SetMove()
	{
		this.isMove = true;
	}
}
