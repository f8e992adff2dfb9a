/*
 * Acts as a plate for objects named Slave(Clone): it tracks which of them are on it, sends them
 * SetPersonalActive false while they stay and true when they leave, and flips an on or off state
 * once the slave list has met or missed activateCount for longer than activateTime. On each flip
 * it moves the GimmickElevatorHeightController on the same object to phase 1 or 0 and sends the
 * matching callback.
 */
using UnityEngine;
using System.Collections.Generic;

public class GimmickButtonController : MonoBehaviour {
	public int activateCount = 5; // ギミック作動に必要なスレイブの個数
	private float activateTime = 0.5f; // ボタン作動が継続しなければならない時間

	[System.Serializable]
	public class SendMessegeAction {
		public GameObject target;
		public string func = "functionName";
		public string param = string.Empty;
	}

	public SendMessegeAction onCallback;
	public SendMessegeAction offCallback;

	private bool isActive; // 現在の作動状態
	private int count; // 現在乗っているスレイブの個数
	private float timer;
	/// <summary>
	/// The list, not count, decides activation; Contains checks keep a slave seen by both Enter and
	/// Stay from being counted twice.
	/// </summary>
	private List<GameObject> slaves = new List<GameObject>();

	private GimmickElevatorHeightController heightCtrl;

	// Use this for initialization
	void Start () {
		heightCtrl = (GimmickElevatorHeightController)GetComponent("GimmickElevatorHeightController");
	}

	// 乗ったとき
	void OnTriggerEnter(Collider other) {
		if(other.gameObject.name == "Slave(Clone)" ){
			other.gameObject.SendMessage("SetPersonalActive", false);
			count++;
			if(!slaves.Contains(other.gameObject)){
				slaves.Add(other.gameObject);
			}
		}
	}

	void OnTriggerStay(Collider other){
		if(other.gameObject.name == "Slave(Clone)" ){
			other.gameObject.SendMessage("SetPersonalActive", false);
			if(!slaves.Contains(other.gameObject)){
				slaves.Add(other.gameObject);
			}
		}
	}

	// 降りたとき
	void OnTriggerExit(Collider other) {
		if(other.gameObject.name == "Slave(Clone)" ){
			other.gameObject.SendMessage("SetPersonalActive", true);
			count--;
			if(count < 0)
				count = 0;
			if(slaves.Contains(other.gameObject)){
				slaves.Remove(other.gameObject);
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		// スレイブリストのおかたづけ
		if(slaves != null && slaves.Count > 0){
			// Entries whose objects were destroyed compare equal to null; i is stepped back after
			// RemoveAt so the next element is not skipped.
			for(int i = 0; i < slaves.Count; ++i){
				if(slaves[i] == null){
					slaves.RemoveAt(i);
					i--;
				}
			}
		}

		// The state changes only after the condition holds for more than 0.5 s without a break;
		// with activateCount 5, a slave leaving for 0.3 s resets timer and the plate stays on.
		if(!isActive){
			// オフ状態の場合はチェック
			if(slaves.Count >= activateCount){
				// スレイブの個数条件が満たされ、一定時間経過で作動状態をonにする
				timer += Time.deltaTime;
				if(timer > activateTime){
					isActive = true;
					timer = 0;
					heightCtrl.SetShiftForce( 1 );
					SendMessageFunc(onCallback);
				}
			}else{
				timer = 0;
			}
		}else{
			if(slaves.Count < activateCount){
				// オン状態の場合。スレイブの個数条件が満たされなくなり、一定時間経過で作動状態をoffにする
				timer += Time.deltaTime;
				if(timer > activateTime){
					isActive = false;
					timer = 0;
					heightCtrl.SetShiftForce( 0 );
					SendMessageFunc(offCallback);
				}
			}else{
				timer = 0;
			}
		}
	}

	void SendMessageFunc(SendMessegeAction sma){
		if(sma != null){
            // With a parameter the receiver is required; without one a missing receiver is
            // ignored.
            if (sma.param != string.Empty)
            {
                sma.target.SendMessage(sma.func, sma.param);
            }
            else
            {
				sma.target.SendMessage(sma.func, SendMessageOptions.DontRequireReceiver);
            }
		}
	}
}
