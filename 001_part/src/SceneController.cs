/*
 * Runs one level as a state machine on the state field. Update reads the current SceneStatus every
 * frame and does that state's work. Timed transitions go through setStatusTimer: the scene sits in
 * WAIT until the delay has passed, then switches to the queued status. Other scripts and UI
 * buttons call the public methods (SetEvent, StartPause, GameOver, StageClear, SetShiftStage and
 * the continue handlers), which set state, while the input flags are written from outside and only
 * read here. SceneAwake must run first, because every other method uses the scene objects it
 * caches, and progress is saved through SaveLoadController at stage start, clear, shift, continue
 * and ending.
 */
using System;
using System.Collections;
using UnityEngine;

[System.Serializable]
public class SceneController : MonoBehaviour
{
	/// <summary>
	/// Read by Update every frame, so a value written by a public method takes effect on the next
	/// Update.
	/// </summary>
	public SceneStatus state;
	CutInFacade cutIn;
	CutInGraphController cutInBg;
	GameObject rootPause;
	GameObject rootFormChange;
	GameObject rootExplanation;
	GameObject defaultSelectedPauseButton;
	
	/// <summary>
	/// Set by StartPause and ChangeStatusToFormationChange, and cleared by EndPause and
	/// EndFormationChange; the help and image screens keep it set because they are entered from the
	/// pause menu.
	/// </summary>
	public bool isPause;
	public bool isChangingFormation;
	GameObject persona;
	PlatformInputController2 inputPlayer;
	GameObject mainCamera;
	
	public dynamic stage_num;
	
	/// <summary>
	/// Position of the event transform when SetEvent ran; the EVENT state compares this object's x
	/// and z against it.
	/// </summary>
	public Vector3 eventTargetPos;
	/// <summary>
	/// A point 10 units ahead of the event transform along its forward axis, computed in SetEvent.
	/// </summary>
	public Vector3 eventTargetLastPos;
	public Transform eventTargetLastTrns;
	
	public float eventTargetTimer;
	
	GameObject battleUpperUIParts;
	GameObject battleBottomUIParts;
	GameObject textarea;
	TextMesh textbody;
	TextMesh speakerName;
	GameObject talkCharacterLeft;
	GameObject talkCharacterRight;
	
	/// <summary>
	/// Texture path currently shown on each side; the texture is loaded again only when a story
	/// entry names a different path, and SetEvent clears both paths.
	/// </summary>
	string talkCharacterLeftPath = string.Empty;
	string talkCharacterRightPath = string.Empty;
	
	/// <summary>
	/// Raw dialogue text kept so SetEvent parses again only when the text differs; story holds the
	/// parsed result.
	/// </summary>
	public string storyString;
	public dynamic story;
	/// <summary>
	/// Index of the next story entry; 0 makes TALK show the first entry without waiting for input.
	/// </summary>
	public int storyCounter;
	
	
	
	
	
	/// <summary>
	/// A value of 0 means no transition is pending; otherwise statusTimer adds up deltaTime until
	/// it passes this limit and state becomes nextState.
	/// </summary>
	float statusTimeLimit;
	float statusTimer;
	SceneStatus nextState;
	GameObject[] anchors;
	/// <summary>
	/// State entered once the dialogue runs out; NONE returns to battle and restores the battle UI.
	/// </summary>
	SceneStatus nextEvnetStatus;
	bool eventLookBackward;
	/// <summary>
	/// Starts true and records whether the UIAnchor components are on, so AnchorsOn and AnchorsOff
	/// only loop over the anchors when the setting actually changes.
	/// </summary>
	bool isAnchor = true;
	/// <summary>
	/// Scene name given to the loader by ShiftStage; it is set by SetEvent or SetShiftStage.
	/// </summary>
	dynamic shiftScene;
	TweenColorJs tcjsRight;
	TweenColorJs tcjsLeft;
	bool isMove;
	bool isShiftingStage;
	bool alreadySetDefaultButtonForContinue = false;
	
	/// <summary>
	/// Player status taken when the scene starts, -1 until then, and passed to StageStartSave as
	/// the restart point.
	/// </summary>
	int sceneInit_hp = -1;
	int sceneInit_sp = -1;
	int sceneInit_slaves = -1;
	int sceneInit_formation = -1;
	int sceneInit_view = -1;
	
	public int currentPlayLevel = SaveLoadController.LEVEL_NORMAL;
	
	/// <summary>
	/// Static, so it survives the reload of the same scene after a continue; clear, shift, ending
	/// and return to title set it back to 0.
	/// </summary>
	[System.NonSerialized]
	static int continueCountOnCurrentScene = 0;
	
	/// <summary>
	/// Real-time deadline for hiding the saving message, 0 when none is set; real time is used so
	/// the deadline passes on schedule whatever Time.timeScale is.
	/// </summary>
	float targetTimeToDisappearNowSaving;
	
	public AudioSource pauseMenuClickAudioSource;
	public float pauseMenuClickVolume = 0.3f;
	
	/// <summary>
	/// Input flags written by other components and read by Update; StartGameExplanation and
	/// ShowImageOnPause clear inputPause and inputCancel so the press that opened a screen does not
	/// close it on the next Update.
	/// </summary>
	[HideInInspector]
	public bool inputPause;
	[HideInInspector]
	public bool inputEnter;
	[HideInInspector]
	public bool inputCancel;
	[HideInInspector]
	public bool inputSkip;
	
	
	[System.NonSerialized]
	private static int maxContinueCount = 3;
	
	/// <summary>
	/// Lowered by one on each continue and set back to maxContinueCount by ResetContinueCount.
	/// </summary>
	[System.NonSerialized]
	private static int restContinueCount = 3;
	
