/*
 * Drives a boss enemy through an ordered list of phases. Each phase is either scripted ("Static"),
 * walking between action points and casting spells, or "Dynamic", running a sense, think, decide
 * and act cycle over weighted random behaviour definitions. Setup sums every phase's damage limit
 * into one health pool. Each frame UpdateCommon handles death, checks isShiftFhase and calls
 * ResetPhase after a shift before the phase-specific action runs. Animation and footstep audio go
 * through Play* helpers that compare against animationStatus, so a crossfade starts only when the
 * requested state differs from the current one.
 */
using UnityEngine;
using System.Collections.Generic;

public class AiBossBaseController : MonoBehaviour {
	// animation
	public AnimationStatus animationStatus;
	public AnimationClip idle;
	public AnimationClip run;
	public AnimationClip kickback;
	public AnimationClip dead;

	[System.Serializable]
	public class BossPhaseObject {
		public BossActionType actionType;
		public BossPhaseBaseObject basePhase;
		public BossPhaseStaticObject staticPhase;
		/// <summary>
		/// Weighted by priority in GetRandomDynamicPhase and resolved by name against
		/// bossPhaseDynamicDefines.
		/// </summary>
		public List<BossPhaseDynamicDefine> dynamicPhaseElements;
		public string name = "PhaseName";
	}
	public List<BossPhaseObject> phases;

	/// <summary>
	/// Looked up by name in GetDynamicPhase; the first entry with a matching name wins.
	/// </summary>
	public List<BossPhaseDynamicObject> bossPhaseDynamicDefines;

	public AudioClip footstep;

	protected bool isPhaseShift = true;
	protected GameObject player;
	protected GameObject enemy;

	protected health health;
	protected AI ai;

	/// <summary>
	/// Index into phases; only UpdateCommon advances it, and isShiftFhase refuses to shift past the
	/// last entry.
	/// </summary>
	protected int phase;
	bool isForcePhaseShift;
	bool isClear;
	// -- Anction
	// 移動 
	private GameObject actionTarget;
	private int actionPointIndex;
	// フェイズが推移する制限を計測 
	private float timeLimit;
	/// <summary>
	/// Sum of all phase damage limits, used as the boss's maximum health; currentDamageLimit is the
	/// cumulative damage at which the current phase ends. Example: limits 100, 200, 300 give 600
	/// health, with shifts at 100 and 300 damage taken.
	/// </summary>
	private int maxDamageLimit;
	private int currentDamageLimit;
	// 経過時間の保持 
	private float timer;
	// 試行回数 
	private int trial;
	// 攻撃実施中 
	protected bool isSpell;
	private float spellTimer;
	private Vector3 fromPoint;
	// 軸の制御 
	private float damping = 4f;

	public float volumeRate = 1f;
	// -- Dynamic phase
	// 外部影響反応 
	public float kickbackCooldownTimer;
	/// <summary>
	/// Set from the attack or counter definition when a freeze ends, then counted against
	/// cooldownTimer.
	/// </summary>
	float cooldownTime;

	/// <summary>
	/// preHp and damage give the health lost between two dynamic frames; preEnemyDist lets a charge
	/// tell whether the gap is closing.
	/// </summary>
	protected int preHp;
	protected int damage;
	protected float preEnemyDist;
	protected float enemyDist;
	// 行動状態 
	protected DynamicActionPhase daPhase;

	public float kickbackTime = 1f;
	// 凍結状態 
	protected float freezeTime;
	/// <summary>
	/// While isFreeze is set, the decision step keeps daPhase unchanged (except for the first
	/// attack) and the effector only idles and turns.
	/// </summary>
	protected float freezeTimer;
	// Kickback 
	public float kickbackCooldownTime = 1f;

	protected bool isFreeze;
	protected bool isCooldown;
	protected bool isKickback;
	protected bool isKickbackCooldown;
	protected bool isCounterAttack;
	protected bool isAttackRange;
	protected bool isAimEnd;
	protected bool isCharge;
	protected bool isFleeing;
	protected bool isChasing;
	protected bool isIdle;
	protected float cooldownTimer;
	protected float chasingTimer;
	private GameObject targetFarActionPoint;
	protected BossPhaseDynamicObject dynamicPhase;
	private float aimTime = 0.5f;
	public float lookSpeed = 8f;
	/// <summary>
	/// ResetPhase sets this to the full thinking interval, so the first unfrozen dynamic frame of a
	/// phase re-thinks at once.
	/// </summary>
	protected float thinkingTimer = 100f;

