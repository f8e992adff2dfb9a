/*
 * Moves targetObject through timed segments, each with a start velocity and acceleration in local
 * or world space, optionally repeating a moving sound. A begin call starts at once or after a
 * delay counted down in Update, during which no motion is applied. After the last segment the
 * component removes itself or stops and resets to index -1.
 */
using UnityEngine;
using System;

public class GimmickObjectTransformer : MonoBehaviour
{
	[Serializable]
	public class TransformInformation {
		public float timeSpan;
		public bool isLocalTransform = true; // 移動はローカル基準か
		/// <summary>
		/// Live velocity of a segment; init resets it to speed whenever the segment starts, and
		/// updateSpeed adds accel over time.
		/// </summary>
		public Vector3 currentSpeed { get; private set; }
		public Vector3 speed = new Vector3 (0.0f, 0.0f, 0.0f);
		public Vector3 accel = new Vector3 (0.0f, 0.0f, 0.0f);

		public TransformInformation() {
			init();
		}

		public void init() {
			currentSpeed = new Vector3(this.speed.x, this.speed.y, this.speed.z);
		}

		public void updateSpeed(float time) {
			currentSpeed += this.accel * time;
		}
	}

	public bool startOnAwake = false;
	public bool suicideAfterFinish = false;
	public TransformInformation[] transforms;

	public GameObject targetObject;
	public AudioClip movingSound;
	public int movingSoundIerationCount;
	public float movingSoundIterationStep;
	public float movingSoundVolumeRate = 1.0f;

	/// <summary>
	/// -1 means no segment is running.
	/// </summary>
	private int currentIndex = -1;
	private float pastTimeAfterChangeIndex = 0.0f;
	private bool isActive = false;
	
	/// <summary>
	/// Positive only while a delayed start is pending.
	/// </summary>
	private float restTimeToBegin = -1.0f;

	private int soundPlayedCount = 0;


	
	void Start() {
		if(targetObject==null){
			targetObject=this.gameObject;
		}
		if(startOnAwake){
			_Begin_internal();
		}
	}

	void Update () {
		if(restTimeToBegin > 0.0f){
			restTimeToBegin -= Time.deltaTime;
			if(restTimeToBegin <= 0.0f){
				_Begin_internal();
			}
		}else{
			// Plays at most movingSoundIerationCount times per run, the n-th time once time in the
			// current segment reaches step times n; step 0.5 and count 3 give plays near 0, 0.5
			// and 1.0 s of a long segment.
			if( isActive && movingSound != null && movingSoundIterationStep > 0.0f
				&& movingSoundIterationStep*soundPlayedCount <= pastTimeAfterChangeIndex
				&& soundPlayedCount + 1 <= movingSoundIerationCount){

				++ soundPlayedCount;
				if(targetObject != null && targetObject.audio == null){
					targetObject.AddComponent<AudioSource>();
				}
				targetObject.audio.Stop();
				targetObject.audio.clip = movingSound;
				SoundUtility.PlaySoundByCurrentSEVolume(targetObject.audio, movingSoundVolumeRate);
			}

			
		
			if(isActive && currentIndex >= 0 && currentIndex < transforms.Length ){
				TransformInformation transform_info=transforms[currentIndex];
				if( transform_info.isLocalTransform ){
					// Position moves with the speed before it is updated, so acceleration shows
					// from the next frame.
					targetObject.transform.localPosition += transform_info.currentSpeed * Time.deltaTime;
				}else{
					targetObject.transform.position += transform_info.currentSpeed * Time.deltaTime;
				}
				transform_info.updateSpeed( Time.deltaTime );
			
			
				pastTimeAfterChangeIndex += Time.deltaTime;
				if(pastTimeAfterChangeIndex >= transform_info.timeSpan){
					currentIndex += 1;
					pastTimeAfterChangeIndex = 0.0f;
					if(currentIndex >= transforms.Length){
						if(suicideAfterFinish){
							// Destroy(this) removes only this component, not the moved object.
							Destroy(this);
						}else{
							StopTransformation();
						}
					}else{
						transforms[currentIndex].init();
					}
				}
			}
		}
	}


	public void BeginTransformation(){
		BeginTransformation(0.0f, false);
	}

	public void StopTransformation(){
		isActive = false;
		pastTimeAfterChangeIndex = 0.0f;
		currentIndex = -1;
	}

	public void BeginTransformation(float delay, bool force_begin){
		// Without force_begin, a running transformation is not restarted.
		if(!force_begin && isActive){
			return;
		}
		if(delay <= 0){
			_Begin_internal();
		}else{
			StopTransformation();
			restTimeToBegin = delay;
		}
	}

	private void _Begin_internal(){
		isActive = true;
		restTimeToBegin = -1.0f;

		pastTimeAfterChangeIndex = 0.0f;
		currentIndex = 0;
		soundPlayedCount = 0;
		if(transforms.Length >= 1){
			transforms[0].init();
		}
	}

}
