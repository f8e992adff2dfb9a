/*
 * A lever that fires once per cycle: LeverOn, while active, plays the lever animation and sound,
 * sends its own success message and each entry of callObjects, tells switchObject SetSwitch(true)
 * and goes inactive. It becomes usable again only after SetSwitch(true) or SetActiveFirst starts a
 * countdown and switchInterval seconds pass in Update.
 */
using UnityEngine;
using System.Collections.Generic;

public class GimmickLeverController : MonoBehaviour
{
	[System.Serializable]
	public class CallObject
	{
		public GameObject target;
		public string callbackGimmickEnd = string.Empty;
		public string callParam = string.Empty;
	};

	public float switchInterval = 3.0f;
	private float timer = 0.0f; // 次の作動までの待ち時間消化用
	public GameObject switchObject; // 作動に関わるボタンなどのオブジェクト。こいつが押されたりしないとこのレバーは作動しない。
	
	public GameObject lever; // 作動に関わるレバーのオブジェクト。
	public AnimationClip action; // 再生する動作のアニメーションクリップ
	public float volumeRate = 1.0f; // 効果音の出力音量のしきい値（ユーザが設定する効果音音量に比べてどの程度大きく音を再生するか

	// 成功時に呼び出される関数群
	public string callbackGimmickEnd = string.Empty;
	public string callParam = string.Empty;
	public List<CallObject> callObjects;

	public bool isActive = true;
	private bool switchOn = false;

	void LeverOn()
	{
		if(isActive){
			// スイッチ連動レバーの処理
			lever.animation.clip = action;
			lever.animation.Play();
			if(lever.audio != null){
				SoundUtility.PlaySoundByCurrentSEVolume(lever.audio, volumeRate);
			}

			// 成功時に動作する関数の検索と呼び出し
			{
				// ギミック成功時に動作する関数（自身）の検索と呼び出し
				if(callbackGimmickEnd != string.Empty) {
					// A parameter makes the receiver required; without one a missing receiver is
					// ignored.
					if(callParam != string.Empty)
						SendMessage( callbackGimmickEnd, callParam );
					else
						SendMessage( callbackGimmickEnd, SendMessageOptions.DontRequireReceiver );
				}
				// ギミック成功時に動作する関数（自身＋他オブジェクト）の検索と呼び出し
				for(int i=0; i<callObjects.Count; ++i) {
					// A null target is replaced by this object and written back into the list, so
					// later calls reuse it.
					callObjects[i].target = callObjects[i].target == null ? this.gameObject : callObjects[i].target;
					if( callObjects[i].callbackGimmickEnd != string.Empty ) {
						if( callObjects[i].callParam != string.Empty )
							callObjects[i].target.SendMessage( callObjects[i].callbackGimmickEnd, callObjects[i].callParam );
						else
							callObjects[i].target.SendMessage( callObjects[i].callbackGimmickEnd, SendMessageOptions.DontRequireReceiver );
					}
				}
			}

			switchObject.SendMessage("SetSwitch", true);
			isActive = false;
		}
	}

	private void SetActiveFirst(){
		switchOn = true;
		timer = 0.0f;
	}

	/// <summary>
	/// SetSwitch(false) cancels a pending countdown.
	/// </summary>
	private void SetSwitch(bool flag)
	{
		switchOn = flag;
		timer = 0.0f;
	}
	
	void Update () {
		if(switchOn)
		{
			timer += Time.deltaTime;
			// With the default 3 s interval the lever reactivates on the first frame after 3 s.
			if(timer > switchInterval){
				isActive = true;
				switchOn = false;
			}
		}
	}
}
