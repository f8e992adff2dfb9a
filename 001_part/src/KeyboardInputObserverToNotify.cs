/*
 * In stage scenes, waits for the first keyboard formation-change input while no event scene is
 * playing, then pushes a JSON message from a text asset to a popup message area. The notified flag
 * is static, so this happens at most once per run, however many scenes or instances there are.
 */
using UnityEngine;
using System;
using System.Text.RegularExpressions;

[System.Serializable]
public class KeyboardInputObserverToNotify : MonoBehaviour {
    public GameObject notifyTarget;
    public TextAsset notifyMessage;
    static bool isAlreadyNotified;

    // Use this for initialization
    public void Start() {
    }
    
    // Update is called once per frame
    public void Update() {
        // The pattern is unanchored, so any scene name containing "Stage", optional digits and an
        // underscore matches, e.g. "Stage3_Forest".
        if(!isAlreadyNotified && Regex.IsMatch(Application.loadedLevelName, "Stage[0-9]*_.*")){// do not notify at the game opening
            GameObject player = GameObject.Find("Player");
            if(player == null) return;
            SceneController sceneController = (SceneController)player.GetComponent(typeof(SceneController));
            if(sceneController == null) return;
            if(sceneController.state != SceneStatus.NONE) return;// do not notify when an event scene plays
            
            // Fires when either raw axis is non-zero. The flag is set before the target checks, so
            // a missing target or message still uses up the one notification.
            if(!(Mathf.Abs(Input.GetAxisRaw("Horizontal_Keyboard_for_FormationChange")) <= Single.Epsilon
                && Mathf.Abs(Input.GetAxisRaw("Vertical_Keyboard_for_FormationChange")) <= Single.Epsilon)){
                isAlreadyNotified = true;
                if(notifyTarget != null && notifyMessage != null){
                    PopupMessageAreaController popupMessageAreaController = (PopupMessageAreaController)notifyTarget.GetComponent(typeof(PopupMessageAreaController));
                    if(popupMessageAreaController != null){
                        popupMessageAreaController.PushMessageFromJSON(notifyMessage.text);
                    }
                }
            }
        }
    }
}