	public static void ResetContinueCount()
	{
		restContinueCount = maxContinueCount;
	}
	
	
	/// <summary>
	/// Caches the scene objects and sets the starting state. With isFirstLoad true it shows the
	/// stage-start cut-in and holds WAIT for 3 seconds before NONE; otherwise the scene starts in
	/// NONE at once.
	/// </summary>
	public virtual void SceneAwake(bool isFirstLoad)
	{
		this.state = SceneStatus.NONE;
		cutIn = (CutInFacade) GameObject.Find("CutInRoot").GetComponent("CutInFacade");
		cutInBg = (CutInGraphController) GameObject.Find("CutInBG").GetComponent("CutInGraphController");
		defaultSelectedPauseButton = GameObject.Find("BackButton");
		
		// GameObject.Find only returns active objects, so each UI root is looked up before it is
		// deactivated. rootPause keeps an earlier reference because it cannot be found again once
		// hidden.
		if(rootPause == null)
			rootPause = GameObject.Find("Pause");
		rootPause.SetActiveRecursively(false);
		
		rootFormChange = GameObject.Find("FormationChanger");
		rootFormChange.SetActiveRecursively(false);
		
		rootExplanation = GameObject.Find("GameExplanation");
		rootExplanation.SetActiveRecursively(false);
		Debug.Log("Scene Awaked @ SceneController:" + Application.loadedLevelName);
		
		persona = GameObject.Find("Persona");
		Rigidbody personaRigidbody = (Rigidbody)persona.GetComponent(typeof(Rigidbody));
		if (personaRigidbody != null)
		{
			personaRigidbody.WakeUp();
		}
		// The persona stays off until Update reaches NONE, which turns it on each frame.
		persona.SendMessage("SetActive", false);
		persona.SendMessage("SetVacuumActive", false);
		
		battleUpperUIParts = GameObject.Find("BattleUpperUIParts");
		battleBottomUIParts = GameObject.Find("BattleBottomUI");
		textarea = GameObject.Find("Textarea");
		textbody = (TextMesh)GameObject.Find("TextBody").GetComponent("TextMesh");
		speakerName = (TextMesh)GameObject.Find("SpeakerName").GetComponent("TextMesh");
		
		talkCharacterLeft = GameObject.Find("TalkCharacterLeft");
		talkCharacterRight = GameObject.Find("TalkCharacterRight");
		tcjsRight = talkCharacterRight.GetComponent("TweenColorJs") as TweenColorJs;
		tcjsLeft = talkCharacterLeft.GetComponent("TweenColorJs") as TweenColorJs;
		
		storyString = string.Empty;
		storyCounter = 0;
		statusTimeLimit = 0;
		
		anchors = GameObject.FindGameObjectsWithTag("Anchor");
		mainCamera = GameObject.Find("Main Camera");
		
		if(isFirstLoad) 
		{
			this.state = SceneStatus.WAIT;
			this.setStatusTimer(3.0f, SceneStatus.NONE);
			setCutIn("StageStart");
		} 
		else 
		{
			this.state = SceneStatus.NONE;
		}
		
		GameObject player = GameObject.Find("Player");
		player.SendMessage("SetFlagLimitSceneNoneInput", false);
		
		// Takes the starting status snapshot, which also writes the stage-start save.
		SaveCurrentPlayerStatusToSceneInitData();
		
		SaveLoadController slc = GameObject.Find("SaveLoad").GetComponent("SaveLoadController") as SaveLoadController;
		// Falls back to LEVEL_NORMAL when the SaveLoad object has no SaveLoadController, then
		// passes the level on to the player.
		currentPlayLevel = slc == null ? SaveLoadController.LEVEL_NORMAL : slc.saveData.play_level;
		player.SendMessage("SetPlayLevel", currentPlayLevel);
	}
	
	public virtual bool canShiftStage()
	{
		return !isShiftingStage;
	}
	
	/// <summary>
	/// Returns an already-loaded scene to battle without a cut-in; the zero time limit cancels any
	/// pending timed transition.
	/// </summary>
	public virtual void SceneInit()
	{
		state = SceneStatus.NONE;
		this.setStatusTimer(0, SceneStatus.NONE);
		
		Component pc = GameObject.Find("PlayerCamera").GetComponent("PlayerCamera");
		((PlayerCamera)pc).ResetView();
		
		SaveCurrentPlayerStatusToSceneInitData();
	
		GameObject player = GameObject.Find("Player");
		
		SaveLoadController slc = GameObject.Find("SaveLoad").GetComponent("SaveLoadController") as SaveLoadController;
		currentPlayLevel = slc == null ? SaveLoadController.LEVEL_NORMAL : slc.saveData.play_level;
		player.SendMessage("SetPlayLevel", currentPlayLevel);
		
		player.SendMessage("SetFlagLimitSceneNoneInput", false);
		
		Debug.Log("ContinueCount = " + continueCountOnCurrentScene);
		Debug.Log("Scene Init @ SceneController:" + Application.loadedLevelName);
	}
	
	/// <summary>
	/// Copies hp, sp, slave count, formation index and camera offset index into the sceneInit
	/// fields. It then saves them as the stage restart point, only when a PlayerController is
	/// found.
	/// </summary>
	private void SaveCurrentPlayerStatusToSceneInitData()
	{
		PlayerController pc = GameObject.Find("Player").GetComponent("PlayerController") as PlayerController;
		if(pc != null)
		{
			sceneInit_hp = pc.hp;
			sceneInit_sp = pc.sp;
			sceneInit_slaves = pc.slave_num;
			
			FormationController fc = GameObject.Find("FormationRoot").GetComponent("FormationController") as FormationController;
			sceneInit_formation = FormationController.FormationStatusToIndex(fc.GetCurrentFormationStatus());
			
			sceneInit_view = ((PlayerCamera)GameObject.Find("PlayerCamera").GetComponent(typeof(PlayerCamera))).GetCameraOffsetIndex();
			
			StageStartSave();
		}
	}
	
