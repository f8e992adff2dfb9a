/*
 * Places a marker for this character on the circular minimap. It copies the UI object named by
 * map_pointer_name, parents the copy under Map, and every frame positions it relative to the
 * player's marker by the world offset, scaled from MAP_RADIUS to UI_MAP_RADIUS. A marker out of
 * range is hidden by zeroing its scale, unless one of the always-show flags pins it to the rim.
 * init is retried every frame until all four scene objects are found, and the copy is destroyed
 * with this component.
 */
using UnityEngine;
using System;

[System.Serializable]
public class MapOtherController : MonoBehaviour {
    private GameObject ui_map_object_clone;
    private Vector3 init_scale;
	public string map_pointer_name;
	public bool always_show_with_clamp;
	public bool always_show_on_circle_even_if_near;
	public bool doRotate;

	private GameObject ui_map_player;
	private GameObject player;
	private GameObject ui_map_slave;
	private GameObject map;



        public virtual void Start() {
			init ();	
		}

		/// <summary>
		/// Returns at once when all four references are already set, so the copy is made only on
		/// the call that first finds them all; while any is missing, the search repeats on the next
		/// Update.
		/// </summary>
		public virtual void init(){

		if(player != null && ui_map_player != null && ui_map_slave != null &&  map != null) {
			return;
		} else {
			player = GameObject.Find ("Player");
			ui_map_player = GameObject.Find ("stage_ui_map_player");
			ui_map_slave = GameObject.Find (map_pointer_name);
			map = GameObject.Find ("Map");
			
			if(player == null || ui_map_player == null || ui_map_slave == null ||  map == null) {
				return;
			}
		}

        var position = this.ui_map_player.transform.position;
        var rotation = this.ui_map_player.transform.rotation;
        position.z = this.ui_map_slave.transform.position.z;

        ui_map_object_clone = (GameObject)Instantiate (this.ui_map_slave, position, rotation);        ui_map_object_clone.transform.parent = map.transform;
        // Records the marker's size only once, so a later hidden (zero-scale) state never
        // overwrites the size restored on show.
        if (init_scale.x == 0 || init_scale.y == 0) {
			init_scale = ui_map_object_clone.transform.localScale;
		}

	}

		public virtual void Update() {
			init ();
			if(player == null) {
				return;
			}


			// Offset from this object to the player; world z becomes UI y on the map.
			var player_x = player.transform.position.x - this.transform.position.x;
			var player_z = player.transform.position.z - this.transform.position.z;

			// Holds the squared distance; it is compared below with MAP_RADIUS squared, so the
			// range test needs no root.
			var sqr_distance = (Mathf.Pow (player_x, 2) + Mathf.Pow (player_z, 2));
			//ui_map_objectじゃなくてui_map_object_cloneを使って動かす

			float player_angle;


			if (ui_map_object_clone != null) {
				float ui_x;
				// Subtracting the player-minus-object offset puts the marker on the object's side:
				// an object half MAP_RADIUS east of the player lands half UI_MAP_RADIUS right of
				// the player marker.
				ui_x = ui_map_player.transform.position.x - player_x / MapFieldController.MAP_RADIUS * MapFieldController.UI_MAP_RADIUS;
				var ui_map_position_x = ui_map_object_clone.transform.position;
				ui_map_position_x.x = ui_x;
				ui_map_object_clone.transform.position = ui_map_position_x;

				float ui_y;
				ui_y = ui_map_player.transform.position.y - player_z / MapFieldController.MAP_RADIUS * MapFieldController.UI_MAP_RADIUS;
				var ui_map_position_y = ui_map_object_clone.transform.position;
				ui_map_position_y.y = ui_y;
				ui_map_object_clone.transform.position = ui_map_position_y;


				if (always_show_on_circle_even_if_near || always_show_with_clamp || MapFieldController.MAP_RADIUS * MapFieldController.MAP_RADIUS > sqr_distance) {
					ui_map_object_clone.transform.localScale = init_scale;
					// Rescales the offset to exactly MAP_RADIUS so the marker sits on the rim:
					// always with always_show_on_circle_even_if_near, and only when out of range
					// with always_show_with_clamp.
					if (always_show_on_circle_even_if_near || (always_show_with_clamp && MapFieldController.MAP_RADIUS * MapFieldController.MAP_RADIUS <= sqr_distance)) {
						var distance = (float)Math.Sqrt (sqr_distance);
						player_x = (player_x / distance) * MapFieldController.MAP_RADIUS;
						player_z = (player_z / distance) * MapFieldController.MAP_RADIUS;

						float ui_x_1;
						ui_x_1 = ui_map_player.transform.position.x - player_x / MapFieldController.MAP_RADIUS * MapFieldController.UI_MAP_RADIUS;
						var ui_map_position_x_1 = ui_map_object_clone.transform.position;
						ui_map_position_x_1.x = ui_x_1;
						ui_map_object_clone.transform.position = ui_map_position_x_1;

						float ui_y_1;
						ui_y_1 = ui_map_player.transform.position.y - player_z / MapFieldController.MAP_RADIUS * MapFieldController.UI_MAP_RADIUS;
						var ui_map_position_y_1 = ui_map_object_clone.transform.position;
						ui_map_position_y_1.y = ui_y_1;
						ui_map_object_clone.transform.position = ui_map_position_y_1;



					}
				} else { //非表示にする
					// Hides the marker by shrinking x and y to zero; the next in-range frame
					// restores init_scale.
					var scale_x = ui_map_object_clone.transform.localScale;
					scale_x.x = 0;
					ui_map_object_clone.transform.localScale = scale_x;

					var scale_y = ui_map_object_clone.transform.localScale;
					scale_y.y = 0;
					ui_map_object_clone.transform.localScale = scale_y;


				}
				if (doRotate) {
					player_angle = Mathf.Atan2 (player_z, player_x);
					// Turns the marker's up axis to point from the player marker toward this
					// object, using the offset after any clamping.
					ui_map_object_clone.transform.rotation = Quaternion.FromToRotation (new Vector3 (0f, 1f, 0f), new Vector3 (-player_x, -player_z, 0f));
				}



			}

		}

    public virtual void OnDestroy() {
            Destroy(this.ui_map_object_clone);
        }


}
