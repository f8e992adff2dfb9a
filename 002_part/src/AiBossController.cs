/*
 * Drives a boss through a list of phases. Each frame Update skips while the AI is inactive, then
 * UpdateCommon handles death, advances the phase timer and asks isShiftFhase whether the current
 * phase has ended; on a shift it sends the end effect and calls ResetPhase. While the boss is
 * alive, StaticAction loops: move to the phase's next action point, cast one or more times, wait,
 * then move again. These methods share the phase index, the trial count, the timers and the
 * isStart/isMove/isSpell flags.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class AiBossController : MonoBehaviour
{
	public enum AnimationStatus
	{
		IDLE = 0,
		SPELL = 1,
		KICKBACK = 2,
		RUN = 3,
		DEAD = 4,
		ATTACK_STAND = 5,
		ATTACK_MOVE = 6,
	}
	public enum BossActionType
	{
		STATIC,
		DYNAMIC,
	}
	/// <summary>
	/// Selects which extra end test isShiftFhase applies: Trial counts move cycles, TimeLimit uses
	/// the phase timer, and Custom relies on an outside SetForcePhaseShift call. The damage test
	/// applies to every type.
	/// </summary>
	public enum BossPhaseType
	{
		TotalDamage = 0,
		TimeLimit = 1,
		Trial = 2,
		Custom = 3,
	}
	public enum BossTargetAimType
	{
		None,
		OnlyFirst,
		EveryTime,
	}
	[Serializable]
	public class BossPhaseObject
	{
		public string spellName;
		public BossActionType actionType;
		public BossPhaseType phaseType;
		public float spellInterval = 5;
		public int intervalSpellingMaxCount = 1;
		public float moveWaitTime = 5;

		public BossTargetAimType aim;
		public GameObject[] actionPoints;

		public int trial = 1;
		/// <summary>
		/// Compared with the total damage taken since full health (maxhealth minus current health),
		/// not the damage dealt within this phase, so later phases need larger limits.
		/// </summary>
		public int damageLimit = 1000;
		public float timeLimit = 120;
		public bool invincible;
		public string phaseEndEffectName;

		public AudioClip phaseChangeClip;
		public float changeClipVolumeRate = 1;

		public string spellImageName = string.Empty;//スペルエフェクト
	}

    public AiBossController.AnimationStatus animationStatus;
	public AnimationClip idle;
	public AnimationClip run;
	public AnimationClip spell;
	public AnimationClip kickback;
	public AnimationClip dead;
	public AnimationClip attackStand;
	public AnimationClip attackMove;

	public List<BossPhaseObject> phases;//フェイズ毎の行動

	protected GameObject player;
	protected health health;
	protected AI ai;
	protected int phase;//現フェイズ
	private GameObject actionTarget;
	private int actionPointIndex;

	private bool isStart;//行動中判定(視認状態の最初)
	protected bool isMove;//移動中判定
	protected bool isSpell;//イベントスペル判定
	private Vector3 fromPoint;
	private float moveTimer;

	public float runSpeed = 5f;
	public float damping = 4;
	protected bool isPhaseShift = true;
	private float stopDist = 0.1f;
    private float spellTimer;

	private int nextPhaseDamage;
	private float timeLimit;
	private float timer;
	private int trial;//トライ回数
	private int intervalSpellingCount;

	private bool isClear;

	//Debug
	private bool isForcePhaseShift;

	private GameObject spellSprite;
	private UISprite uis;

	private void Start()
    {
		InitAiBoss();
	}

	private void Update ()
	{
		if (IsSkipUpdate ()) {
			return;		
		}
        
		if (UpdateCommon ()) {
			//配置型行動を更新
			StaticAction();
		}
	}

	public void SetForcePhaseShift() {
		isForcePhaseShift = true;
	}

	public int GetPhase() {
		return phase;
	}

	/// <summary>
	/// 行動パターンの初期化
	/// </summary>
	protected void InitAiBoss()
	{
		player = GameObject.Find("Player");
		health = GetComponent<health>();
		ai = GetComponent<AI>();
		// ResetPhase indexes phases[0] and uses health, so the phase list must not be empty and
		// health must be fetched first.
		ResetPhase();	
		spellSprite = GameObject.Find("SpellSprite");
		if (spellSprite != null) {
			uis = (UISprite)spellSprite.GetComponent ("UISprite");
		}
	}

	/// <summary>
	/// スキップ判定
	/// </summary>
	/// <returns>true ... スキップ</returns>
	protected bool IsSkipUpdate()
    {
		if (!ai.isActive()) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// スペルの設定
	/// </summary>
	protected void SetSpell()
	{
		this.spellTimer = 0f;
		this.isSpell = true;
		// Counted even when spellName is empty, so an empty name still uses up a cast with no
		// animation or effect.
		intervalSpellingCount ++;
		if (!phases [phase].spellName.Equals (string.Empty)) {
			this.PlaySpell();
			this.animationStatus = AiBossController.AnimationStatus.SPELL;
			SendMessage ("SetCustomObject", phases [phase].spellName);
			if (spellSprite != null) {
				if (phases [phase].spellImageName != string.Empty) {
					uis.spriteName = phases [phase].spellImageName;
					TweenColor.Begin (spellSprite, 1f, Color.white);
				}
			}
		}
	}

	/// <summary>
	/// 攻撃後の復帰状態処理設定
	/// </summary>
	protected void SetRun()
    {
		this.isSpell = false;
		this.isStart = true;
		trial++;
	}

	/// <summary>
	/// フェイズ変更判定
	/// </summary>
	/// <returns></returns>
	protected bool isShiftFhase()
	{		
		// On the last phase no condition can end it, so the boss stays there until it dies.
		if (phases.Count-1 <= phase) {//これ以上変更がない
			return false;
		}

		//ダメージチェック
		if (health.maxhealth - health.GetCurrenthealth () >= phases [phase].damageLimit) {
			return true;
		}
			
		//トライ回数
		if (phases [phase].phaseType == BossPhaseType.Trial) {
			if (trial >= phases [phase].trial) {
				return true;
			}
		}
		//タイマー
		if (phases [phase].phaseType == BossPhaseType.TimeLimit) {			
			if (timer > phases [phase].timeLimit) {
				return true;
			}
		}

		if (isForcePhaseShift) {
			isForcePhaseShift = false;
			return true;
		}
		return false;
	}

	/// <summary>
	/// フェイズを初期化する
	/// </summary>
	protected void ResetPhase()
    {
		// SetRun increments trial, so trial is zeroed after it. SetRun also sets isStart, so the
		// new phase begins by moving to its first action point.
		this.SetRun();
		this.actionPointIndex = 0;

		UnitlistManager um;

		// The registry changes only when invincibility changes. Becoming invincible removes the
		// boss from the unit list, so random enemy picks skip it, and resets slave targets; losing
		// invincibility re-adds the boss.
		if (health.invincible != phases [phase].invincible) {
			GameObject go = GameObject.Find ("StageCommon");
			um = go.GetComponent("UnitlistManager") as UnitlistManager;

			if (phases [phase].invincible) {
				um.RemoveUnit (transform);
				um.ResetSlaveTarget ();
			} else if (!phases [phase].invincible) {
				um.AddUnit (transform);
			}
		}

		health.invincible = phases [phase].invincible;
		// Only TimeLimit phases restart the timer; in other phases it keeps counting from earlier
		// phases.
		switch (phases [phase].phaseType) {
		case BossPhaseType.TimeLimit:
			this.timer = 0;
			break;
		}
		this.trial = 0;
	}

	/// <summary>
	/// 共通処理
	/// </summary>
	/// <returns>The common.</returns>
	protected bool UpdateCommon()
    {
		//死亡判定
		if (health.isDead()) {
			this.PlayDead();

			// isClear makes the stage-clear and final end-effect messages go out once, while
			// PlayDead is called every frame but only cross-fades the first time.
			if (!isClear) {
				isClear = true;
				SendMessage ("SetCustomObject", "StageClear");
				if (phases [phases.Count - 1].phaseEndEffectName != string.Empty) {
					SendMessage ("SetCustomObject", phases [phases.Count - 1].phaseEndEffectName);
				}
			}
			return false;
		}

		//フェイズ時間の更新
		timer += Time.deltaTime;

		//フェイズ変更判定
		if (this.isShiftFhase()) {

			//フェイズ終了演出生成
			if (phases [phase].phaseEndEffectName != string.Empty) {
				SendMessage ("SetCustomObject", phases [phase].phaseEndEffectName);
			}

			//フェイズ加算
			phase++;

			//現フェイズ終了時に次フェイズがない場合は変更しない
			if (phases.Count-1 < phase) {
				// Returns false, skipping StaticAction this frame, if the index has run past the
				// last phase.
				return false;
			}

			Debug.Log ("ShiftChange! to " + phase + " phase_name = " + phases[phase].spellName);

			//フェイズ変更演出
			if (phases [phase].phaseChangeClip != null && this.audio) {
				this.audio.clip = phases [phase].phaseChangeClip;
				SoundUtility.PlaySoundByCurrentSEVolume(this.audio, phases [phase].changeClipVolumeRate);
			}

			ResetPhase ();
		}

		//次フェイズがなくなった場合はそのまま攻撃を繰り返す
		if (phases.Count-1 < phase) {
			return false;
		}
		return true;
	}

	/// <summary>
	/// フェイズの配置型行動
	/// </summary>
	protected void StaticAction()
    {
		//　プレイヤー視認時は、指定の動作を呼び出し切り替わるまで再生する
		if (isStart) {
			// First frame of a cycle: the move is interpolated from where the boss stands now
			// toward the current action point, so the phase needs at least one action point.
			isStart = false;
			isMove = true;
			isSpell = false;
			fromPoint = transform.position;
			actionTarget = phases [phase].actionPoints [actionPointIndex];
			moveTimer = 0;
		}

		if (isMove) {
			this.PlayRun();
			this.animationStatus = AnimationStatus.RUN;
			moveTimer += Time.deltaTime;
			transform.LookAt (new Vector3 (actionTarget.transform.position.x, transform.position.y, actionTarget.transform.position.z));
			// Lerp clamps its fraction to 1, so each trip takes 1/runSpeed seconds whatever the
			// distance; with runSpeed 5 the boss arrives after 0.2 s. The target position is read
			// each frame, so a moving point is followed.
			transform.position = Vector3.Lerp (fromPoint, actionTarget.transform.position, moveTimer * runSpeed);

			if (Vector3.Distance (transform.position, actionTarget.transform.position) < stopDist) {
				this.isMove = false;
				this.actionPointIndex = (this.actionPointIndex + 1) % phases [phase].actionPoints.Length;
				this.isSpell = true;
				intervalSpellingCount = 0;
			}
		} else if (isSpell) {
			if (intervalSpellingCount == 0) {
				SetSpell ();
			} else {

				if (phases [phase].aim == BossTargetAimType.EveryTime) {
					LookAtSmooth (new Vector3 (player.transform.position.x, transform.position.y, player.transform.position.z));
				}

				if (intervalSpellingCount == 1 && phases [phase].aim == BossTargetAimType.OnlyFirst) {
					LookAtSmooth (new Vector3 (player.transform.position.x, transform.position.y, player.transform.position.z));
				}

				this.spellTimer += Time.deltaTime;
				if (spellTimer > spell.length) {
					this.PlayIdle ();
				}
				// Example with a 2 s spell, spellInterval 5, moveWaitTime 5 and a max count of 3:
				// casts at 0, 7 and 14 s (SetSpell restarts spellTimer each time), idle after each
				// 2 s clip, then the next move starts 12 s after the third cast.
				if (spellTimer > spell.length + phases [phase].spellInterval) {
					if (intervalSpellingCount < phases [phase].intervalSpellingMaxCount) {
						SetSpell ();
						
					} else if (spellTimer > spell.length + phases [phase].spellInterval + phases [phase].moveWaitTime) {
						SetRun ();
					}
				}
			}
		}
	}

	protected void LookAtSmooth(Vector3 targetPos)
	{
		// Turns a fraction of the remaining angle each frame; with damping 4 at 60 fps that is
		// about 7 percent, which gives an eased turn.
		transform.rotation = Quaternion.Slerp (transform.rotation, Quaternion.LookRotation (targetPos - transform.position), Time.deltaTime * damping);
	}

	//-- Animation ---------------------------------
    protected void PlayIdle()
	{
		// Each Play method cross-fades only when the state changes, so calling it every frame does
		// not restart the clip.
		if(animationStatus != AnimationStatus.IDLE) 
		{
			animation.CrossFade(idle.name);
			this.animationStatus = AnimationStatus.IDLE;
		}
    }
    protected void PlaySpell()
    {
		if (this.animationStatus != AiBossController.AnimationStatus.SPELL) {
			animation.CrossFade (this.spell.name);
			this.animationStatus = AiBossController.AnimationStatus.SPELL;

		}
    }
	protected void PlayRun()
    {
        if (this.animationStatus != AiBossController.AnimationStatus.RUN) {
            this.animation.CrossFade(this.run.name);
            this.animationStatus = AiBossController.AnimationStatus.RUN;
        }
    }
    protected void PlayDead()
    {
		if(animationStatus != AnimationStatus.DEAD)
        {
			animation.CrossFade(dead.name);
			this.animationStatus = AnimationStatus.DEAD;
		}
    }

	protected void PlayAttackStand()
	{
		if (animationStatus != AnimationStatus.ATTACK_STAND) {
			animation.CrossFade (attackStand.name);
			this.animationStatus = AnimationStatus.ATTACK_STAND;
		}
	}

	protected void PlayAttackMove()
	{
		if (animationStatus != AnimationStatus.ATTACK_MOVE) {
			animation.CrossFade (attackMove.name);
			this.animationStatus = AnimationStatus.ATTACK_MOVE;
		}
	}
}
