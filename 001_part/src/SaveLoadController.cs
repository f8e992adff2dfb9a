/*
 * Manages three save slots kept in PlayerPrefs, each a JSON record under keyPrefix plus the slot
 * number. DisplaySlots reads every slot for the slot menu, hands each record to its status object,
 * and links keyboard navigation between the slots that hold data. Load reads the slot named by
 * saveSlotIndex, fills the fields through SetSaveSlotIndex, then passes itself to
 * PlayerController.PlayerAwake. The save methods build hashtables and send them by SendMessage to
 * SavePlayerPrefs, which merges them into the stored record. saveSlotIndex picks the key for every
 * read and write, and mode decides both which menu titles show and how a record is read.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]

public class SaveLoadController : MonoBehaviour {

  /// <summary>
  /// Difficulty values stored as play_level; LEVEL_NORMAL is the fallback whenever a record has no
  /// play_level.
  /// </summary>
  [System.NonSerialized]
  public static int LEVEL_NORMAL = 0;
  [System.NonSerialized]
  public static int LEVEL_EASY = 1;
  /// <summary>
  /// mode takes one of these three values; it selects the menu titles DisplaySlots hides and which
  /// branch SetSaveSlotIndex uses.
  /// </summary>
  private static int MODE_SAISHOKARA = 0;
  private static int MODE_LOAD = 1;
  private static int MODE_SAVE = 2;

  /// <summary>
  /// Slot n is stored under this prefix followed by n, for example "suika100_2" for slot 2.
  /// </summary>
  private static string keyPrefix="suika100_";

  public int mode = SaveLoadController.MODE_LOAD;
  
  /// <summary>
  /// Slot whose key GetKeyName returns; DisplaySlots uses slots 1 to 3.
  /// </summary>
  public int saveSlotIndex = 2;

  public bool isFirstLoad = true;
  
  /// <summary>
  /// StageClearSave advances nextStageIndex only while currentStageIndex equals it, so replaying an
  /// earlier stage does not move progress.
  /// </summary>
  public int nextStageIndex ;
  public int currentStageIndex ;
  
  public int exp = 150;
  public int lv = 1;
  public FormationStatus initFormation = FormationStatus.CIRCLE;

  /// <summary>
  /// Per-scene data; Clear_EachSceneSaveData replaces it with a new SaveData, so it is rebuilt
  /// rather than edited in place.
  /// </summary>
  public SaveData saveData = new SaveData();

  /// <summary>
  /// Progress values used in place of a record when a slot starts from scratch.
  /// </summary>
  public int initNextStageIndex;
  public int initExp;
  public int initLv = 1;

  /// <summary>
  /// Upper bound for nextStageIndex: with nextStageIndex at 5, clearing stage 5 leaves it at 5.
  /// </summary>
  [System.NonSerialized]
  public static int MAX_STAGE_INDEX = 5;

  private PlayerController playerController;

  /// <summary>
  /// Set by DisplaySlots and consumed by the next Update.
  /// </summary>
  private GameObject defaultSelectedSlot=null;

  private int previousHorizontalInput=0;
 
  public void Awake(){
  }

  /// <summary>
  /// Counts slots 1 to 3 whose stored string is non-empty; the string is not parsed, so any
  /// non-empty value counts.
  /// </summary>
  public int GetExistSlotCount(){
    int existSlotCount=0;
    
    {
	  string prefsValue;
	  prefsValue = PlayerPrefs.GetString(SaveLoadController.keyPrefix + "1");
	  existSlotCount += string.IsNullOrEmpty( prefsValue ) ? 0 : 1;
    }
    

    {
	  string prefsValue;
	  prefsValue = PlayerPrefs.GetString(SaveLoadController.keyPrefix + "2");
	  existSlotCount += string.IsNullOrEmpty( prefsValue ) ? 0 : 1;
    }
	
    {
	  string prefsValue;
	  prefsValue = PlayerPrefs.GetString(SaveLoadController.keyPrefix + "3");
	  existSlotCount += string.IsNullOrEmpty( prefsValue ) ? 0 : 1;
    }
    
    return existSlotCount;
  }

  /// <summary>
  /// Needs SlotSaveStatus1 to 3, Slot objects with UIButtonKeys and the three title objects in the
  /// scene; a missing one makes GameObject.Find return null and the call throws.
  /// </summary>
  public void DisplaySlots() {

    string prefsValue;
	UnityScript.Lang.Array existSlotIndexes = new UnityScript.Lang.Array();

    prefsValue = PlayerPrefs.GetString(SaveLoadController.keyPrefix + "1");
    // An empty slot gets a hashtable holding only saveSlotIndex, so its status object receives one
    // entry.
    var slotSaveData1 = !string.IsNullOrEmpty(prefsValue)?(System.Collections.Hashtable)JSONParse.Parse(prefsValue):new System.Collections.Hashtable();
	if( !string.IsNullOrEmpty( prefsValue ) ){
	  existSlotIndexes[ existSlotIndexes.length ] = 1;
	}
	slotSaveData1["saveSlotIndex"]=1;
    var slotSaveStatus1 = GameObject.Find("SlotSaveStatus1");
    slotSaveStatus1.SendMessage("SlotAwake" , slotSaveData1 );
    slotSaveStatus1.SendMessage( this.mode != SaveLoadController.MODE_SAISHOKARA ? "SetAsContinueMode" : "SetAsFromStartMode"  );
    var slotSaveStatus2 = GameObject.Find("SlotSaveStatus2");
    prefsValue = PlayerPrefs.GetString(SaveLoadController.keyPrefix + "2");
    System.Collections.Hashtable slotSaveData2=null;
    if( !string.IsNullOrEmpty( prefsValue ) ){
	  slotSaveData2 = (System.Collections.Hashtable)JSONParse.Parse(prefsValue);
	  existSlotIndexes[ existSlotIndexes.length ] = 2;
	}else{
	  slotSaveData2 = new System.Collections.Hashtable();
	}
	slotSaveData2["saveSlotIndex"]=2;
    slotSaveStatus2.SendMessage("SlotAwake" , slotSaveData2 );
    slotSaveStatus2.SendMessage( this.mode != SaveLoadController.MODE_SAISHOKARA ? "SetAsContinueMode" : "SetAsFromStartMode" );
    var slotSaveStatus3 = GameObject.Find("SlotSaveStatus3");
    prefsValue = PlayerPrefs.GetString(SaveLoadController.keyPrefix + "3");
    System.Collections.Hashtable slotSaveData3=null;
    if( !string.IsNullOrEmpty( prefsValue ) ){
	  slotSaveData3 = (System.Collections.Hashtable)JSONParse.Parse(prefsValue);
	  existSlotIndexes[ existSlotIndexes.length ] = 3;
	}else{
	  slotSaveData3 = new System.Collections.Hashtable();
	}
	slotSaveData3["saveSlotIndex"]=3;
    slotSaveStatus3.SendMessage("SlotAwake" , slotSaveData3 );
    slotSaveStatus3.SendMessage( this.mode != SaveLoadController.MODE_SAISHOKARA ? "SetAsContinueMode" : "SetAsFromStartMode" );

    if( this.mode == SaveLoadController.MODE_SAISHOKARA ){
      GameObject.Find( "load_title" ).active=false;
      GameObject.Find( "save_title" ).active=false;
    }else{
      // Chains only the filled slots: if slots 1 and 3 hold data, Slot1 down goes to Slot3, Slot3
      // up goes to Slot1, and the ends have their outer links reset, so empty slot 2 is skipped.
      if( existSlotIndexes.length > 0 ){
		// The first filled slot becomes the default selection, applied by Update on the next
		// frame.
		this.defaultSelectedSlot = GameObject.Find("Slot" + existSlotIndexes[0]);
		var btnkeys = this.defaultSelectedSlot.GetComponent("UIButtonKeys") as UIButtonKeys;
		btnkeys.SendMessage("ResetSelectOnUp");
		UIButtonKeys beforeBtnkeys = btnkeys;

		for( int i=1; i<existSlotIndexes.length; i++ ){
		  var buttonkeyComponent = GameObject.Find("Slot"+existSlotIndexes[i]).GetComponent("UIButtonKeys") as UIButtonKeys;
		  beforeBtnkeys.SendMessage( "SetSelectOnDown" , buttonkeyComponent );
		  buttonkeyComponent.SendMessage( "SetSelectOnUp" , beforeBtnkeys );
		  beforeBtnkeys = buttonkeyComponent;
		}

		GameObject.Find("Slot" + existSlotIndexes[ existSlotIndexes.length-1 ]).SendMessage("ResetSelectOnDown");
      }
      
      // Load mode leaves only load_title visible and save mode only save_title.
      if( this.mode == SaveLoadController.MODE_LOAD ){
        GameObject.Find( "reset_title" ).active=false;
        GameObject.Find( "save_title" ).active=false;
      }else if( this.mode == SaveLoadController.MODE_SAVE ){
        GameObject.Find( "reset_title" ).active=false;
        GameObject.Find( "load_title" ).active=false;
      }
    }
  }

  public void Load(){
    
    // Throws if no Player object exists; the rest runs only when it has a PlayerController.
    playerController = GameObject.Find( "Player" ).GetComponent("PlayerController") as PlayerController;

    if(playerController){
      string prefsValue = PlayerPrefs.GetString( this.GetKeyName() );
      var slotSaveData = JSONParse.Parse( prefsValue ) as System.Collections.Hashtable;

      // An empty or unparsable record forces the from-scratch path even when mode was load.
      if( prefsValue == string.Empty || prefsValue==null || slotSaveData==null ){
	this.mode = SaveLoadController.MODE_SAISHOKARA;
      }

      // SetSaveSlotIndex is called while mode is still the from-scratch value, so it takes its
      // reset branch; mode becomes load only afterward.
      if( this.mode == SaveLoadController.MODE_SAISHOKARA ){
	System.Collections.Hashtable hash = new System.Collections.Hashtable();
	hash["saveSlotIndex"] = this.saveSlotIndex;
	// If the slot held a record, its play_level is kept when the slot is restarted; otherwise
	// LEVEL_NORMAL is used.
	hash["play_level"] = slotSaveData != null && slotSaveData.ContainsKey("play_level") ? slotSaveData["play_level"] : SaveLoadController.LEVEL_NORMAL;
	this.SetSaveSlotIndex(hash);

	this.mode = SaveLoadController.MODE_LOAD;
      }else{
	this.SetSaveSlotIndex( slotSaveData );
      }
      
      // PlayerAwake receives this only after all fields are filled.
      playerController.PlayerAwake( this );
      this.isFirstLoad=false;
    }
  }

  public void SetSaveSlotIndex( System.Collections.Hashtable slotSaveData ){

    // A full record has more than one entry; the from-scratch hash from Load has two entries, but
    // the mode test sends it to the reset branch. A full record must contain saveSlotIndex,
    // nextStageIndex, exp and lv or the lookups throw.
    if( slotSaveData.Count > 1 && this.mode == SaveLoadController.MODE_LOAD ){
      this.saveSlotIndex = int.Parse(slotSaveData["saveSlotIndex"].ToString());
      this.nextStageIndex = int.Parse(slotSaveData["nextStageIndex"].ToString());
      this.exp = int.Parse(slotSaveData["exp"].ToString());
      this.lv = int.Parse(slotSaveData["lv"].ToString());

      // Cleared first, so fields missing from the record keep SaveData defaults; view falls back
      // to -1 and play_level to LEVEL_NORMAL.
      this.Clear_EachSceneSaveData();

      if( slotSaveData.ContainsKey("stageIndex") )saveData.stageIndex = slotSaveData["stageIndex"].ToString();
      if( slotSaveData.ContainsKey("subStageName") )saveData.subStageName = slotSaveData["subStageName"].ToString();
      if( slotSaveData.ContainsKey("hp") )saveData.hp = int.Parse(slotSaveData["hp"].ToString());
      if( slotSaveData.ContainsKey("sp") )saveData.sp = int.Parse(slotSaveData["sp"].ToString());
      if( slotSaveData.ContainsKey("slaves") )saveData.slaves = int.Parse(slotSaveData["slaves"].ToString());
      if( slotSaveData.ContainsKey("formation") )saveData.formation = int.Parse(slotSaveData["formation"].ToString());
      if( slotSaveData.ContainsKey("view") ){
		saveData.view = int.Parse(slotSaveData["view"].ToString());
      }else{
		saveData.view = -1;
      }
      if( slotSaveData.ContainsKey("play_level") ){
		saveData.play_level = int.Parse(slotSaveData["play_level"].ToString());
      }else{
		saveData.play_level = SaveLoadController.LEVEL_NORMAL;
      }
	  

      int hasResumeDataFlag=0;
      // Nonzero hasResumeData makes the resumeData_ values override the stage, hp, sp, slaves,
      // formation and view read above. Save_EachSceneData writes it as 0, so records it last wrote
      // skip this branch.
      if( slotSaveData.ContainsKey("hasResumeData") && int.TryParse( slotSaveData["hasResumeData"].ToString() , out hasResumeDataFlag ) && hasResumeDataFlag != 0 ){
		saveData.stageIndex = slotSaveData["resumeData_StageIndex"].ToString();
		saveData.subStageName = slotSaveData["resumeData_StageSubIndex"].ToString();
		saveData.hp = int.Parse(slotSaveData["resumeData_currentHp"].ToString());
		saveData.sp = int.Parse(slotSaveData["resumeData_currentSake"].ToString());
		saveData.slaves = int.Parse(slotSaveData["resumeData_currentSlaves"].ToString());
		saveData.formation = int.Parse(slotSaveData["resumeData_currentFormation"].ToString());
	  if( slotSaveData.ContainsKey("resumeData_currentView") )saveData.view = int.Parse(slotSaveData["resumeData_currentView"].ToString());
      }
    }else{
      // Only saveSlotIndex and play_level come from the hash; progress is reset to the init
      // values.
      this.saveSlotIndex =int.Parse(slotSaveData["saveSlotIndex"].ToString());
      this.nextStageIndex = this.initNextStageIndex;
      this.exp = this.initExp;
      this.lv = this.initLv;
      
      this.Clear_EachSceneSaveData();

      if( slotSaveData.ContainsKey("play_level") ){
		saveData.play_level = int.Parse(slotSaveData["play_level"].ToString());
      }else{
		saveData.play_level = SaveLoadController.LEVEL_NORMAL;
      }
    }
  }

  public void Clear_EachSceneSaveData(){
    this.saveData = new SaveData();
  }

  public void StageClearSave(int _exp , int _level ){
    // Example: currentStageIndex 2 and nextStageIndex 2 give 3; currentStageIndex 1 and
    // nextStageIndex 3 leave 3.
    this.nextStageIndex = ( this.currentStageIndex == this.nextStageIndex && SaveLoadController.MAX_STAGE_INDEX > this.nextStageIndex ) ? this.nextStageIndex + 1 : this.nextStageIndex;
    this.exp = _exp;
    this.lv = _level;

    // view and play_level are read before the clear below wipes them, then restored.
    int playerSelectedView = this.saveData.view;
    int play_level = this.saveData.play_level;
    // Progress is written first, then the scene record is written again pointing at the next
    // stage; both merge into the same key.
    this.Save_ShiftStageData();
    this.Clear_EachSceneSaveData();
    // Concatenation turns the int into text, for example 3 becomes "3".
    saveData.stageIndex = string.Empty + nextStageIndex;
    saveData.view = playerSelectedView;
    saveData.play_level = play_level;
    this.Save_EachSceneData();
  }
  
  public void ShiftStageSave(int _exp , int _level ){
    this.exp = _exp;
    this.lv = _level;
    this.Save_ShiftStageData();
  }

  public void StageStartSave(string stage , string substage , int currentHp , int currentSake , int currentSlaves , int currentFormation , int currentView ){

    saveData.stageIndex = stage;
    saveData.subStageName = substage;
    saveData.hp = currentHp;
    saveData.sp = currentSake;
    saveData.slaves = currentSlaves;
    saveData.formation = currentFormation;
    saveData.view = currentView;

	// play_level is not set here; it keeps what Load or StageClearSave left.
	UnityEngine.Debug.Log( "PlayLevel:" + saveData.play_level );

    this.Save_EachSceneData();
  }

  /// <summary>
  /// Writes progress fields only; because SavePlayerPrefs merges, scene fields already stored stay.
  /// </summary>
  public void Save_ShiftStageData(){
    System.Collections.Hashtable args = new System.Collections.Hashtable();
    args.Add( "exp" , this.exp );
    args.Add( "lv" , this.lv );
    args.Add( "nextStageIndex" , this.nextStageIndex );
    args.Add( "saveSlotIndex" , this.saveSlotIndex );
    args.Add( "key" , this.GetKeyName() );
    // SendMessage on this reaches SavePlayerPrefs on the same GameObject, so this component must
    // sit on it.
    this.SendMessage( "SavePlayerPrefs" , args );
  }

  public void Save_EachSceneData(){
    System.Collections.Hashtable args = new System.Collections.Hashtable();
    args.Add( "exp" , this.exp );
    args.Add( "lv" , this.lv );
    args.Add( "nextStageIndex" , this.nextStageIndex );
    args.Add( "saveSlotIndex" , this.saveSlotIndex );
    args.Add( "key" , this.GetKeyName() );
    // Always 0, clearing any resume flag stored in the record.
    args.Add( "hasResumeData" , 0 );
    args.Add("stageIndex",	saveData.stageIndex );
    args.Add("subStageName",	saveData.subStageName );
    args.Add("hp",		saveData.hp );
    args.Add("sp",		saveData.sp );
    args.Add("slaves",	saveData.slaves );
    args.Add("formation",	saveData.formation );
    args.Add("view",	saveData.view );
    args.Add("play_level",	saveData.play_level );
    this.SendMessage( "SavePlayerPrefs" , args );
  }

  // receiver of the two Save_* above: the record is merged into the one stored under args["key"]
  public void SavePlayerPrefs( System.Collections.Hashtable args ){
    string key = args["key"].ToString();
    // A stored string that does not parse to a hashtable gives an empty record, so only args'
    // entries are kept.
    System.Collections.Hashtable record = JSONParse.Parse( PlayerPrefs.GetString( key ) ) as System.Collections.Hashtable;
    if( record == null ) record = new System.Collections.Hashtable();
    foreach( System.Collections.DictionaryEntry entry in args ){
      // Entries in args overwrite, other stored entries survive, and the "key" entry itself is not
      // stored.
      if( entry.Key.ToString() != "key" ) record[ entry.Key ] = entry.Value;
    }
    PlayerPrefs.SetString( key , JSONParse.ToJSON( record ) );
    // Writes PlayerPrefs to disk immediately rather than waiting for the application to quit.
    PlayerPrefs.Save();
  }

  public string GetKeyName(){
    return SaveLoadController.keyPrefix + this.saveSlotIndex;
  }

  public void SetParams(){
    // Both Player and FormationRoot must exist or these lookups throw; only exp is copied.
    PlayerController playerController = GameObject.Find( "Player" ).GetComponent("PlayerController") as PlayerController;
    FormationController formationController = GameObject.Find("FormationRoot").GetComponent("FormationController") as FormationController;

    this.exp = playerController.exp;
  }

  public void Update(){
    // Sends the default selection once, then clears the field so it is not sent every frame.
    if( this.defaultSelectedSlot ){
      this.defaultSelectedSlot.SendMessage("SetDefaultSelectButton");
      this.defaultSelectedSlot = null;
    }
  }
}
