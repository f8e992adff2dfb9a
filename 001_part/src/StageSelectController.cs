/*
 * Stage-select screen. Left and right pick a stage between 0 and the highest unlocked index from
 * the save data, confirming starts the loader on that stage, and back returns to the slot screen.
 * Input is edge-detected each frame. Stage names follow "Stage{n}_{sub}", and two static helpers
 * convert between that form and its parts. Confirming is refused until timeToActivateMenuClick
 * seconds have passed, and after either confirm or back, isActive turns off all input handling.
 */
using UnityEngine;
using System;

[Serializable]
public class StageSelectController : MonoBehaviour {
    
	private bool isActive=true;
    
	public GameObject nameRoot;
    public GameObject imgRoot;
    public GameObject textRoot;
    public GameObject selectorLeft;
    public GameObject selectorRight;
	private int selectLastIndex=2;// 前回の設定（連続で入力されないように)
	private int selectIndex=2;// ステージ番号
	/// <summary>
	/// Upper bound of the selection, taken from save.nextStageIndex in Start.
	/// </summary>
	private int selectIndexMax=2;
	private SaveLoadController save;
	
	// パッド入力用
	private float previousHorizontalInput;
	private bool inputLeft;
	private bool inputRight;
	private bool inputEnter;
	private bool inputBack;
	private TweenColorJs selectorLeftTween;
	private TweenColorJs selectorRightTween;
	
	/// <summary>
	/// Seconds after opening before confirm is accepted. pastTime only grows while the screen is
	/// active.
	/// </summary>
	public float timeToActivateMenuClick=1.0f;
	private float pastTime=0;


    public AudioClip SE_enter;
    public AudioClip SE_tap;

    /// <summary>
    /// For example, (3, "0") gives "Stage3_0".
    /// </summary>
    public static string ConvertStageIndexToName(object stageNum,object indexInStage) {
        return "Stage"+stageNum+"_"+indexInStage;
    }

    
    /// <summary>
    /// "Stage3_0" gives ["3","0"]. "Stage3" and "Stage3_0_1" give null, and "Stage_0" gives
    /// ["","0"]. A non-string argument throws on the cast.
    /// </summary>
    public static string[] ConvertStageNameToNumAndIndex(object name) {
        string str = (string)name;
        if( !str.StartsWith("Stage") || !str.Contains("_")){
            return null;
        }
        else {
            string[] num = str.Substring("Stage".Length).Split("_".ToCharArray());
            if(num.Length != 2){
                return null;
            }
            string stageIndex = num[0];
            string subIndex = num[1];
            return new string[]{ stageIndex , subIndex };
        }
    }

    /// <summary>
    /// Defaults to the highest unlocked stage. If the saved hp is above zero, it uses the saved
    /// stageIndex instead, which int.Parse requires to be numeric.
    /// </summary>
    public virtual void Start() {
        save=(SaveLoadController)GameObject.Find("SaveLoad").GetComponent("SaveLoadController");
        selectIndexMax=save.nextStageIndex;
        selectIndex=selectIndexMax;
        SaveLoadController saveObject = GameObject.Find("SaveLoad").GetComponent("SaveLoadController") as SaveLoadController;
        if(saveObject.saveData.hp>0) selectIndex=int.Parse(saveObject.saveData.stageIndex);
        selectorLeftTween=(TweenColorJs)selectorLeft.GetComponent(typeof(TweenColorJs));
        selectorRightTween=(TweenColorJs)selectorRight.GetComponent(typeof(TweenColorJs));
        UpdateDisplay();
    }

    /// <summary>
    /// Plays the tap sound and pushes the index as a float to the three display roots. Because
    /// Start calls it, the sound also plays when the screen opens.
    /// </summary>
    public virtual void UpdateDisplay() {
        audioPlay(SE_tap);
        nameRoot.SendMessage("UpdateNum",selectIndex*1.0f);
        imgRoot.SendMessage("UpdateNum",selectIndex*1.0f);
        textRoot.SendMessage("UpdateNum",selectIndex*1.0f);
        UpdateSelectArrowState();
    }
	
