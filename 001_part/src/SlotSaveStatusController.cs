using UnityEngine;
using System.Collections;

// One slot of the slot screen, on SlotSaveStatus1..3 (SaveLoadController.DisplaySlots sends it the slot's record and
// the mode). Picking the slot's button Slot1..3 (its UIButtonMessage sends SelectSlot here) loads the record and goes to
// the stage select (continue mode), or starts a new game in the slot at the play level Left/Right choose (new-game mode).
[System.Serializable]
public class SlotSaveStatusController : MonoBehaviour {

  private System.Collections.Hashtable slotSaveData = new System.Collections.Hashtable();
  private int saveSlotIndex;
  private bool isContinueMode = true;
  private int playLevel = SaveLoadController.LEVEL_NORMAL;
  private GameObject slotButton;
  private float previousHorizontalInput = 0;

  public void SlotAwake( System.Collections.Hashtable slotSaveData ){
    this.slotSaveData = slotSaveData;
    this.saveSlotIndex = int.Parse( slotSaveData["saveSlotIndex"].ToString() );
    this.slotButton = GameObject.Find( "Slot" + this.saveSlotIndex );
    this.UpdateText();
  }

  public void SetAsContinueMode(){
    this.isContinueMode = true;
    this.UpdateText();
  }

  public void SetAsFromStartMode(){
    this.isContinueMode = false;
    this.UpdateText();
  }

  // DisplaySlots adds saveSlotIndex to every slot; a saved slot has more.
  private bool HasRecord(){
    return this.slotSaveData.Count > 1;
  }

  private void UpdateText(){
    TextMesh text = GetComponent("TextMesh") as TextMesh;
    string status = "Slot " + this.saveSlotIndex + "  ";
    if( this.HasRecord() ){
      object recordLevel = this.slotSaveData.ContainsKey("play_level") ? this.slotSaveData["play_level"] : SaveLoadController.LEVEL_NORMAL;
      status += "Stage " + this.slotSaveData["stageIndex"] + "-" + this.slotSaveData["subStageName"] + "  Lv " + this.slotSaveData["lv"] + "  " + LevelName( int.Parse( recordLevel.ToString() ) );
    }else{
      status += "No data";
    }
    if( !this.isContinueMode ) status += "  New game: < " + LevelName( this.playLevel ) + " >";
    text.text = status;
  }

  private static string LevelName( int level ){
    return level == SaveLoadController.LEVEL_EASY ? "Easy" : "Normal";
  }

  public void Update(){
    float horizontalInput = Input.GetAxisRaw("Horizontal");
    if( !this.isContinueMode && this.slotButton != null && UICamera.selectedObject == this.slotButton && Mathf.Abs( horizontalInput ) > 0.3f && !( Mathf.Abs( this.previousHorizontalInput ) > 0.3f ) ){
      this.playLevel = this.playLevel == SaveLoadController.LEVEL_NORMAL ? SaveLoadController.LEVEL_EASY : SaveLoadController.LEVEL_NORMAL;
      this.UpdateText();
    }
    this.previousHorizontalInput = horizontalInput;
  }

  public void SelectSlot(){
    if( this.isContinueMode && !this.HasRecord() ) return;
    for( int i=1; i<=3; i++ ) GameObject.Find( "Slot" + i ).SendMessage( "ResetOnClick" );

    SaveLoadController saveLoad = GameObject.Find("SaveLoad").GetComponent("SaveLoadController") as SaveLoadController;
    NowLoadingController nowLoadController = GameObject.Find("UILoading").GetComponent("NowLoadingController") as NowLoadingController;
    if( this.isContinueMode ){
      saveLoad.SetSaveSlotIndex( this.slotSaveData );
      nowLoadController.SetAnimationFlag(false);
      nowLoadController.NowLoadingStart("SelectStage");
    }else{
      // the slot's first record: the initial status at the chosen play level (the stage's boot then runs Load)
      saveLoad.saveSlotIndex = this.saveSlotIndex;
      PlayerPrefs.DeleteKey( saveLoad.GetKeyName() );
      System.Collections.Hashtable hash = new System.Collections.Hashtable();
      hash["saveSlotIndex"] = this.saveSlotIndex;
      hash["play_level"] = this.playLevel;
      saveLoad.SetSaveSlotIndex( hash );
      saveLoad.Save_EachSceneData();
      saveLoad.currentStageIndex = int.Parse( saveLoad.saveData.stageIndex );
      nowLoadController.SetAnimationFlag(true);
      nowLoadController.NowLoadingStart( StageSelectController.ConvertStageIndexToName( saveLoad.saveData.stageIndex , saveLoad.saveData.subStageName ) );
    }
  }
}
