/*
 * Trigger zone that, when the object named "Player" enters, asks the player's SceneController to
 * shift to shiftScene and tells StageCommon which start point to use.
 */
using UnityEngine;

[System.Serializable]
public class SubStageShifter : MonoBehaviour
{
	 
	
	public string shiftScene = "TrialStage2";
	
	public string shiftPointName = "StartPoint1";
	
	public bool isActive = true;
	
	private SceneController sceneController;
	
	public virtual void  OnTriggerEnter ( Collider col  ){
		if (isActive && col.gameObject.name == "Player") {
			GameObject formation = GameObject.Find("FormationRoot");
			if (formation != null) {
				// The formation reset is sent on every Player entry, even when the shift is then
				// refused.
				formation.SendMessage("ResetStayFromStageShift", SendMessageOptions.DontRequireReceiver);
			}
			if (sceneController == null) {
				sceneController = col.gameObject.GetComponent("SceneController") as SceneController;
			}
			if (sceneController.canShiftStage()) {
				// Deactivating before requesting the shift makes the trigger fire only once; the
				// start point name is sent before the shift request.
				isActive = false;
				GameObject stageCommon = GameObject.Find("StageCommon");
				stageCommon.SendMessage("SetInitPosObjName", shiftPointName);
				sceneController.SetShiftStage(shiftScene);
			}
		}
	}
	
}