	/// <summary>
	/// Advances the pending timed transition, hides the saving message once its deadline passes,
	/// then handles the current state.
	/// </summary>
	public virtual void Update()
	{
		// Example: setStatusTimer(2.0f, TALK) while in WAIT; after about 2 seconds of frames
		// statusTimer passes 2, both values are zeroed and state becomes TALK. A limit of 0 is the
		// no-timer flag, so setStatusTimer(0, x) cancels instead of switching at once.
		if(statusTimeLimit != 0)
		{
			statusTimer += Time.deltaTime;
			if(statusTimer > statusTimeLimit)
			{
				statusTimer = 0;
				statusTimeLimit = 0;
				state = nextState;
			}
		}
		
		// ゲームオーバー時のタイトルへのフェードの時に、
		// セーブ中のメッセージが残ってしまうので特別処理
		if(targetTimeToDisappearNowSaving > 0 && targetTimeToDisappearNowSaving <= Time.realtimeSinceStartup)
		{
			targetTimeToDisappearNowSaving = 0;
			GameObject ns = GameObject.Find("NowSaving");
			ns.SendMessage("Stop", SendMessageOptions.DontRequireReceiver);
			ns.SendMessage("setAlpha", 0f, SendMessageOptions.DontRequireReceiver);
		}
		
		switch(state)
		{
		// Normal battle: the persona is enabled every frame, the pause input opens the pause menu,
		// and the anchors are turned back on after an event.
		case SceneStatus.NONE:
			isShiftingStage = false;
			
			if (persona != null)
			{
				persona.SendMessage("SetActive", true);
				
				if(inputPause)	StartPause();
				
				this.AnchorsOn();
			}
			else
			{
				Debug.Log("Persona is null?");
			}
			break;
		// Behaves like NONE while the loader fades out to the title.
		case SceneStatus.TITLE_BACKING:
			isShiftingStage = false;
			
			if (persona != null)
			{
				persona.SendMessage("SetActive", true);
				
				if(inputPause)	StartPause();
				
				this.AnchorsOn();
			}
			else
			{
				Debug.Log("Persona is null?");
			}
			break;
		case SceneStatus.PAUSE:
			persona.SendMessage("SetActive", false);
			
			if(inputPause)	EndPause();
			break;
		// The pause and cancel inputs both go back to the pause menu, showing the pause UI again.
		case SceneStatus.PAUSE_IMAGE:
			persona.SendMessage("SetActive", false);
			
			if(inputPause || inputCancel)
			{
				SetPauseUI();
				state = SceneStatus.PAUSE;
			}
			break;
		
		// Both help screens close through EndGameExplanation, which returns to PAUSE.
		case SceneStatus.FORMATION_INFO:
		case SceneStatus.GAME_EXPLANATION:
			persona.SendMessage("SetActive", false);
			
			if(inputPause || inputCancel)
			{
				EndGameExplanation();
			}
			break;
		
		// Runs for a single frame because it switches to WAIT at once, so the blackout and the
		// save happen only once; after 2 seconds STAGE_SELECT loads the stage select scene.
		case SceneStatus.STAGE_CLEAR:
			persona.SendMessage("SetActive", false);
			textbody.text = string.Empty;
			speakerName.text = string.Empty;
			
			setCutIn("BlackOut");
			state = SceneStatus.WAIT;
			this.setStatusTimer(2.0f, SceneStatus.STAGE_SELECT);

			continueCountOnCurrentScene = 0;
			
			StageClearSave();
			break;
		
		case SceneStatus.FORMATION_CHANGE:
			persona.SendMessage("SetActive", false);
			break;
			
		case SceneStatus.STAGE_SELECT:
			Application.LoadLevel("SelectStage");
			break;
		
		case SceneStatus.CONTINUE_CHECK:
			persona.SendMessage("SetActive", false);
			// The flag makes the Yes button the default selection only on the first frame of the
			// continue prompt.
			if(alreadySetDefaultButtonForContinue == false)
			{
				GameObject.Find("CutInGraphContinueYes").SendMessage("SetDefaultSelectButton");
				alreadySetDefaultButtonForContinue = true;
			}
			break;
			
		case SceneStatus.GAME_OVER:
			persona.SendMessage("SetActive", false);
			if(inputEnter)	 this.TitleBackByGameOver();
			break;
		
		// With isMove false the event starts at once. Otherwise it waits until this object is
		// within 1 unit of the target on the x–z plane: dx 0.6 and dz 0.7 give 0.36 + 0.49 = 0.85,
		// which is below 1. It then hides the battle UI, shows the text area and waits 2 seconds
		// before TALK.
		case SceneStatus.EVENT:

			if (persona != null)
			{
				persona.SendMessage("SetActive", false);
			}
			else
			{
				Debug.Log("Persona is null at SceneStatus.EVENT");
			}
			
			if(!isMove || Mathf.Pow(this.gameObject.transform.position.x - eventTargetPos.x , 2) + Mathf.Pow(this.gameObject.transform.position.z - eventTargetPos.z , 2) < 1 )
			{
				AnchorsOff();
				battleUpperUIParts.SendMessage("UITransformOut", SendMessageOptions.DontRequireReceiver);
				textarea.SendMessage("UITransformIn", SendMessageOptions.DontRequireReceiver);
				
				state = SceneStatus.WAIT;
				this.setStatusTimer(2.0f, SceneStatus.TALK);
				textbody.text = string.Empty;
				speakerName.text = string.Empty;

			}
			
			break;
		
		
		// Shows one entry per enter or skip press, plus the first entry with no input. An entry
		// may set body text, speaker name, left and right portrait paths, and an optional
		// targetName with function and param to send a message.
		case SceneStatus.TALK:
			persona.SendMessage("SetActive", false);
			if(inputEnter || inputSkip || storyCounter == 0)
			{
				if(storyCounter < story["story"].length)//"story"].lengthであること注意
				{
					var text = story["story"][storyCounter];
					
					textbody.text = text["body"];
					speakerName.text = text["name"];
					
					
					// 文字表示時のテクスチャ処理
					if(text["left"] == null)
					{
						tcjsLeft.TweenColorTo(new Color(0.5f, 0.5f, 0.5f, 0), 4);
						talkCharacterLeftPath = string.Empty;
					}
					else if(text["left"].ToString() != talkCharacterLeftPath)
					{
						talkCharacterLeftPath = text["left"].ToString();
						if(!string.IsNullOrEmpty(talkCharacterLeftPath))
						{
							Texture2D leftTexture = Resources.Load(talkCharacterLeftPath) as Texture2D;
							talkCharacterLeft.renderer.material.SetTexture("_MainTex", leftTexture);
							tcjsLeft.TweenColorTo(new Color(0.5f, 0.5f, 0.5f, 1), 1);
						}
					}
					
					if(text["right"] == null)
					{
						tcjsRight.TweenColorTo(new Color(0.5f, 0.5f, 0.5f, 0), 4);
						talkCharacterRightPath = string.Empty;
					}
					else if(text["right"].ToString() != talkCharacterRightPath)
					{
						talkCharacterRightPath = text["right"].ToString();
						if(!string.IsNullOrEmpty(talkCharacterRightPath))
						{
							Texture2D rightTexture = Resources.Load(talkCharacterRightPath) as Texture2D;
							talkCharacterRight.renderer.material.SetTexture("_MainTex", rightTexture);
							tcjsRight.TweenColorTo(new Color(0.5f, 0.5f, 0.5f, 1), 1);
						}
					}
					
					
					// Finds the named object and calls the function on it. With a param the
					// default SendMessage options apply, so Unity reports a missing receiver;
					// without one a missing receiver is ignored.
					if(text["targetName"] != null)
					{
						string targetName = text["targetName"].ToString();
						string functionName = text["function"].ToString();
						
						GameObject target = GameObject.Find(targetName);
						if(target != null)
						{
							if(text["param"] != null)
								target.SendMessage(functionName, text["param"].ToString());
							else
								target.SendMessage(functionName, SendMessageOptions.DontRequireReceiver);
						}
					}
					
					storyCounter++;
				}
				else
				{
					// Only a return to battle restores the UI and fades the portraits here;
					// EVENT_SHIFT_STAGE and ENDING do this in their own states. Every case waits 2
					// seconds before entering nextEvnetStatus.
					if(nextEvnetStatus == SceneStatus.NONE)
					{
						tcjsLeft.TweenColorTo(new Color(0.5f, 0.5f, 0.5f, 0), 2);
						tcjsRight.TweenColorTo(new Color(0.5f, 0.5f, 0.5f, 0), 2);
						
						battleUpperUIParts.SendMessage("UITransformIn", SendMessageOptions.DontRequireReceiver);
						textarea.SendMessage("UITransformOut", SendMessageOptions.DontRequireReceiver);
					}
					
					state = SceneStatus.WAIT;
					this.setStatusTimer(2.0f, nextEvnetStatus);
				}
			}
			break;
		case SceneStatus.CONFIG:
			persona.SendMessage("SetActive", false);
			break;
		case SceneStatus.TITLE:
			TitleBack();
			break;
		case SceneStatus.SHIFT_STAGE:
			ShiftStage();
			break;
		
		// After the final dialogue, restores the UI and waits 3 seconds. EVENT_SHIFT_STAGE_START
		// then calls SetShiftStage, and the following SHIFT_STAGE frame starts loading shiftScene.
		case SceneStatus.EVENT_SHIFT_STAGE:
			
			tcjsLeft.TweenColorTo(new Color(0.5f, 0.5f, 0.5f, 0), 2);
			tcjsRight.TweenColorTo(new Color(0.5f, 0.5f, 0.5f, 0), 2);
			battleUpperUIParts.SendMessage("UITransformIn", SendMessageOptions.DontRequireReceiver);
			textarea.SendMessage("UITransformOut", SendMessageOptions.DontRequireReceiver);
			
			state = SceneStatus.WAIT;
			this.setStatusTimer(3.0f, SceneStatus.EVENT_SHIFT_STAGE_START);
			break;
		case SceneStatus.EVENT_SHIFT_STAGE_START:
			
			SetShiftStage(shiftScene);
			break;
			
		// Same fade-out as a stage shift, then ENDING_START runs EndingStart after 3 seconds.
		case SceneStatus.ENDING:
			tcjsLeft.TweenColorTo(new Color(0.5f, 0.5f, 0.5f, 0), 2);
			tcjsRight.TweenColorTo(new Color(0.5f, 0.5f, 0.5f, 0), 2);
			battleUpperUIParts.SendMessage("UITransformIn", SendMessageOptions.DontRequireReceiver);
			textarea.SendMessage("UITransformOut", SendMessageOptions.DontRequireReceiver);
			
			state = SceneStatus.WAIT;
			setStatusTimer(3.0f, SceneStatus.ENDING_START);
			break;
		case SceneStatus.ENDING_START:
			EndingStart();
			break;
			
		case SceneStatus.WAIT:
			if (persona != null)
			{
				persona.SendMessage("SetActive", false);
			}
			break;
		}
	}
	
