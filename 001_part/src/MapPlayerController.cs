/*
 * Keeps the player's minimap marker turned with the character: at start and after each frame's
 * movement, the marker's z angle is set to this object's negated yaw.
 */
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class MapPlayerController : MonoBehaviour {

	[System.NonSerialized]
    static GameObject ui_map_player;

    public virtual void Start() {
		//z軸を固定
		ui_map_player = GameObject.Find("stage_ui_map_player");
		var angle = -gameObject.transform.eulerAngles.y;
		var eular_angle = ui_map_player.transform.eulerAngles;
		eular_angle.z = angle;
		ui_map_player.transform.eulerAngles = eular_angle;
        }

    public virtual void LateUpdate() {
        var angle   = -gameObject.transform.eulerAngles.y;
		var eular_angle = ui_map_player.transform.eulerAngles;
		eular_angle.z = angle;
		ui_map_player.transform.eulerAngles = eular_angle;
		}


}
