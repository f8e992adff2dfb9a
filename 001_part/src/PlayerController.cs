/*
 * Tracks the player's level, HP, SP, slave count and experience, and drives the stage HUD by
 * sending messages to scene objects found by name. PlayerAwake must run first: it caches the scene
 * controller, the motor and the UI objects, restores formation, camera view and stats from the
 * save, and derives the level from saved experience. Each frame, Update applies any resumed HP
 * once, refreshes the SP-based buff tier and HP bar, runs SP revival and the piyo and kickback
 * timers, and checks for game over. AddSp and AddSlaveNum clamp their values and refresh their UI
 * counters; AddHp only clamps.
 */
using System;
using UnityEngine;
using System.Collections;
using Array = UnityScript.Lang.Array;

[System.Serializable]
public class PlayerController : MonoBehaviour {
	public bool MODE_DEBUG = false;
	//敵を投げるとき消費するスプ
	public Array spellSp = new Array(new object[]{0,0,10,5,5,5,10,5});
	/// <summary>
	/// Attack multipliers per SP tier (sp/SP_SPAN); defenses below is indexed the same way in
	/// UpdateStageUIStatus.
	/// </summary>
	public Array attacks = new Array(new object[]{0.5f,1.0f,1.5f,2.0f,2.5f});
	public Array defenses = new Array(new object[]{0.5f,1.0f,0.8f,0.5f,0.3f});
	public int attackBase = 10;
	public int defenseBase = 10;
	public float levelUpEffectRate = 0.2f;
	/// <summary>
	/// Cumulative experience thresholds: entry N is the total needed to move from level N to N+1.
	/// Entry N-1 is therefore the total already reached at level N (see getPrevExpTotal). Entry 0
	/// is 0, so any experience lifts level 0 to 1.
	/// </summary>
	public Array nextExp = new Array(new object[]{0,200,5000,15000,30000,50000,70000,90000,120000});
	/// <summary>
	/// Max HP per level; SetLevelStatus reads it at the current level.
	/// </summary>
	public Array lvHp = new Array(new object[]{0,500,600,700,800,850,900,950,1000});
	/// <summary>
	/// Also the last index of nextExp and lvHp (9 entries each), so the level loops never read past
	/// the tables.
	/// </summary>
	public int MAX_LEVEL = 8;
	public int level;
	public int life = 1;
	public int hp = 100;
	public int sp = 0;
	public int slave_num = 0;
	public int exp;
	
	[System.NonSerialized]
	private static Array ui_status;
	/// <summary>
	/// These UI references are static, so all instances share them and each PlayerAwake call
	/// overwrites them.
	/// </summary>
	[System.NonSerialized]
	private static GameObject ui_status0;
	[System.NonSerialized]
	private static GameObject ui_status1;
	[System.NonSerialized]
	private static GameObject ui_status2;
	[System.NonSerialized]
	private static GameObject ui_status3;
	[System.NonSerialized]
	private static GameObject ui_status4;
	
	[System.NonSerialized]
	private static GameObject ui_hp_bar;
	[System.NonSerialized]
	private static GameObject ui_slave_num;
	[System.NonSerialized]
	private static GameObject ui_sp_num;

	[System.NonSerialized]
	private static GameObject ui_level_num;
	[System.NonSerialized]
	private static GameObject ui_exp;
	 
	/// <summary>
	/// A float, so hp/MAX_HP in Update yields a fractional HP-bar ratio. It is replaced on level
	/// changes and by SetHp.
	/// </summary>
	private float MAX_HP = 100;
	/// <summary>
	/// AddSp never lets sp reach this value; it caps sp at MAX_SP-1 (99).
	/// </summary>
	private int MAX_SP = 100;
	public int MAX_SLAVE_NUM = 99;
	private int STAGE_UI_STATUS_NUM = 5;
	/// <summary>
	/// Width of one SP tier: sp 0-24 is tier 0, 25-49 is tier 1, and so on. With sp at most 99, the
	/// highest tier reached is 3.
	/// </summary>
	private int SP_SPAN = 25;
	private int SLAVE_COST_SP = 1;
	/// <summary>
	/// -1 means no tier is applied yet, so the first UpdateStageUIStatus call always sends buffs
	/// and fades a tier in.
	/// </summary>
	private int ui_status_index = -1;
	private SceneController scene;
	