	/// <summary>
	/// Holds the scene in WAIT for wTime seconds, then returns to battle.
	/// </summary>
	public virtual void SetSceneWait(float wTime)
	{
		state = SceneStatus.WAIT;
		setStatusTimer(wTime, SceneStatus.NONE);
	}
	
	/// <summary>
	/// Starts a scripted event. It records the target, prepares the story, queues the status that
	/// follows the dialogue and sets state to EVENT, so the next Update takes over.
	/// </summary>
	public virtual void SetEvent(Transform trns, string _storyString, SceneStatus _nextEvnetStatus, bool _eventLookBackward, bool _isMove, string sceneName)
	{
		eventTargetPos = trns.position;
		eventTargetLastTrns = trns;
		eventTargetTimer = 0;
		
		// Moves the transform 10 units forward to read that point and then moves it back, so the
		// transform ends where it started.
		trns.position += trns.forward * 10;
		eventTargetLastPos = trns.position;
		trns.position -= trns.forward * 10;

		
		// Reusing the same text keeps the parsed story object and skips the parse.
		if(storyString != _storyString)
		{
			storyString = _storyString;
			story = JSONParse.Parse(storyString);
		}
	
		shiftScene = sceneName;
		storyCounter = 0;
		nextEvnetStatus = _nextEvnetStatus;
		state = SceneStatus.EVENT;
		eventLookBackward = _eventLookBackward;
		isMove = _isMove;
		
		talkCharacterLeftPath = string.Empty;
		talkCharacterRightPath = string.Empty;
		
		DestroyShots();
		
		this.SendMessage("ResetApplayRoopAction", SendMessageOptions.DontRequireReceiver);
	}
	
	
	public virtual bool isSystemInputMove()
	{
		return isMove;
	}
	