	public float dynamicPhazeShiftFreezeTime = 3f;
	/// <summary>
	/// While true, skipped updates still turn toward the enemy and the decision step forces ATTACK;
	/// it is cleared when that attack executes, and afterwards each dynamic phase entry starts with
	/// a freeze.
	/// </summary>
	public bool isFirstAttack = true;

	private bool isStart;
	protected bool isMove;
	private float stopDist = 1f;
	private float moveTimer;
	private int intervalSpellingCount;

	protected CustomObjectController coc;

	private GameObject spellSprite;
	private UISprite uis;
	/// <summary>
	/// After the AI component is active, updates stay skipped until activateTimer exceeds
	/// activateTime.
	/// </summary>
	private float activateTimer;
	private float activateTime = 1f;
	private bool isActivate;

	void Start() {
		InitAiBoss();
	}
	
	/// <summary>
	/// Health must be initialised before ResetPhase, which reads health.invincible; phases must be
	/// non-empty because phases[phase] is read here.
	/// </summary>
	protected void InitAiBoss() {
		player = GameObject.Find("Player");
		health = (health)GetComponent("health");
		maxDamageLimit = 0;
		for (int i = 0; i < phases.Count; i++) {
			maxDamageLimit += phases[i].basePhase.damageLimit;
		}
		health.initHealth(maxDamageLimit);
		currentDamageLimit += phases[phase].basePhase.damageLimit;
		// ai
		ai = (AI)GetComponent("AI");
		// The boss stays inert until the AI is activated from elsewhere, since IsSkipUpdate checks
		// it first.
		ai.SetActive(false);
		// custom
		coc = (CustomObjectController)GetComponent("CustomObjectController");
		ResetPhase();
		// spell sprite
		spellSprite = GameObject.Find("SpellSprite");
		// A scene object named SpellSprite must exist for this lookup to succeed.
		uis = (UISprite)spellSprite.GetComponent("UISprite");
	}

	/// <summary>
	/// An empty name leaves the sprite alone; otherwise the sprite is swapped and tweened to white
	/// over one second.
	/// </summary>
	protected void SetSpallName(string name) {
		if (name != string.Empty) {
			uis.spriteName = name;
			TweenColor.Begin(spellSprite, 1f, Color.white);
		}
	}
	
	/// <summary>
	/// SetStaticRun also increments trial, which is zeroed further down so each phase starts
	/// counting trials from zero.
	/// </summary>
	protected void ResetPhase() {
		// 初期値をスタイルの実行状態に戻す 
		SetStaticRun();
		actionPointIndex = 0;
		// Registration with UnitlistManager changes only when invincibility flips: entering an
		// invincible phase removes the boss from the unit list and resets slave targets, leaving
		// one adds it back.
		if (health.invincible != phases[phase].basePhase.invincible) {
			GameObject go = GameObject.Find("StageCommon");
			UnitlistManager plm = (UnitlistManager)go.GetComponent("UnitlistManager");
			if (phases[phase].basePhase.invincible) {
				plm.RemoveUnit(transform);
				plm.ResetSlaveTarget();
			}
			else if (!phases[phase].basePhase.invincible) {
				plm.AddUnit(transform);
			}
		}
		health.invincible = phases[phase].basePhase.invincible;

		// Only these two types restart the phase timer; for other types timer keeps the value it
		// has built up.
		switch (phases[phase].basePhase.phaseType) {
			// 時間を計測 
			case BossPhaseType.TimeLimit:
				// KeyObjectBreak 
			case BossPhaseType.KeyObjectBreak:
				timer = 0f;
				break;
		}

		trial = 0;

		// Static phases always target the player.
		if (phases[phase].actionType == BossActionType.Static) {
			enemy = player;
		}
		else {
			// ダイナミックに利用できるフェイズからランダムで選択 
			dynamicPhase = GetRandomDynamicPhase();
			// ダイナミックで利用できるターゲットを決定 
			enemy = GetDynamicEnemy();

			thinkingTimer = dynamicPhase.thinkingInterval;

			if (!isFirstAttack) {
				// The boss pauses for dynamicPhazeShiftFreezeTime seconds on entering a dynamic
				// phase, except before its first attack.
				SetFreeze(dynamicPhazeShiftFreezeTime);
			}
		}
	}
	