	public virtual void Update() {
		if(isActive){
			selectLastIndex=selectIndex;
			UpdateInput();
			//キーボード操作
			if(inputLeft){
				// Selection is clamped to 0..selectIndexMax. At either end a press does nothing,
				// with no sound and no redraw.
				if(selectIndex>0) {
					selectIndex--;
					UpdateDisplay();
				}
			}
			else if(inputRight){
				if(selectIndex<selectIndexMax) {
					selectIndex++;
					UpdateDisplay();
				}
			}
			//キーボード操作
			
			if(pastTime>=timeToActivateMenuClick){
                // If the selected stage is the saved one, it resumes the saved sub-stage.
                // Otherwise it clears per-scene data and saves a new start at sub-stage "0",
                // carrying over hp, sp, units, formation and view; for example, saved "2" with 1
                // selected loads "Stage1_0".
                if(inputEnter) {
                    audioPlay(SE_enter);
                    isActive=false;
                    SceneController.ResetContinueCount();
                    NowLoadingController nowLoadController = GameObject.Find("UILoading").GetComponent("NowLoadingController") as NowLoadingController;
                    nowLoadController.SetAnimationFlag(true);
                    SaveLoadController saveController = GameObject.Find("SaveLoad").GetComponent("SaveLoadController") as SaveLoadController;
                    string subNameToInput = "0";
                    if( int.Parse(saveController.saveData.stageIndex)==selectIndex){
                        subNameToInput = saveController.saveData.subStageName;
                    }
                    else {
                        saveController.Clear_EachSceneSaveData();
                        saveController.StageStartSave(""+selectIndex,subNameToInput,
                            saveController.saveData.hp,
                            saveController.saveData.sp,
                            saveController.saveData.slaves,
                            saveController.saveData.formation,
                            saveController.saveData.view);
                    }
                    string nameToInput = ConvertStageIndexToName(selectIndex,subNameToInput);
                    nowLoadController.NowLoadingStart(nameToInput);
                    // Parsing the built name back yields selectIndex, which becomes
                    // currentStageIndex.
                    string[] numAndIndex = ConvertStageNameToNumAndIndex(nameToInput);
                    saveController.currentStageIndex = int.Parse(numAndIndex[0]);
                }
			}
            // Back is not delayed by timeToActivateMenuClick.
            if(inputBack) {
                isActive=false;
                NowLoadingController nowLoadController = GameObject.Find("UILoading").GetComponent("NowLoadingController") as NowLoadingController;
                nowLoadController.SetAnimationFlag(false);
                nowLoadController.NowLoadingStart("LoadSlot");
            }
			
			pastTime+=Time.deltaTime;
		}
	}
	
	
	/// <summary>
	/// A direction fires only on the frame the axis crosses ±0.3. Going from 0 to −1 sets inputLeft
	/// once; holding at −1 does not repeat.
	/// </summary>
	public virtual void UpdateInput(){
		float horizontalInput=Input.GetAxisRaw("Horizontal");
		
        inputLeft=horizontalInput<-0.3 && !(previousHorizontalInput<-0.3);
        inputRight=horizontalInput>0.3 && !(previousHorizontalInput>0.3);
        
		//キーボード用
		inputEnter=false;
		if(cInput.GetButtonUp("Attack")) inputEnter=true;
		
		inputBack=false;
		if(cInput.GetKeyUp("Catch")||cInput.GetKeyUp("Run")) inputBack=true;
		
		previousHorizontalInput=horizontalInput;
	}
    
    public virtual void UpdateSelectArrowState() {
        Color color1;
        Color color2;
        // Each arrow is hidden when the selection sits at its end of the range.
        if(selectIndex>0) selectorLeft.SetActiveRecursively(true);
        else if(selectIndex==0) selectorLeft.SetActiveRecursively(false);
        if(selectIndex<selectIndexMax) selectorRight.SetActiveRecursively(true);
        else selectorRight.SetActiveRecursively(false);
    }
    
    /// <summary>
    /// Restarts playback only when the clip name differs or nothing is playing, so repeated taps of
    /// the same sound don't cut it off.
    /// </summary>
    public virtual void audioPlay(AudioClip se) {
        if(audio.clip==null) audio.clip=se;
        if(audio.clip.name!=se.name || !audio.isPlaying) {
            audio.clip=se;
            audio.Stop();
            SoundUtility.PlaySoundByCurrentSEVolume(audio);
        }
    }
}