	/// <summary>
	/// Shows the pause UI with the gray and blur effects, prepares the pause map when one exists,
	/// selects the back button, pauses through PauseManager and pauses the player's sound effects.
	/// </summary>
	public virtual void StartPause()
	{
		SetPauseUI();
		
		GameObject mapOrigin = GameObject.Find("MapOrigin");
		if(mapOrigin != null)
			mapOrigin.SendMessage("InitPauseMap");
		
		isPause = true;
		
		GameObject obj = defaultSelectedPauseButton;
		
		obj.active = true;
		obj.SendMessage("SetDefaultSelectButton", SendMessageOptions.DontRequireReceiver);
		
		
		state = SceneStatus.PAUSE;
		
		
		
		this.SendMessage("SelectGameObject", GameObject.Find("BackButton"));
		
		PauseManager.SetPauseState(PauseManager.PAUSE_TYPE.DEFAULT, true);
		
		GameObject player = GameObject.Find("Player");
		player.SendMessage("PauseAllSE");
	}
	
	/// <summary>
	/// Only PAUSE is handled; every other state listed, and any state not listed, leaves the scene
	/// unchanged.
	/// </summary>
	public virtual void EndPause()
	{
		switch(state)
		{
		case SceneStatus.NONE:
			return;
			
		case SceneStatus.PAUSE:
			ClearPauseUI();
			
			isPause = false;
			state = SceneStatus.NONE;
			
			PauseManager.SetPauseState(PauseManager.PAUSE_TYPE.DEFAULT, false);
			
			GameObject player = GameObject.Find("Player");
			player.SendMessage("ResumeAllSE");
			
			return;
			
		case SceneStatus.STAGE_CLEAR:
			return;
			
		case SceneStatus.GAME_OVER:
			return;
			
		case SceneStatus.EVENT:
			return;
		case SceneStatus.TALK:
			return;
		case SceneStatus.CONFIG:
			return;
		}
	}
	
	/// <summary>
	/// Passing false keeps the gray and blur effects on, which StartGameExplanation does while it
	/// swaps the pause menu for the help screen.
	/// </summary>
	public virtual void ClearPauseUI(bool disableEffects)
	{
		rootPause.SetActiveRecursively(false);
		
		if(disableEffects)
		{
			mainCamera.SendMessage("SetPostEffectDisabled", typeof(GrayscaleEffect));
			mainCamera.SendMessage("SetPostEffectDisabled", typeof(BlurEffect));		
		}
	}
	public virtual void ClearPauseUI()
	{
		ClearPauseUI(true);
	}
	
	public virtual void SetPauseUI()
	{
		rootPause.SetActiveRecursively(true);
		mainCamera.SendMessage("SetPostEffectEnabled", typeof(GrayscaleEffect));
		mainCamera.SendMessage("SetPostEffectEnabled", typeof(BlurEffect));
	}
	
	/// <summary>
	/// Formation change counts as a pause: isPause is set and PauseManager is told, and Update only
	/// keeps the persona off while this state holds.
	/// </summary>
	public virtual void ChangeStatusToFormationChange()
	{
		state = SceneStatus.FORMATION_CHANGE;
		isPause = true;
		isChangingFormation = true;
		
		rootFormChange.SetActiveRecursively(true);
		GameObject changer = GameObject.Find("FormationChanger");
		changer.SendMessage("StartFormationChangeMode");
		
		PauseManager.SetPauseState(PauseManager.PAUSE_TYPE.DEFAULT, true);
		
		this.SendMessage("ResetApplayRoopAction", SendMessageOptions.DontRequireReceiver);
	}
	
	public virtual void EndFormationChange()
	{
		GameObject changer = GameObject.Find("FormationChanger");
		changer.SendMessage("EndFormationChangeMode", SendMessageOptions.DontRequireReceiver);
		
		isPause = false;
		isChangingFormation = false;
		rootFormChange.SetActiveRecursively(false);
		
		state = SceneStatus.NONE;	
		
		PauseManager.SetPauseState(PauseManager.PAUSE_TYPE.DEFAULT, false);
	}
	
	/// <summary>
	/// Queues a transition without changing state. Callers set WAIT themselves so that nothing else
	/// runs during the delay.
	/// </summary>
	public virtual void setStatusTimer(float timelimit, SceneStatus _status)
	{
		nextState = _status;
		statusTimeLimit = timelimit;
		statusTimer = 0;
	}
	
	/// <summary>
	/// When ConvertStageNameToNumAndIndex returns null for the scene name, or no continue is left,
	/// the player gets the plain game over screen; otherwise the continue prompt is shown. Either
	/// one follows a 3 second wait.
	/// </summary>
	public virtual void GameOver()
	{
		GameObject player = GameObject.Find("Player");
		player.SendMessage("StopSEbyGameOver");
		
		persona.SendMessage("SetActive", false);
		
		string[] stageNumAndIndex = StageSelectController.ConvertStageNameToNumAndIndex(Application.loadedLevelName);
		
		// コンティニュー確認画面を出さないステージの場合
		// （ステージセレクト画面から来ていないステージの場合）
		if(stageNumAndIndex == null || restContinueCount <= 0)
		{
			setCutIn("GameOver");				
			state = SceneStatus.WAIT;
			this.setStatusTimer(3.0f, SceneStatus.GAME_OVER);
		}
		else
		{
			// コンティニュー確認画面
			setCutIn("ContinueCheck");
			state = SceneStatus.WAIT;
			this.setStatusTimer(3.0f, SceneStatus.CONTINUE_CHECK);
		}
	}
	