	/// <summary>
	/// Weighted random pick. Example: priorities 3 and 1 give total 4 and random in 1..4; values
	/// 1–3 fall in the first range, and 4 in the second. A value on a shared boundary goes to the
	/// earlier element because it is checked first.
	/// </summary>
	protected BossPhaseDynamicObject GetRandomDynamicPhase() {
		int total = 0;
		for (int i = 0; i < phases[phase].dynamicPhaseElements.Count; i++) {
			total += phases[phase].dynamicPhaseElements[i].priority;
		}
		int random = UnityEngine.Random.Range(1, total + 1);
		total = 0;
		for (int i = 0; i < phases[phase].dynamicPhaseElements.Count; i++) {
			int prev = total;
			total += phases[phase].dynamicPhaseElements[i].priority;
			if (prev <= random && random <= total) {
				return GetDynamicPhase(phases[phase].dynamicPhaseElements[i].name);
			}
		}
		return null;
	}
	
	protected BossPhaseDynamicObject GetDynamicPhase(string name) {
		for (int i = 0; i < bossPhaseDynamicDefines.Count; i++) {
			if (bossPhaseDynamicDefines[i].name == name) {
				return bossPhaseDynamicDefines[i];
			}
		}
		return null;
	}
	
	/// <summary>
	/// isStart makes the next StaticAction begin moving to the current action point; trial counts
	/// these move-and-spell cycles for Trial phases.
	/// </summary>
	protected void SetStaticRun() {
		isSpell = false;
		// TargetMove 
		isStart = true;
		trial++;
	}
	
	void Update() {
		if (IsSkipUpdate()) {
			if (isFirstAttack) {
				LookAtEnemy();
			}
			return;
		}

		if (UpdateCommon()) {
			if (phases[phase].actionType == BossActionType.Static) {
				StaticAction();
			}
			else {
				DynamicAction();
			}
		}
	}
	