	public float piyoTime = 5.0f;
	public float piyoTimer;
	public bool isPiyo = false;
	
	public float kickbackTime = 1.0f;
	public float kickbackTimer;
	public bool isKickback = false;
	public int kickbackDamage = 1;
	/// <summary>
	/// HP at the last kickback check. Damage is measured as the drop from this value.
	/// </summary>
	private int prevHp;
	
	private PlatformCharacterMotor motor;
	
	private Hashtable statusBridgeHash;
	
	private bool isInit = true;
	
	public float spRevivalTime = 10.0f;
	private float spRevivalTimer;
	
	public int spRivivalValue = 10;
	public int spRivivalAddValueForEasy = 15;
	public TextAsset spRevivalNotifyMessage;
	public bool spRevivalNotificationOnlyOnce = false;
	public bool isActiveRevivalSp = true;

	public TextAsset lvupNotifyMessage;
	
	private GameObject spellSpBall;
	/// <summary>
	/// After UnActivateSpRevival this counts up. Once it reaches _time (5 s), revival resumes as
	/// soon as no SpellSpBall clone remains.
	/// </summary>
	private float _timer;
	private float _time = 5.0f;
	
	public virtual void OnGUI(){
	}
	
	/// <summary>
	/// Called with the loaded save and ordered on purpose. UI objects are found before InitLevelUI
	/// and UpdateStageUIStatus use them. The level is derived before SetLevelStatus sets the max
	/// HP. Saved HP and SP are applied only after that, so they clamp against the new level's
	/// limits.
	/// </summary>
	public virtual void PlayerAwake(SaveLoadController save) {
		exp = save.exp;
		scene = gameObject.GetComponent("SceneController") as SceneController;
		motor = GetComponent(typeof(PlatformCharacterMotor)) as PlatformCharacterMotor;
		
		ui_hp_bar = GameObject.Find("stage_ui_hp_bar");
		ui_slave_num = GameObject.Find("ui_slave_num");
		ui_sp_num = GameObject.Find("ui_sp_num");
		ui_exp = GameObject.Find("hyotan_exp");
		ui_level_num = GameObject.Find("Level");
		InitLevelUI();
		
		ui_status0 = GameObject.Find("stage_ui_status0");
		ui_status1 = GameObject.Find("stage_ui_status1");
		ui_status2 = GameObject.Find("stage_ui_status2");
		ui_status3 = GameObject.Find("stage_ui_status3");
		ui_status4 = GameObject.Find("stage_ui_status4");
		UpdateStageUIStatus();
		
		var formationController = (GameObject.Find("FormationRoot").GetComponent("FormationController") as FormationController);
		// A negative saved formation marks missing suspend data, so the save's initial formation
		// is used instead.
		if (save.saveData.formation<0) {
			formationController.FormationAwake(save.initFormation);
		} else {
			formationController.FormationAwake(FormationController.FormationIndexToStatus(save.saveData.formation));
		}
		
		//サスペンドログから視点の再開
		if (save.saveData.view>=0) {
			(GameObject.Find("PlayerCamera").GetComponent(typeof(PlayerCamera)) as PlayerCamera).SetCameraOffsetIndex(save.saveData.view);
		}
		
		var slaveController = gameObject.GetComponent("SlaveController") as SlaveController;
		slaveController.SlaveAwake();
		
		// Example: exp 6000 from level 0 passes 0, 200 and 5000, then stops at 15000, leaving
		// level 3 with HP 700. HP is rewritten on every step.
		while(level<MAX_LEVEL && exp>=Convert.ToInt32(nextExp[level])) {
			level++;
			InitLevelUI();
			hp = Convert.ToInt32(lvHp[level]);
			MAX_HP = Convert.ToSingle(lvHp[level]);
		}
		
		SetLevelStatus();
		
		// Resumes only when all four saved values are usable. HP and SP are stepped one point at a
		// time through AddHp and AddSp, so clamping applies. The target HP is also kept in
		// resumedHp so Update can reapply it and send it through SetParams on the first frame.
		if (save.saveData.formation>=0 && save.saveData.hp>0 && save.saveData.sp>=0 && save.saveData.slaves>=0) {
		 	//サスペンドログからプレイヤー状態の再開
			resumedHp = save.saveData.hp;
			shouldApplyResumeHp = true;
			if (resumedHp > hp) {
				while(resumedHp - hp > 0) {
					AddHp(1);
				}
			} else if (resumedHp < hp) {
				while(resumedHp - hp < 0) {
					AddHp(-1);
				}
			}
			// SP starts at MAX_SP here and is then stepped down, or up, to the saved value. The
			// first AddSp(-1) brings it back inside the 0-99 range.
			sp = MAX_SP;
			var slave = GetComponent(typeof(SlaveController)) as SlaveController;
			if (save.saveData.slaves > slave_num) {
				while(save.saveData.slaves > slave_num){
					slave.AddSlave(false);
				}
			}
			if (save.saveData.sp > sp) {
				while(save.saveData.sp > sp){
					AddSp(1);
				}
			} else {
				while(save.saveData.sp < sp){
					AddSp(-1);
				}
			}
		}
		
		// Zero-point calls re-run clamping and refresh the SP and slave counters without changing
		// any value.
		AddHp(0);
		AddSp(0);
		AddSlaveNum(0);
		// Seeds the kickback check so the HP restored above doesn't count as damage.
		prevHp = hp;
		
		var sceneController = GameObject.Find("Player").GetComponent("SceneController") as SceneController;
		sceneController.SceneAwake(save.isFirstLoad);
		
		
		
		InitExp();
		
		// Created last, so UpdatePlayerStatusBridge does nothing until PlayerAwake has finished.
		statusBridgeHash = new Hashtable();
	}
	