	/// <summary>
	/// Update's STAGE_CLEAR case then blacks out the screen, resets the continue count and saves.
	/// </summary>
	public virtual void StageClear()
	{
		setCutIn("StageClear");				
		state = SceneStatus.STAGE_CLEAR;
	}
	
	/// <summary>
	/// Saves experience and level, then shows the saving message for 4 seconds of real time.
	/// </summary>
	public virtual void StageClearSave()
	{
		PlayerController pc = GameObject.Find("Player").GetComponent("PlayerController") as PlayerController;
		
		SaveLoadController slc = GameObject.Find("SaveLoad").GetComponent("SaveLoadController") as SaveLoadController;
		slc.StageClearSave(pc.exp, pc.level);
		
		GameObject nowSaving = GameObject.Find("NowSaving");
		nowSaving.SendMessage("Reset", SendMessageOptions.DontRequireReceiver);
		nowSaving.SendMessage("Play", (object)true, SendMessageOptions.DontRequireReceiver);
		targetTimeToDisappearNowSaving = Time.realtimeSinceStartup + 4.0f;
	}
	
	public virtual void ShiftStageSave()
	{
		PlayerController pc = GameObject.Find("Player").GetComponent("PlayerController") as PlayerController;
		
		SaveLoadController slc = GameObject.Find("SaveLoad").GetComponent("SaveLoadController") as SaveLoadController;
		slc.ShiftStageSave(pc.exp, pc.level);
	}
	
	
	/// <summary>
	/// Writes the restart point only for scenes that resolve to a stage number and index. The three
	/// listed scenes save without showing the message, and their deadline is set to now so Update
	/// hides any message on the next frame.
	/// </summary>
	public virtual void StageStartSave()
	{
		SaveLoadController slc = GameObject.Find("SaveLoad").GetComponent("SaveLoadController") as SaveLoadController;
		string[] stageNumAndIndex = StageSelectController.ConvertStageNameToNumAndIndex(Application.loadedLevelName);
		
		if(stageNumAndIndex != null)
		{
			
			slc.StageStartSave(stageNumAndIndex[0], stageNumAndIndex[1], sceneInit_hp, sceneInit_sp, sceneInit_slaves, sceneInit_formation, sceneInit_view);
			
			// 自動セーブの対象に入っていないステージのみの場合は「セーブしました」を出さない
			if(Application.loadedLevelName != "Stage5_boss2"
			&& Application.loadedLevelName != "Stage5_boss4"
			&& Application.loadedLevelName != "Stage3_boss2")
			{
				GameObject nowSaving = GameObject.Find("NowSaving");
				nowSaving.SendMessage("Reset", SendMessageOptions.DontRequireReceiver);
				nowSaving.SendMessage("Play", (object)true, SendMessageOptions.DontRequireReceiver);
				targetTimeToDisappearNowSaving = Time.realtimeSinceStartup + 4.0f;
			}
			else
			{
				targetTimeToDisappearNowSaving = Time.realtimeSinceStartup;
			}
		}
	}
	
	/// <summary>
	/// Clears the per-scene save data and puts the current play level back. It then writes a
	/// stage-start record from the hp, sp, slaves and formation still held in saveData, plus this
	/// scene's starting camera view.
	/// </summary>
	public virtual void GameOverContinueSave()
	{
		SaveLoadController slc = GameObject.Find("SaveLoad").GetComponent("SaveLoadController") as SaveLoadController;
		string[] stageNumAndIndex = StageSelectController.ConvertStageNameToNumAndIndex(Application.loadedLevelName);
		int storedSceneInit_view = sceneInit_view;
		slc.Clear_EachSceneSaveData();
		slc.saveData.play_level = currentPlayLevel;
		if(stageNumAndIndex != null)
			slc.StageStartSave(stageNumAndIndex[0], stageNumAndIndex[1], slc.saveData.hp, slc.saveData.sp, slc.saveData.slaves, slc.saveData.formation, storedSceneInit_view);
	}
	
	/// <summary>
	/// Plays the click sound, opens the help screen on its last saved or default item, and hides
	/// the battle UI while keeping the pause effects.
	/// </summary>
	public virtual void StartGameExplanation()
	{
		if(pauseMenuClickAudioSource != null)
		{
			SoundUtility.PlaySoundByCurrentSEVolume(pauseMenuClickAudioSource, pauseMenuClickVolume);
		}
		
		rootExplanation.SetActiveRecursively(true);
		rootExplanation.SendMessage("SelectSavedObjectOrDefaultObject");
		battleUpperUIParts.SetActiveRecursively(false);
		battleBottomUIParts.SetActiveRecursively(false);
		ClearPauseUI(false);
		
		state = SceneStatus.GAME_EXPLANATION;
		
		inputPause = inputCancel = false;
	}
	
	/// <summary>
	/// Saves the help screen's selection before hiding it so the next visit reopens on it, then
	/// returns to the pause menu with the help button selected.
	/// </summary>
	public virtual void EndGameExplanation()
	{
		SetPauseUI();
		battleUpperUIParts.SetActiveRecursively(true);
		battleBottomUIParts.SetActiveRecursively(true);
		
		rootExplanation.SendMessage("SaveCurrentSelection");
		
		rootExplanation.SetActiveRecursively(false);
		
		this.SendMessage("SelectGameObject", GameObject.Find("ControllerExplanationButton"));
		state = SceneStatus.PAUSE;
	}
	
