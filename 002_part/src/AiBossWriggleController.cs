/*
 * Runs beside AiBossController and adds three behaviours. It asks the Player once for a
 * continue-count hint during phase 0. In a Custom phase it forces a phase shift once no
 * BossChild-tagged object remains. It also keeps a protect effect alive while the boss is
 * invincible. All checks read the boss's phase and health each frame.
 */
using UnityEngine;

[RequireComponent(typeof(AiBossController))]
public class AiBossWriggleController : MonoBehaviour
{
    private AiBossController aiBoss;
    private AI ai;
	private UnitlistManager um;
	private health health;
	public GameObject protectEffectPrefab;
	GameObject protectEffect;
    private float timer;  
	private float phase1Timer = -1f;
    public float delayTimeToShowHintForPhase1 = 5f; // ヒント表示の遅延時間
    private bool alreadyShowHint = false; // ヒント表示の有無
	public TextAsset[] hintMessagesForPhase1_withContinueCount; // ゲーム内容を忘れてしまったプレイヤーが対応できる内容及びコンティニュー回数に応じたヒント文言
	
	void Start()
	{   
		this.health = GetComponent("health") as health;
        aiBoss = GetComponent("AiBossController") as AiBossController;
        ai = GetComponent("AI") as AI;  
        timer = 0;
	}


	private void SetContinueCountOnCurrentScene(int continueCount) {
		TextAsset hintMessage = null;
		// Picks the hint by continue count; a count at or beyond the array length shows nothing,
		// for example a count of 3 with 3 hints.
		if (continueCount < hintMessagesForPhase1_withContinueCount.Length) {
			hintMessage = hintMessagesForPhase1_withContinueCount[continueCount];
		}
		
		if (hintMessage != null) {
			GameObject messageArea = GameObject.Find("MessageArea");
			if (messageArea != null) {
				messageArea.SendMessage("PushMessageFromJSON", hintMessage.text);
			}
		}
	}
	
    void Update()
    {   
        // 一定時間後にハマっていてもゲームメッセージを表示する
        if(timer > 1f && ai.isActive ()) {
            // 既に表示していないこと、フェイズ1であることの確認   
	        if (aiBoss.GetPhase() == 0 && alreadyShowHint == false) {
				// A negative value means the countdown has not started, so the first qualifying
				// frame loads the delay. The countdown only advances on frames after the first
				// second while the AI is active and the boss is in phase 0.
				if (phase1Timer < 0.0f) {
					phase1Timer = delayTimeToShowHintForPhase1;
				} else {
					phase1Timer -= Time.deltaTime;
				}
				if ((!(phase1Timer > 0.0f))) {
					GameObject player = GameObject.Find("Player");

					player.SendMessage("PassContinueCountOnCurrentSceneToCallback", this);

					alreadyShowHint = true;
					phase1Timer = 0.0f;
				}
	        }
		}
	
		if (aiBoss.GetPhase () < aiBoss.phases.Count) {
			if (aiBoss.phases [aiBoss.GetPhase ()].phaseType == AiBossController.BossPhaseType.Custom) {
			
				// Custom phases end when every tagged child is gone, through the boss's
				// force-shift flag.
				GameObject bossChild = GameObject.FindGameObjectWithTag ("BossChild");
				if (bossChild == null) {
					aiBoss.SetForcePhaseShift ();
				}
			}
		}

		if (health.invincible) {
			if (protectEffect == null) {
				// Spawned at the world origin, once per invincible stretch.
				protectEffect = Instantiate (protectEffectPrefab, Vector3.zero, Quaternion.identity) as  GameObject;
			}
		} else {
			if (protectEffect) {
				Destroy (protectEffect);
			}
		}


        timer += Time.deltaTime;       
    }
}
