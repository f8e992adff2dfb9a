/*
 * Starts a story event when the player enters this trigger, passing the story text and scene
 * settings to the Player's SceneController. If the stage can shift, it first resets the
 * formation's stay state and tells StageCommon which point to start at.
 */
using UnityEngine;

[System.Serializable]
public class EventController : MonoBehaviour {
	
	private SceneController scene = null;
	public bool isEventActive;
	public TextAsset storyJson;
	public SceneStatus NextSceneStatus;
	public bool isLookBackward;
	public bool isOneTime;
	public string shiftScene = "Stage5_boss2";
	public string shiftPointName = "StartPoint1";
	
	public bool isMove = true;

	public virtual void  Start (){
		scene = GameObject.Find("Player").GetComponent("SceneController") as SceneController;
		isEventActive = false;
	}

	public virtual void  OnTriggerEnter ( Collider other  ){
		if(!isEventActive){
			PlayerController playerController = other.GetComponent(typeof(PlayerController)) as PlayerController;
			if(playerController){
				// The controller is fetched again on each entry rather than relying on the one
				// cached in Start.
				scene = GameObject.Find("Player").GetComponent("SceneController") as SceneController;
				if(scene.canShiftStage()){
					GameObject formationRoot = GameObject.Find("FormationRoot");
					if(formationRoot != null){
						formationRoot.SendMessage("ResetStayFromStageShift",null,SendMessageOptions.DontRequireReceiver);
					}
					GameObject stageCommon = GameObject.Find("StageCommon");
					// StageCommon must exist whenever a stage shift is allowed, as this lookup is
					// not null-checked.
					stageCommon.SendMessage("SetInitPosObjName",shiftPointName);
				}
				scene.SetEvent(gameObject.transform, storyJson.text, NextSceneStatus, isLookBackward, isMove, shiftScene);
				// One-time events disable their collider; ActivateTriger turns it back on.
				if(isOneTime){
					gameObject.collider.active = false;
				}
			}	
		}
	}
	
	public virtual void  ActivateTriger (){
		collider.active = true;
	}
	
}