	/// <summary>
	/// The guard makes repeat calls harmless. The TITLE state and the game over input call this
	/// every frame, but the first call moves state to TITLE_BACKING.
	/// </summary>
	public virtual void TitleBack()
	{
		if(state == SceneStatus.TITLE_BACKING) return;
		
		// Under TitleMenuController.IsTrialVersion, leaving this scene stores stage "2", index "0"
		// with every status value at -1.
		if(Application.loadedLevelName == "Stage2_boss" && TitleMenuController.IsTrialVersion)
		{
			SaveLoadController slc = GameObject.Find("SaveLoad").GetComponent("SaveLoadController") as SaveLoadController;
			slc.StageStartSave("2", "0", -1, -1, -1, -1, -1);
		}
		
		if(pauseMenuClickAudioSource != null)
		{
			SoundUtility.PlaySoundByCurrentSEVolume(pauseMenuClickAudioSource, pauseMenuClickVolume);
		}
		
		PauseManager.SetPauseState(PauseManager.PAUSE_TYPE.DEFAULT, false);
		
		NowLoadingController nlc = GameObject.Find("UILoading").GetComponent("NowLoadingController") as NowLoadingController;
		nlc.SetAnimationFlag(false);
		nlc.NowLoadingStart("TitleMenu");
		
		state = SceneStatus.TITLE_BACKING;
		
		continueCountOnCurrentScene = 0;
	}

	public virtual void ResumeBack()
	{
		
	}
	
	/// <summary>
	/// Saves the ending start under the current stage number with index "0", or stage "5" when the
	/// scene name is not recognized. It then loads the credits with a 4 second fade and stays in
	/// WAIT until the scene changes.
	/// </summary>
	public virtual void EndingStart()
	{
		SaveLoadController slc = GameObject.Find("SaveLoad").GetComponent("SaveLoadController") as SaveLoadController;
		
		string[] stageNumAndIndex = StageSelectController.ConvertStageNameToNumAndIndex(Application.loadedLevelName);
		if(stageNumAndIndex != null)
			slc.StageStartSave(stageNumAndIndex[0], "0", -1, -1, -1, -1, sceneInit_view);
		else
			slc.StageStartSave("5", "0", -1, -1, -1, -1, sceneInit_view);
		
		PauseManager.SetPauseState(PauseManager.PAUSE_TYPE.DEFAULT, false);
		
		NowLoadingController nlc = GameObject.Find("UILoading").GetComponent("NowLoadingController") as NowLoadingController;
		nlc.SetAnimationFlag(false);
		nlc.SetFadeTime(4.0f);
		nlc.NowLoadingStart("EndCreditRoll");
		
		state = SceneStatus.WAIT;
		
		continueCountOnCurrentScene = 0;
	}
	
	/// <summary>
	/// The guard ignores repeat calls; it hides the pause menu and its effects so the pause image
	/// can be seen.
	/// </summary>
	public virtual void ShowImageOnPause()
	{
		if(state == SceneStatus.PAUSE_IMAGE) return;
		
		if(pauseMenuClickAudioSource != null)
		{
			SoundUtility.PlaySoundByCurrentSEVolume(pauseMenuClickAudioSource, pauseMenuClickVolume);
		}
		
		inputPause = inputCancel = false;
		ClearPauseUI();
		
		state = SceneStatus.PAUSE_IMAGE;
	}
	
	/// <summary>
	/// Starts loading shiftScene, holds WAIT until the new scene arrives, resets the continue count
	/// and saves experience and level.
	/// </summary>
	public virtual void ShiftStage()
	{
		NowLoadingController nlc = GameObject.Find("UILoading").GetComponent("NowLoadingController") as NowLoadingController;
		nlc.SetAnimationFlag(true);
		nlc.NowLoadingStart(shiftScene);
		
		state = SceneStatus.WAIT;
		
		continueCountOnCurrentScene = 0;
		
		ShiftStageSave();
	}
	
	public virtual bool isBattle()
	{ 
		return state == SceneStatus.NONE; 
	}
	
	/// <summary>
	/// True during battle and during formation change.
	/// </summary>
	public virtual bool isToAnimateKickback()
	{
		return state == SceneStatus.NONE || state == SceneStatus.FORMATION_CHANGE; 
	}
	
	/// <summary>
	/// AnchorsOff turns off every anchor's UIAnchor during events, and this turns them back on when
	/// battle resumes.
	/// </summary>
	private void AnchorsOn()
	{
		if(!isAnchor)
		{
			foreach(GameObject ua in anchors)
				ua.GetComponent("UIAnchor").active = true;
			isAnchor = true;
		}
	}
	
	private void AnchorsOff()
	{
		if(isAnchor)
		{
			foreach(GameObject ua in anchors)
				ua.GetComponent("UIAnchor").active = false;
			isAnchor = false;
		}
	}
	
	public virtual bool isEventLookBackward()
	{
		return eventLookBackward;
	}
	
	/// <summary>
	/// isShiftingStage makes canShiftStage return false until Update next runs NONE or
	/// TITLE_BACKING. It also stops a second shift from starting while one is in progress.
	/// </summary>
	public virtual void SetShiftStage(dynamic _shiftScene)
	{
		isShiftingStage = true;
		state = SceneStatus.SHIFT_STAGE;
		shiftScene = _shiftScene;
		
		SaveLoadController slc = GameObject.Find("SaveLoad").GetComponent("SaveLoadController") as SaveLoadController;
		slc.SetParams();
	}
	