	/// <summary>
	/// Sets HP to the full max for the current level and sends that max to InitParams, so every
	/// level change also heals fully.
	/// </summary>
	public virtual void SetLevelStatus() {
		hp = Convert.ToInt32(lvHp[level]);
		MAX_HP = Convert.ToSingle(lvHp[level]);
		
		var hash = new Hashtable();
		hash.Add("hp", lvHp[level]);
		SendMessage("InitParams", hash);
	}
	
	private int resumedHp = 100;
	private bool shouldApplyResumeHp = false;
	
	public virtual void Update () {
		if (scene == null) {
			Debug.Log("scene is null");
			return;
		}

		// Runs once, after the other components have had a frame to initialise; the saved HP is
		// then reapplied and broadcast.
		if (shouldApplyResumeHp) {
			AddHp(resumedHp - hp);
			var param = new Hashtable();
			param["hp"] = hp;
			SendMessage("SetParams", param);
			shouldApplyResumeHp = false;
			prevHp = hp;
		}
		
		if (scene.isBattle()) {
			UpdateStageUIStatus();
			
			// For example, hp 300 with MAX_HP 600 sends 0.5 to the bar.
			var ratio = hp/MAX_HP;
			ui_hp_bar.SendMessage("UpdateHPBar", ratio);
			
			UpdateSpRivival();
			
			//bodgy
			if (isPiyo) {
				piyoTimer += Time.deltaTime;
				if (piyoTimer >= piyoTime) {
					isPiyo = false;
				}
			}
		}
		
		//StateがM_KICKBACKの時、isKickback:=kickに吹っ飛ばされた、とか、敵からダメージ受けた時
		if (scene.isToAnimateKickback()) {
			if (isKickback) {
				kickbackTimer += Time.deltaTime;
				if (kickbackTimer >= kickbackTime) {
					isKickback = false;
				}
			} else {
				if (prevHp - hp > kickbackDamage) {
					isKickback=true;
					kickbackTimer = 0;
				}
				prevHp=hp;
			}
		}

		if (scene.isBattle()) {
			CheckGameOver();
		}		
	}
	
