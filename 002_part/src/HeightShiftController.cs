/*
 * Moves target vertically to a requested height: SetHeightShift or its string form records the
 * current position and a goal with the same x and z, and Update lerps between them with a moving
 * sound, then plays an end sound on arrival. Subclasses share height, isShift, timer and both
 * points.
 */
using UnityEngine;

public class HeightShiftController : MonoBehaviour
{
	public GameObject target; // 対象のオブジェクト

	public float speed = 1.0f; // 移動の速さ
	public AudioClip sound; // 移動中の効果音
	public float soundVolume = 1.0f;
	public bool soundLoop = true;

	public AudioClip endShiftSound; // 移動達了時の効果音
	public float endShiftSoundVolume = 1.0f;
	public bool endShiftSoundLoop;

	// 高さの差を計算するための情報
	protected float height;
	protected bool isShift;
	protected float timer;


	// 高低差の差分を決める２点
	protected Vector3 fromPoint;
	protected Vector3 toPoint;

	
	void Start()
	{
		if(target == null)
			target = gameObject;
	}
	
	public void SetHeightShift (float h) // 高さを変化させる
	{
		this.height = h;

		timer = 0.0f;

		// モデルの位置決め
		fromPoint = target.transform.position;
		// A call during movement restarts from wherever the target is now.
		toPoint = new Vector3(target.transform.position.x, height, target.transform.position.z);

		// ターゲットは上昇中フラグをたてる
		isShift=true;
		
		PlaySettingSound();
	}
	
	public void SetHeightShiftByString (string h) // 高さを変化させる
	{
		// float.Parse throws on text that is not a number.
		this.height = float.Parse (h);
		
		timer = 0.0f;
		
		// モデルの位置決め
		fromPoint = target.transform.position;
		toPoint = new Vector3(target.transform.position.x, height, target.transform.position.z);
		
		// ターゲットは上昇中フラグをたてる
		isShift=true;
		
		PlaySettingSound();
	}

	protected void PlaySettingSound(){
		// サウンドが設定されていたら、サウンドを鳴らす
		if (this.audio != null && sound != null) {
			this.audio.clip=sound;
			this.audio.loop = soundLoop;
            SoundUtility.PlaySoundByCurrentSEVolume(this.audio, soundVolume);
		}
	}

	protected void StopSettingSound(){
		// サウンドが設定されていたら、サウンドを止める
		if (this.audio != null && sound != null)
		{
			// Fades only while the moving sound is still the assigned clip, so another clip set
			// meanwhile is left alone.
			if (this.audio.clip == sound)
			{
				SoundUtility.StartFadeoutFromCurrentVolume(this.audio, 1.0f);
			}
		}
	}

	void Update()
	{
		// 高さの変化中の場合
		if(isShift){
			// Lerp clamps t at 1, so a move takes 1/speed seconds: speed 0.5 takes 2 s.
			timer += Time.deltaTime;
			
			// 現在のモデルの位置の値から移動をかける
			target.transform.position = Vector3.Lerp (fromPoint, toPoint, timer * speed);
			
			// 目標地点に着いたとき
			if( Vector3.Distance ( target.transform.position, toPoint ) < 0.1 ){
				isShift = false;
				StopSettingSound();
				/// Moving END !
				if( audio != null && endShiftSound != null){
					audio.clip = endShiftSound;
					audio.loop = endShiftSoundLoop;
					SoundUtility.PlaySoundByCurrentSEVolume(this.audio, endShiftSoundVolume);
				}
			}
		}
	}
}