	/// <summary>
	/// Builds a Hashtable of string values for the named cut-in and hands it to the cut-in
	/// controller. GameOver and ContinueCheck first send the table to the background controller,
	/// then overwrite fadeTime and add offsetTime and cutInName for the foreground. An unknown name
	/// sends an empty table.
	/// </summary>
	void setCutIn(string name)
	{
		Hashtable args = new Hashtable();
		switch(name)
		{
		case "StageStart":
			args["fadeTime"] = "2";
			args["waitTIme"] = "1";
			args["type"] = "ALPHA";
			args["cutInName"] = "CutInGraphStageStart";
			break;
		
		case "StageClear":
			args["fadeTime"] = "1";
			args["waitTIme"] = "1";
			args["type"] = "ALPHA_FADEIN";
			args["cutInName"] = "CutInGraphStageEnd";
			break;
		
		case "GameOver":
			args["fadeTime"] = "3";
			args["waitTIme"] = "1";
			args["type"] = "ALPHA_FADEIN";
			cutInBg.SetCutIn(args);
			
			args["offsetTime"] = "2";
			args["fadeTime"] = "2";
			args["cutInName"] = "CutInGraphGameOver";
			
			break;
			
		case "ContinueCheck":
			args["fadeTime"] = "3";
			args["waitTIme"] = "1";
			args["type"] = "ALPHA_FADEIN";
			cutInBg.SetCutIn(args);
			
			args["offsetTime"] = "2";
			args["fadeTime"] = "2";
			args["cutInName"] = "CutsInContinue";
			cutIn.SetCutIn(args);
			
			return;
			
		case "BlackOut":
			args["fadeTime"] = "2";
			args["waitTIme"] = "1";
			args["type"] = "ALPHA_FADEIN";
			cutInBg.SetCutIn(args);
			break;
		}
		
		cutIn.SetCutIn(args);
	}
	
	private void TitleBackByGameOver()
	{
		TitleBack();
	}

	/// <summary>
	/// Uses up one continue and reloads the current scene. The callback after the fade-out disables
	/// StageObjects and destroys StageCommon before the new scene loads.
	/// </summary>
	public virtual void OnClickContinueYes(GameObject obj)
	{
		Debug.Log("ContinueYes");
		
		restContinueCount--;
		
		NowLoadingController nlc = GameObject.Find("UILoading").GetComponent("NowLoadingController") as NowLoadingController;
		nlc.SetAnimationFlag(true);
		nlc.SetCallbackAfterFadeout(new Action(() => {
			// リビルド対策
			GameObject stageObjects = GameObject.Find("StageObjects");
			if(stageObjects)	stageObjects.SetActiveRecursively(false);
			
			GameObject stageCommon = GameObject.Find("StageCommon");
			UnityEngine.Object.Destroy(stageCommon);
		}));
		
		// The restart save is written before the loader starts.
		GameOverContinueSave();
		nlc.NowLoadingStart(Application.loadedLevelName);
		
		state = SceneStatus.WAIT;
		
		// Both prompt buttons are muted and reset with ResetOnClick.
		Component com = GameObject.Find("CutInGraphContinueYes").GetComponent("UIButtonSound");
		if(com) com.SendMessage("SetVolume", 0f, SendMessageOptions.RequireReceiver);
		
		com = GameObject.Find("CutInGraphContinueYes").GetComponent("UIButtonMessage");
		if(com) com.SendMessage("ResetOnClick");
		
		com = GameObject.Find("CutInGraphContinueNo").GetComponent("UIButtonSound");
		if(com) com.SendMessage("SetVolume", 0f, SendMessageOptions.RequireReceiver);
		
		com = GameObject.Find("CutInGraphContinueNo").GetComponent("UIButtonMessage");
		if(com) com.SendMessage("ResetOnClick");
		
		// Counted after the reload starts; the static field keeps the count for the reloaded
		// scene.
		continueCountOnCurrentScene++;
	}
	
	public virtual int GetContinueCountOnCurrentScene()
	{
		return continueCountOnCurrentScene;
	}
	
	/// <summary>
	/// Sends the continue count for this scene to the given object through SendMessage; nothing is
	/// sent when it is null.
	/// </summary>
	public virtual void PassContinueCountOnCurrentSceneToCallback(dynamic callbackObj)
	{
		if(callbackObj != null)
		{
			callbackObj.SendMessage("SetContinueCountOnCurrentScene", continueCountOnCurrentScene, SendMessageOptions.DontRequireReceiver);
		}
	}

	
	/// <summary>
	/// Returns to the title, resets the continue count and mutes and resets both prompt buttons as
	/// the Yes path does.
	/// </summary>
	public virtual void OnClickContinueNo(GameObject obj)
	{
		Debug.Log("ContinueNo");
		
		TitleBackByGameOver();
		continueCountOnCurrentScene = 0;
		
		Component com = GameObject.Find("CutInGraphContinueYes").GetComponent("UIButtonSound");
		if(com) com.SendMessage("SetVolume", 0f, SendMessageOptions.RequireReceiver);
		
		com = GameObject.Find("CutInGraphContinueYes").GetComponent("UIButtonMessage");
		if(com) com.SendMessage("ResetOnClick");
		
		com = GameObject.Find("CutInGraphContinueNo").GetComponent("UIButtonSound");
		if(com) com.SendMessage("SetVolume", 0f, SendMessageOptions.RequireReceiver);
		
		com = GameObject.Find("CutInGraphContinueNo").GetComponent("UIButtonMessage");
		if(com) com.SendMessage("ResetOnClick");
	}
	

	
	/// <summary>
	/// Destroys every object tagged Shot. Unity's Destroy takes effect at the end of the frame, so
	/// shots still exist for the rest of this one.
	/// </summary>
	public virtual void DestroyShots()
	{
		GameObject[] shots = null;
		shots = GameObject.FindGameObjectsWithTag("Shot");
		
		if(shots != null)
		{
			foreach(GameObject shot in shots)
			{
				Destroy(shot);
			}
		}
	}
	
	
	/// <summary>
	/// Sets isFirstLoad on the SaveLoad object's controller when this controller is destroyed,
	/// which happens when the scene is unloaded.
	/// </summary>
	public virtual void OnDestroy()
	{
		GameObject saveLoad = GameObject.Find("SaveLoad");
		if(saveLoad != null)
		{
			SaveLoadController slc = saveLoad.GetComponent("SaveLoadController") as SaveLoadController;
			if(slc != null)
				slc.isFirstLoad = true;
		}
	}
}