	/// <summary>
	/// SP revival gives SP back when the player has neither slaves nor SP.
	/// </summary>
	public virtual void UpdateSpRivival() {
		//特性Spまでの時間しばらく出してないと
		if (!isActiveRevivalSp) {
			// While revival is switched off, only this timer and the search for a remaining
			// SpellSpBall clone run.
			_timer += Time.deltaTime;
			if (_time <= _timer) {
				spellSpBall = GameObject.Find("SpellSpBall(Clone)");
				if (spellSpBall==null) { // SpellSpBall is destoryed
					isActiveRevivalSp = true;
				}
			}
			return;
		}
		
		
		if (slave_num == 0 && sp == 0) {
			// The notice is pushed only while the timer is 0, i.e. on the first frame of a wait.
			// When it is set to show only once, the message is dropped afterwards.
			if (spRevivalTimer==0 && spRevivalNotifyMessage!=null) {
				var controller = GameObject.Find("MessageArea").GetComponent(typeof(PopupMessageAreaController)) as PopupMessageAreaController;
				controller.PushMessageFromJSON(spRevivalNotifyMessage.text);
				
				if (spRevivalNotificationOnlyOnce) {
					spRevivalNotifyMessage = null;
				}
			}
			spRevivalTimer += Time.deltaTime;
			// With defaults, after 10 s sp rises by 10, or 25 on easy. The timer is not reset
			// here; it resets on the next frame because sp is no longer 0.
			if (spRevivalTimer > spRevivalTime) {
				if (scene != null && scene.currentPlayLevel == SaveLoadController.LEVEL_EASY) {
					AddSp(spRivivalValue+spRivivalAddValueForEasy);
				} else {
					AddSp(spRivivalValue);
				}
				SendMessage("SetFxEffect","SpRevival");
			}
		} else {
			spRevivalTimer = 0;
		}
	}
	
	/// <summary>
	/// Pauses SP revival and restarts the 5 s countdown checked in UpdateSpRivival.
	/// </summary>
	public virtual void UnActivateSpRevival() {
		isActiveRevivalSp = false;
		_timer = 0;
		
		var formationRoot = GameObject.Find("FormationRoot");
		if (formationRoot!=null) {
			formationRoot.SendMessage("ResetStayFromStageShift",SendMessageOptions.DontRequireReceiver);
		}
	}
	
	public virtual void UpdateStageUIStatus() {
		//ミーキャットのゲージと成長段階を合わせるが、一つ違う
		var _status = sp/SP_SPAN;
		
		//しゃげ数値が変わった時にバフを変化させる
		if (ui_status_index != _status) {
			var hash = new Hashtable();
		    // Example: attackBase 10, tier 2 multiplier 1.5, level 3 at rate 0.2 gives
		    // floor(10*1.5*1.6) = 24.
		    var buffedAttack = Mathf.FloorToInt(attackBase*Convert.ToSingle(attacks[_status])*(level*levelUpEffectRate + 1));
		    var buffedDefense = Mathf.FloorToInt(defenseBase*Convert.ToSingle(defenses[_status])*(level*levelUpEffectRate + 1));
			hash.Add("attack",buffedAttack);
			hash.Add("defense",buffedDefense);
			SendMessage("SetParams",hash);
			
			// The old tier fades out before the new one fades in. An index of -1 matches no case,
			// so the first call only fades in.
			UnsetStageUIStatus(ui_status_index);
			SetStageUIStatus(_status);
			ui_status_index = _status;
		} else if (ui_status_index == -1) {
			ui_status_index = _status;
		}
	}
	
	public virtual void UnsetStageUIStatus(int index) {
		switch(index){
			case 0:
			ui_status0.SendMessage("TweenColorFadeOut");
				break;
			case 1:
			ui_status1.SendMessage("TweenColorFadeOut");
				break;
			case 2:
			ui_status2.SendMessage("TweenColorFadeOut");
				break;
			case 3:
			ui_status3.SendMessage("TweenColorFadeOut");
				break;
			case 4:
			ui_status4.SendMessage("TweenColorFadeOut");
				break;
		}
	}
	