	/// <summary>
	/// Update処理をスキップするか 
	/// </summary>
	protected bool IsSkipUpdate() {
		// Example with activateTime 1: frames are skipped until the accumulated time passes 1
		// second, and the frame that crosses it already runs.
		if (!ai.isActive()) return true;
		if (!isActivate) {
			activateTimer += Time.deltaTime;
			if (activateTimer > activateTime) {
				isActivate = true;
				return false;
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Updateの共通処理 
	/// </summary>
	protected bool UpdateCommon() {
		// 死亡
		if (health.isDead()) {
			PlayDead();
			// isClear makes the cleanup run once, while PlayDead is called every frame but
			// crossfades only once.
			if (!isClear) {
				// 撃破 
				GameObject[] objs = GameObject.FindGameObjectsWithTag("Shot");
				foreach (GameObject obj in objs) {
					Destroy(obj);
				}
				GameObject[] enemyObjs = GameObject.FindGameObjectsWithTag("PhaseEndDestroy");
				foreach (GameObject enemyObj in enemyObjs) {
					Destroy(enemyObj);
				}
				isClear = true;
				// SendMessage calls SetCustomObject on components of this same GameObject.
				SendMessage("SetCustomObject", "StageClear");
				// BossDestroy 演出の登録 
				if (!phases[phases.Count - 1].basePhase.phaseEndEffectName.Equals(string.Empty)) {
					SendMessage("SetCustomObject", phases[phases.Count - 1].basePhase.phaseEndEffectName);
				}
				GameObject go = GameObject.Find("StageCommon");
				UnitlistManager plm = (UnitlistManager)go.GetComponent("UnitlistManager");
				plm.RemoveUnit(transform);
				plm.ResetSlaveTarget();
				// hudの削除 
				Destroy(transform.Find("hudObject").gameObject);
			}
			return false;
		}
		// 時間をの保持 
		timer += Time.deltaTime;
		// フェイズの推移 
		if (isShiftFhase()) {
			// エンドフェイズにエフェクトがあるかどうか 
			if (!phases[phase].basePhase.phaseEndEffectName.Equals(string.Empty)) {
				SendMessage("SetCustomObject", phases[phase].basePhase.phaseEndEffectName);
			}
			// エンドフェイズに弾を消す 
			if (phases[phase].basePhase.shotDestroyPhaseEnd) {
				// 撃破 
				GameObject[] objs = GameObject.FindGameObjectsWithTag("Shot");
				foreach (GameObject obj in objs) {
					Destroy(obj);
				}
				GameObject[] enemyObjs = GameObject.FindGameObjectsWithTag("PhaseEndDestroy");
				foreach (GameObject enemyObj in enemyObjs) {
					Destroy(enemyObj);
				}
			}
			phase++;
			// 一番最後のフェイズを既に通過しているとき 
			if (phases.Count - 1 < phase) return false;
			// Thresholds accumulate, so each phase ends at a total of damage taken, not damage
			// taken within the phase.
			currentDamageLimit += phases[phase].basePhase.damageLimit;
			// フェイズ切り替わり時のサウンド 
			if (phases[phase].basePhase.phaseChangeClip != null && audio) {
				audio.clip = phases[phase].basePhase.phaseChangeClip;
				SoundUtility.PlaySoundByCurrentSEVolume(audio, phases[phase].basePhase.changeClipVolumeRate);
			}
			// フェイズが変わったときにリセット処理 
			ResetPhase();
		}
		return true;
	}

	/// <summary>
	/// Checks run in order and the first true one wins; the last phase never shifts here, so it
	/// ends only through death.
	/// </summary>
	protected bool isShiftFhase() {
		if (phases.Count - 1 <= phase)
			return false;
		// 累積ダメージ 
		if (health.maxhealth - health.GetCurrenthealth() >= currentDamageLimit)
			return true;
		// 制限時間 
		if (phases[phase].basePhase.phaseType == BossPhaseType.TimeLimit && timer > phases[phase].basePhase.timeLimit)
			return true;
		// タグによるkeyObjectの有無 
		if (phases[phase].basePhase.phaseType == BossPhaseType.KeyObjectBreak && timer > phases[phase].basePhase.timeLimit) {
			GameObject go = GameObject.FindGameObjectWithTag("BossKeyObject");
			if (go == null)
				return true;
		}
		// 強制推移フラグ 
		if (isForcePhaseShift) {
			isForcePhaseShift = false;
			return true;
		}
		// 試行処理
		if (phases[phase].actionType == BossActionType.Static) {
			if (phases[phase].basePhase.phaseType == BossPhaseType.Trial && trial >= phases[phase].staticPhase.trial)
				return true;
		}
		return false;
	}

	/// <summary>
	/// Keeps the current enemy when there is one; with no enemy, PlayerOnly yields the player and
	/// the other target types return null.
	/// </summary>
	protected GameObject GetDynamicEnemy() {
		if (enemy == null) {
			switch (dynamicPhase.targetType) {
				case BossTargetType.PlayerOnly:
					return player;
				case BossTargetType.Nearest:
				case BossTargetType.FirstAttack:
				case BossTargetType.TotalDamageHigher:
					break;
			}
		}
		return enemy;
	}

	/// <summary>
	/// Flattening both heights limits the turn to yaw; each frame it moves lookSpeed * deltaTime of
	/// the remaining angle, e.g. 8 * 0.016 ≈ 13%.
	/// </summary>
	protected void LookAtEnemy() {
		// Y座標の変更を行わない 
		Vector3 enemyPos = enemy.transform.position;
		enemyPos.y = 0f;
		Vector3 myPos = transform.position;
		myPos.y = 0f;
		// 反転処理 
		transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(enemyPos - myPos), lookSpeed * Time.deltaTime);
	}

	/// <summary>
	/// Picks the action point farthest from the enemy once and caches it until the boss comes
	/// within 1 unit of it or a new flee decision clears it.
	/// </summary>
	protected void LookAtFarActionPoint() {
		if (targetFarActionPoint == null) {
			for (int i = 0; i < phases[phase].basePhase.actionPoints.Length; i++) {
				if (targetFarActionPoint == null) {
					targetFarActionPoint = phases[phase].basePhase.actionPoints[i];
				}
				else if (Vector3.Distance(enemy.transform.position, phases[phase].basePhase.actionPoints[i].transform.position) > Vector3.Distance(enemy.transform.position, targetFarActionPoint.transform.position)) {
					targetFarActionPoint = phases[phase].basePhase.actionPoints[i];
				}
			}
		}
		Vector3 farPos = targetFarActionPoint.transform.position;
		farPos.y = 0f;
		Vector3 myPos = transform.position;
		myPos.y = 0f;
		transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(farPos - myPos), lookSpeed * Time.deltaTime);
	}

	protected void initDynamicAction() {
		preHp = health.GetCurrenthealth();
	}

	/// <summary>
	/// Starting a new freeze replaces any running one because the timer restarts.
	/// </summary>
	protected void SetFreeze(float _freezeTime) {
		freezeTime = _freezeTime;
		freezeTimer = 0f;
		isFreeze = true;
	}

	/// <summary>
	/// Order matters: sensing fills damage and distance, the knowledge step turns them into flags,
	/// the decision step maps flags to daPhase, and the effector acts on it.
	/// </summary>
	protected void DynamicAction() {
		DynamicSensorStep();
		DynamicKnowledgeMakeStep();
		DynamicDecisionMakeStep();
		DynamicEffectorStep();
	}

	/// <summary>
	/// センサー情報を確認 
	/// </summary>
	protected void DynamicSensorStep() {
		damage = preHp - health.GetCurrenthealth();
		preHp = health.GetCurrenthealth();
		if (enemy) {
			preEnemyDist = enemyDist;
			enemyDist = Vector3.Distance(transform.position, enemy.transform.position);
		}
		else {
			enemyDist = 0f;
		}
	}

	/// <summary>
	/// センサー情報でなにができるかを判断 
	/// </summary>
	protected void DynamicKnowledgeMakeStep() {
		// Per-frame flags start cleared; isFreeze, isCooldown and isKickbackCooldown persist
		// across frames.
		isCounterAttack = false;
		isKickback = false;
		isAttackRange = false;
		isCharge = false;
		isFleeing = false;
		isAimEnd = false;
		isChasing = false;
		isIdle = false;
		// 行動処理
		if (isFreeze) {
			freezeTimer += Time.deltaTime;
			if (freezeTimer > freezeTime) {
				isFreeze = false;
				// What happens when a freeze ends depends on the state that caused it: AIM leads
				// to the attack, attacks start their cooldown, and KICKBACK rolls for a counter
				// and starts the kickback cooldown.
				switch (daPhase) {
					case DynamicActionPhase.IDLE:
						break;
					case DynamicActionPhase.CHARGE:
						break;
					case DynamicActionPhase.FLEEING:
						break;
					case DynamicActionPhase.AIM:
						isAimEnd = true;
						break;
					case DynamicActionPhase.ATTACK:
						isCooldown = true;
						cooldownTime = dynamicPhase.attack.cooldownTime;
						break;
					case DynamicActionPhase.COUNTER_ATTACK:
						isCooldown = true;
						cooldownTime = dynamicPhase.counter.cooldownTime;
						break;
					case DynamicActionPhase.FLEEING_ATTACK:
						isCooldown = true;
						cooldownTime = dynamicPhase.attack.cooldownTime;
						break;
					case DynamicActionPhase.KICKBACK:
						// Range with int arguments gives 1–100, so counterProbability 30 means a
						// 30% chance of countering.
						if (UnityEngine.Random.Range(1, 101) <= dynamicPhase.counter.counterProbability) {
							isCounterAttack = true;
						}
						else {
							isIdle = true;
						}
						isKickbackCooldown = true;
						kickbackCooldownTimer = 0f;
						break;
					case DynamicActionPhase.DEAD:
						break;
				}
			}
		}
		// クールダウンカウンターを進める 
		if (isCooldown) {
			cooldownTimer += Time.deltaTime;
			if (cooldownTimer > cooldownTime) {
				isCooldown = false;
				cooldownTimer = 0f;
			}
		}
		// kickback中でなくかつkockbackのクールダウン後に攻撃を加えられたら 
		if (isKickbackCooldown) {
			kickbackCooldownTimer += Time.deltaTime;
			if (kickbackCooldownTimer > kickbackCooldownTime) {
				isKickbackCooldown = false;
			}
		}
		else if (damage > dynamicPhase.counter.counterDamage) {
			isKickback = true;
		}
		// enemyとの距離によって近いか遠いかの判定 
		if (enemyDist > dynamicPhase.attackRange * 1.1f) {
		}
		else if (enemyDist < dynamicPhase.attackRange * 0.9f) {
		}
		else {
			isAttackRange = true;
		}
		// CHARGE中 
		if (daPhase == DynamicActionPhase.CHARGE) {
			// The chase timer grows only on frames where the distance did not shrink; once it
			// reaches chasingTime the boss treats itself as in range and aims anyway.
			if (enemyDist >= preEnemyDist) {
				chasingTimer += Time.deltaTime;
			}
			if (chasingTimer >= dynamicPhase.chasingTime) {
				isAttackRange = true;
			}
		}
		// 逃げ是の時 
		if (targetFarActionPoint != null) {
			if (Vector3.Distance(transform.position, targetFarActionPoint.transform.position) < 1f) {
				isAttackRange = true;
				targetFarActionPoint = null;
			}
		}
		// thinkingの処理
		thinkingTimer += Time.deltaTime;
		// Re-thinking is skipped while frozen; the new define may change attackRange, and the boss
		// charges when beyond 110% of it or flees when inside 90%.
		if (!isFreeze && thinkingTimer > dynamicPhase.thinkingInterval) {
			dynamicPhase = GetRandomDynamicPhase();
			thinkingTimer = 0f;
			enemy = GetDynamicEnemy();
			if (enemyDist > dynamicPhase.attackRange * 1.1f) {
				isCharge = true;
				chasingTimer = 0f;
			}
			if (enemyDist < dynamicPhase.attackRange * 0.9f) {
				isFleeing = true;
				targetFarActionPoint = null;
			}
		}
	}

	/// <summary>
	/// ゲームのルールの元で行動を決定 
	/// </summary>
	protected void DynamicDecisionMakeStep() {
		// 初回攻撃は凍結をキャンセルして攻撃状態へ 
		if (isFirstAttack) {
			daPhase = DynamicActionPhase.ATTACK;
			return;
		}
		if (isFreeze) return;
		// 行動の決定
		if (isCounterAttack) {
			daPhase = DynamicActionPhase.COUNTER_ATTACK;
			return;
		}
		else if (isKickback) {
			daPhase = DynamicActionPhase.KICKBACK;
			return;
		}
		else if (isAimEnd) {
			daPhase = DynamicActionPhase.ATTACK;
			return;
		}
		else if (isAttackRange && !isCooldown && enemy != null) {
			daPhase = DynamicActionPhase.AIM;
			return;
		}
		else if (isFleeing && enemy != null) {
			daPhase = DynamicActionPhase.FLEEING;
			return;
		}
		else if (!isAttackRange && isCharge && enemy != null) {
			daPhase = DynamicActionPhase.CHARGE;
			return;
		}
		if (isCooldown) {
			daPhase = DynamicActionPhase.IDLE;
		}
		if (isIdle) {
			daPhase = DynamicActionPhase.IDLE;
		}
	}

	/// <summary>
	/// While frozen the boss only idles and turns; during ATTACK and KICKBACK it turns only when
	/// the define asks for it.
	/// </summary>
	protected void DynamicEffectorStep() {
		if (isFreeze) {
			switch (daPhase) {
				case DynamicActionPhase.DEAD:
					break;
				case DynamicActionPhase.ATTACK:
				case DynamicActionPhase.KICKBACK:
					if (dynamicPhase.isLookAtEverytime) {
						LookAtEnemy();
					}
					if (!animation.isPlaying) {
						PlayIdle();
					}
					break;
				default:
					if (!animation.isPlaying) {
						PlayIdle();
					}
					LookAtEnemy();
					break;
			}
			return;
		}
		switch (daPhase) {
			case DynamicActionPhase.IDLE:
				PlayIdle();
				LookAtEnemy();
				break;
			case DynamicActionPhase.CHARGE:
				PlayRun();
				LookAtEnemy();
				// CHARGE and FLEEING stay in daPhase across frames, so the boss keeps moving
				// forward at runSpeed until another decision replaces them.
				transform.Translate(transform.forward * phases[phase].basePhase.runSpeed * Time.deltaTime, Space.World);
				break;
			case DynamicActionPhase.FLEEING:
				PlayRun();
				LookAtFarActionPoint();
				transform.Translate(transform.forward * phases[phase].basePhase.runSpeed * Time.deltaTime, Space.World);
				break;
			case DynamicActionPhase.AIM:
				PlayIdle();
				// The aim freeze lasts aimTime seconds, after which the knowledge step sets
				// isAimEnd and the next decision is ATTACK.
				SetFreeze(aimTime);
				LookAtEnemy();
				break;
			case DynamicActionPhase.ATTACK:
			case DynamicActionPhase.FLEEING_ATTACK:
				// Clearing the flag here makes the forced first attack execute only once.
				isFirstAttack = false;
				PlayAttack(dynamicPhase.attack.animations);
				SetFreeze(dynamicPhase.attack.attackTime);
				for (int i = 0; i < dynamicPhase.attack.customObjectDatas.Length; i++) {
					// Enemy-positioned objects are spawned attached to the enemy; any other
					// position type is spawned through the plain SetCustomObject call.
					if (dynamicPhase.attack.customObjectDatas[i].positionType == DynamicAttackPositionType.Enemy) {
						coc.SetCustomObjectWithParent(dynamicPhase.attack.customObjectDatas[i].name, enemy);
					}
					else {
						coc.SetCustomObject(dynamicPhase.attack.customObjectDatas[i].name);
					}
				}
				SetSpallName(dynamicPhase.spellImageName);
				break;
			case DynamicActionPhase.COUNTER_ATTACK:
				PlayAttack(dynamicPhase.counter.animations);
				SetFreeze(dynamicPhase.counter.attackTime);
				for (int i = 0; i < dynamicPhase.counter.customObjectDatas.Length; i++) {
					if (dynamicPhase.counter.customObjectDatas[i].positionType == DynamicAttackPositionType.Enemy) {
						coc.SetCustomObjectWithParent(dynamicPhase.counter.customObjectDatas[i].name, enemy);
					}
					else {
						coc.SetCustomObject(dynamicPhase.counter.customObjectDatas[i].name);
					}
				}
				LookAtEnemy();
				break;
			case DynamicActionPhase.KICKBACK:
				PlayKickback();
				SetFreeze(kickbackTime);
				LookAtEnemy();
				break;
			case DynamicActionPhase.DEAD:
				PlayDead();
				break;
		}
	}
	// =========================================
	// 静的行動 
	// =========================================

	protected void StaticAction() {
		// 初期化 
		if (isStart) {
			// Cycle: walk to actionPoints[actionPointIndex], then cast spells there, then wait and
			// start again toward the next point.
			isStart = false;
			isMove = true;
			isSpell = false;
			fromPoint = transform.position;
			actionTarget = phases[phase].basePhase.actionPoints[actionPointIndex];
			moveTimer = 0f;
		}
		// 移動
		if (isMove) {
			PlayRun();
			animationStatus = AnimationStatus.RUN;
			moveTimer += Time.deltaTime;
			transform.LookAt(new Vector3(actionTarget.transform.position.x, transform.position.y, actionTarget.transform.position.z));
			transform.Translate(transform.forward * phases[phase].basePhase.runSpeed * Time.deltaTime, Space.World);
			if (Vector3.Distance(transform.position, actionTarget.transform.position) < stopDist) {
				isMove = false;
				// アクションポイントを切り替え 
				actionPointIndex = (actionPointIndex + 1) % phases[phase].basePhase.actionPoints.Length;
				isSpell = true;
				intervalSpellingCount = 0;
			}
		}
		// アクション 
		else if (isSpell) {
			// Zero right after arrival, so the first spell starts immediately.
			if (intervalSpellingCount == 0) {
				SetSpell();
			}
			// interval == 0の場合
			else if (phases[phase].staticPhase.spellInterval == 0f) {
				if (!animation.isPlaying) {
					PlayIdle();
				}
			}
			else {
				// playerの方向を向く 
				if (phases[phase].staticPhase.aim == BossTargetAimType.EveryTime) {
					// ランカイバール専用なので分離する
					if (!phases[phase].staticPhase.isRunningToPlayer) {
						LookAtSmooth(new Vector3(enemy.transform.position.x, transform.position.y, enemy.transform.position.z));
					}
					else {
						LookAtSmooth(new Vector3(player.transform.position.x, transform.position.y, player.transform.position.z));
					}
				}
				// LookAtSmooth turns gradually, so OnlyFirst gives a partial turn limited to the
				// time of the first spell.
				if (intervalSpellingCount == 1 && phases[phase].staticPhase.aim == BossTargetAimType.OnlyFirst) {
					LookAtSmooth(new Vector3(enemy.transform.position.x, transform.position.y, enemy.transform.position.z));
				}
				// 再生中じゃなかったらアイドリング状態にいれる
				spellTimer += Time.deltaTime;
				// After the first clip's length the boss idles, or, when running to the player,
				// runs only while a point 2 units ahead stays within runToPlayerRadius of the
				// action point and the player is farther than runstopDist.
				if (spellTimer > phases[phase].staticPhase.animations[0].length) {
					if (!phases[phase].staticPhase.isRunningToPlayer) {
						PlayIdle();
					}
					else { // runningしないといけないほど離れていたら走らて
						Vector3 targetPos = transform.position +  transform.forward * 2f;
						if (Vector3.Distance(actionTarget.transform.position, targetPos) < phases[phase].staticPhase.runToPlayerRadius && Vector3.Distance(transform.position, player.transform.position) > phases[phase].staticPhase.runstopDist) {
							PlayRun();
							transform.Translate(transform.forward * phases[phase].staticPhase.runToPlayerSpeed * Time.deltaTime, Space.World);
						}
						else {
							PlayIdle();
						}
					}
				}
				// spell interval以上となったら次の呪文を開始する 
				if (spellTimer > phases[phase].staticPhase.animations[0].length + phases[phase].staticPhase.spellInterval) {
					if (intervalSpellingCount < phases[phase].staticPhase.intervalSpellingMaxCount) {
						SetSpell();
					}
					// 次のアクションへ 
					else {
						// 待ち時間待ったら 
						if (spellTimer > phases[phase].staticPhase.animations[0].length + phases[phase].staticPhase.spellInterval + phases[phase].staticPhase.moveWaitTime) {
							// 初期状態に戻す 
							SetStaticRun();
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// The count rises even when no custom objects are defined; the attack animation and spell
	/// image play only when there are some.
	/// </summary>
	protected void SetSpell() {
		spellTimer = 0f;
		isSpell = true;
		intervalSpellingCount++;
		StopAudio();
		if (phases[phase].staticPhase.customObjectDatas.Length > 0) {
			for(int i = 0; i < phases[phase].staticPhase.customObjectDatas.Length; i++) {
				coc.SetCustomObject(phases[phase].staticPhase.customObjectDatas[i].name);
			}
			PlayAttack(phases[phase].staticPhase.animations);
			animationStatus = AnimationStatus.SPELL;
		    SetSpallName(phases[phase].staticPhase.spellImageName);
		}
	}
	
	public void SetForcePhaseShift() {
		isForcePhaseShift = true;
	}

	public int GetPhase() {
		return phase;
	}

	/// <summary>
	/// Unlike LookAtEnemy this keeps the boss's own height, so callers pass a target at the boss's
	/// y to avoid tilting.
	/// </summary>
	protected void LookAtSmooth(Vector3 targetPos) {
		transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(targetPos - transform.position), Time.deltaTime * damping);
	}
	
	// ===================================================
	// animation
	// ===================================================
	protected void PlayIdle() {
		if (animationStatus != AnimationStatus.IDLE) {
			StopAudio();
			animation.CrossFade(idle.name);
			animationStatus = AnimationStatus.IDLE;
		}
	}
	
	protected void PlayRun() {
		if (animationStatus != AnimationStatus.RUN) {
			StartAudio(footstep);
			animation.CrossFade(run.name);
			animationStatus = AnimationStatus.RUN;
		}
	}
	
	protected void PlayKickback() {
		if (animationStatus != AnimationStatus.KICKBACK) {
			StopAudio();
			animation.CrossFade(kickback.name);
			animationStatus = AnimationStatus.KICKBACK;
		}
	}
	
	protected void PlayDead() {
		if (animationStatus != AnimationStatus.DEAD) {
			StopAudio();
			animation.CrossFade(dead.name);
			animationStatus = AnimationStatus.DEAD;
		}
	}

	/// <summary>
	/// The first clip starts now with a 0.2 s crossfade and the rest queue behind it; while status
	/// is still ATTACK a repeat call does nothing, so another Play* must run first for a new attack
	/// to show.
	/// </summary>
	protected void PlayAttack(AnimationClip[] clips) {
		if (animationStatus != AnimationStatus.ATTACK) {
			StopAudio();
			animation.CrossFadeQueued(clips[0].name, 0.2f, QueueMode.PlayNow);
			for(int i = 1; i < clips.Length; i++) {
				animation.CrossFadeQueued(clips[i].name, 0.2f, QueueMode.CompleteOthers);
			}
			animationStatus = AnimationStatus.ATTACK;
		}
	}

	// ---------------
	// audio
	protected void StartAudio(AudioClip clip) {
		// Footsteps loop at pitch 1.5; a null clip leaves the source untouched.
		if (clip) {
			audio.clip = clip;
			audio.loop = true;
			audio.pitch = 1.5f;
			SoundUtility.PlaySoundByCurrentSEVolume(audio, volumeRate);
		}
	}
	
	protected void StopAudio() {
		// Stops whatever the source is playing, including phase-change sounds, but only when a
		// footstep clip is assigned.
		if (footstep){
			audio.Stop();
		}
	}
}