	public virtual void SetStageUIStatus(int index) {
		switch(index){
			case 0:
			ui_status0.SendMessage("TweenColorFadeIn");
				break;
			case 1:
			ui_status1.SendMessage("TweenColorFadeIn");
				break;
			case 2:
			ui_status2.SendMessage("TweenColorFadeIn");
				break;
			case 3:
			ui_status3.SendMessage("TweenColorFadeIn");
				break;
			case 4:
			ui_status4.SendMessage("TweenColorFadeIn");
				break;
		}
	}

	/// <summary>
	/// Clamps to [0, MAX_HP]. OnKill runs only when the sum goes below zero, not when it lands
	/// exactly on 0.
	/// </summary>
	public virtual int AddHp(int add_pt){
		hp += add_pt;
		
		if (hp > MAX_HP) {
			hp = (int)MAX_HP;
		} else if (hp<0) {
			hp = 0;
			OnKill();
		}
		return hp;
	}
	
	public virtual bool CheckDead(){
		if (hp <= 0) {
			return true;
		} else {
			return false;
		}
	}
	
	public virtual bool CheckCreateSlave(){
		// Slaves can't be created while piyo, dead or in kickback, the same conditions that block
		// control below.
		if (isPiyo || CheckDead() || isKickback) {
			return false;
		} else {
			return true;
		}
	}
	
	public virtual bool isImpossibleControl() {
		return isPiyo || CheckDead() || isKickback;
	}
	
	/// <summary>
	/// Called on every battle frame from Update, so GameOver is requested on each such frame while
	/// hp is at most 0.
	/// </summary>
	public virtual bool CheckGameOver(){
		if (CheckDead()) {
			scene.GameOver();
			return true;
		} else {
			return false;
		}
	}
	
	/// <summary>
	/// Message handler that expects a dictionary with "currenthealth" and "maxhealth" entries.
	/// </summary>
	public virtual void SetHp(object hp_obj) {
		var hpHash = (IDictionary)hp_obj;
		hp = Convert.ToInt32(hpHash["currenthealth"]);
		MAX_HP = Convert.ToSingle(hpHash["maxhealth"]);
	}
	
	/// <summary>
	/// Returns false when clamped. For example, sp 95 + 10 becomes 99, triggers setPiyo, and shows
	/// 99. Going below zero sets sp to 0 without updating the counter.
	/// </summary>
	public virtual bool AddSp(int add_pt) {
		sp += add_pt;
		if (sp >= MAX_SP) {
			sp = MAX_SP-1;
			setPiyo();
			ui_sp_num.SendMessage("UpdateNum", (float)(MAX_SP-1));
			return false;
		} else if (sp<0) {
			sp = 0;
			return false;
		}
		ui_sp_num.SendMessage("UpdateNum", (float)sp);
		return true;
	}
	
	public virtual bool setPiyo(){
		// A piyo already running is never restarted, and none starts while the motor reports a
		// spell.
		if (!isPiyo && !motor.isSpell) {
			SendMessage("SetCustomObject","PiyoEffect");
			piyoTimer = 0;
			isPiyo = true;
			return true;
		} else {
			return false;
		}
	}
	
	/// <summary>
	/// Clamped results return false and skip both the effect and the counter update. A zero change
	/// refreshes the counter only.
	/// </summary>
	public virtual bool AddSlaveNum(int add_pt) {
		slave_num += add_pt;
		if (slave_num > MAX_SLAVE_NUM) {
			slave_num = MAX_SLAVE_NUM;
			return false;
		} else if (slave_num<0) {
			slave_num = 0;
			return false;
		} else {
			if (add_pt > 0) {
				SendMessage("SetFxEffect","SlavesUp");
			} else if (add_pt < 0) {
				SendMessage("SetFxEffect","SlavesDown");
			}
		}
		if (ui_slave_num != null) {
			ui_slave_num.SendMessage("UpdateNum", (float)slave_num);
		}
		
		return true;
	}
	
	public virtual void AddExp(float add_pt) {
		if (add_pt<=0) return;
		exp = (int)(exp + add_pt);
		// One gain can pass several thresholds. Each level-up repeats the effects, resets HP
		// through SetLevelStatus, and recomputes buffs.
		while (level<MAX_LEVEL && exp>=Convert.ToInt32(nextExp[level])) {
			level++;
			// The level-up notice is shown only on reaching level 2, and only when the scene state
			// is NONE.
			if (level==2 && scene!=null && scene.state == SceneStatus.NONE) {
				var messageAreaObj = GameObject.Find("MessageArea");
				if (messageAreaObj!=null && lvupNotifyMessage!=null){
					var controller = messageAreaObj.GetComponent(typeof(PopupMessageAreaController)) as PopupMessageAreaController;
					if (controller!=null) {
						controller.PushMessageFromJSON(lvupNotifyMessage.text);
					}
				}
			}
			
			InitLevelUI();
			SendMessage("SetFxEffect","lvup");
			
			GameObject.Find("PopUp").SendMessage("StartPopUp","LvUp");
			SetLevelStatus();
			UpdateStageUIStatus();
		}
		InitExp();
	}
	
	/// <summary>
	/// Computes progress within the current level for the gauge. Example: level 2, exp 2600 gives
	/// (2600-200)/(5000-200) = 0.5. At MAX_LEVEL the gauge is full.
	/// </summary>
	public virtual void InitExp () {
		//表示面で考慮
		float next_exp_ratio = 0;
		var exp_till_prev = getPrevExpTotal(level);
		if (level < MAX_LEVEL) {
			//経験値パーセンテージ算出
			var prevTotal = Convert.ToInt32(exp_till_prev);
			next_exp_ratio = 1.0f*(exp-prevTotal)/(Convert.ToInt32(nextExp[level])-prevTotal);
		} else {
			next_exp_ratio = 1;
		}
		ui_exp.SendMessage("SetExp",next_exp_ratio);
	}
	
	/// <summary>
	/// Total experience needed to reach the given level; level 0 or below returns 0.
	/// </summary>
	public virtual object getPrevExpTotal(object level) {
		return (Convert.ToInt32(level)>0) ? nextExp[Convert.ToInt32(level)-1] : 0;
	}
	
	public virtual void InitLevelUI() {
		ui_level_num.SendMessage("UpdateNum", (float)level);
	}
	
	public virtual bool CheckAddSlave() {
		// Adding a slave needs room below MAX_SLAVE_NUM and at least SLAVE_COST_SP SP.
		if (slave_num < MAX_SLAVE_NUM && sp >= SLAVE_COST_SP) {
			return true;
		} else {
			return false;
		}
	}

	/// <summary>
	/// HP_UP heals and then syncs HP through SetParams. SP_UP shows a popup and adds SP. Other item
	/// types do nothing.
	/// </summary>
	public virtual void SetItemEffect(object hash) {
		var itemHash = (IDictionary)hash;
		var itemType = itemHash["ItemType"];
		if (object.Equals(itemType, "HP_UP")) {
			AddHp(Convert.ToInt32(itemHash["ItemValue"]));
			var param = new Hashtable();
			param["hp"] = hp;
			SendMessage("SetParams", param);
		} else if (object.Equals(itemType, "SP_UP")) {
			GameObject.Find("PopUp").SendMessage("StartPopUp","sp_up");
			AddSp(Convert.ToInt32(itemHash["ItemValue"]));
		}
	}
	
	public virtual void OnKill() {
		Debug.Log("OnKill");
	}
	
	public virtual void OnEnterToDeadZone() {
		scene.GameOver();
	}
	
	public virtual void OnEnterToGoalZone() {
		scene.StageClear();
	}
	
	public virtual void UpdatePlayerStatusBridge() {
		if (statusBridgeHash == null) return;
		statusBridgeHash["level"] = level;
		statusBridgeHash["hp"] = hp;
		statusBridgeHash["sp"] = sp;
		statusBridgeHash["slave_num"] = slave_num;
		statusBridgeHash["exp"] = exp;
		SendMessage("SetPlayerStatus",statusBridgeHash);
	} 

	public virtual bool CheckSpellSp(int spellNum) {
		// True when sp covers the cost of spell spellNum (1-based). ExpendSpellSp repeats this
		// check and then deducts the cost.
		if (sp >= Convert.ToInt32(spellSp[spellNum-1])) {
			return true;
		} else {
			return false;
		}
	}
	
	//投擲したときにスプを消費
	public virtual bool ExpendSpellSp(int spellNum){
		if (sp >= Convert.ToInt32(spellSp[spellNum-1])) {
			AddSp(-Convert.ToInt32(spellSp[spellNum-1]));
			return true;
		}
		return false;
	}
	
	public virtual void SetDead(bool flag) {}
	
	public virtual void DebugFanc() {
		if (MODE_DEBUG) {
			if (Input.GetKeyUp(KeyCode.K)) {
				if (level<MAX_LEVEL) {
					exp = Convert.ToInt32(nextExp[level]);
					AddExp(1.0f);
					InitExp();
				}
			} else if (Input.GetKeyUp(KeyCode.J)) {
				if (level>1) {
					level--;
					exp = Convert.ToInt32(nextExp[level-1]);
					InitExp();
					InitLevelUI();
					SetLevelStatus();
					UpdateStageUIStatus();
				}
			} else if (Input.GetKeyUp(KeyCode.L)) {
				AddSp(10);
			} else if (Input.GetKey(KeyCode.P)) {
				var sceneStr = Application.loadedLevelName;
				var strs = sceneStr.Split("_"[0]);
				var sceneWave = strs[0];
				sceneWave = sceneWave + "_";
				Debug.Log(sceneWave);
				
				if (Input.GetKeyDown(KeyCode.Q)) {
					sceneWave=sceneWave+"boss";
					SetDebugShiftStage(sceneWave);
				} else if (Input.GetKeyDown(KeyCode.W)) {
					sceneWave=sceneWave+"boss2";
					SetDebugShiftStage(sceneWave);
				} else if (Input.GetKeyDown(KeyCode.E)) {
					sceneWave=sceneWave+"boss3";
					SetDebugShiftStage(sceneWave);
				} else if (Input.GetKeyDown(KeyCode.R)) {
					sceneWave=sceneWave+"boss4";
					SetDebugShiftStage(sceneWave);
				}else if (Input.GetKeyDown(KeyCode.Alpha0)) {
					sceneWave=sceneWave+"0";
					SetDebugShiftStage(sceneWave);
				}else if (Input.GetKeyDown(KeyCode.Alpha1)) {
					sceneWave=sceneWave+"1";
					SetDebugShiftStage(sceneWave);
				}else if (Input.GetKeyDown(KeyCode.Alpha2)) {
					sceneWave=sceneWave+"2";
					SetDebugShiftStage(sceneWave);
				}else if (Input.GetKeyDown(KeyCode.Alpha3)) {
					sceneWave=sceneWave+"3";
					SetDebugShiftStage(sceneWave);
				}else if (Input.GetKeyDown(KeyCode.Alpha4)) {
					sceneWave=sceneWave+"4";
					SetDebugShiftStage(sceneWave);
				}else if (Input.GetKeyDown(KeyCode.Alpha5)) {
					sceneWave=sceneWave+"5";
					SetDebugShiftStage(sceneWave);
				}
			} else if (Input.GetKeyUp(KeyCode.I)) { 
				AddExp(1000.0f);
			}
		}
	}
	
	/// <summary>
	/// Requests the stage shift only when Unity reports the scene name as loadable; otherwise it
	/// just logs the name.
	/// </summary>
	public virtual void SetDebugShiftStage(object sceneName) {
		Debug.Log(sceneName);
		//ここにシーンが存在することを確認してから処理
		if (Application.CanStreamedLevelBeLoaded((string)sceneName)) {
			SendMessage("SetShiftStage",sceneName);
		}
	}
	
}
