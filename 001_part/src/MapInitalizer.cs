/*
 * On start, passes this object's material texture and its map_size to the MapFieldController on
 * stage_ui_map, which sets up the minimap for the current stage.
 */
using UnityEngine;
using System;

[System.Serializable]
public class MapInitalizer : MonoBehaviour {
    public float map_size = 200;
    private bool hasMap = true;

    // Use this for initialization
    public void Start () {
        MapFieldController map_controller = GameObject.Find("stage_ui_map").GetComponent("MapFieldController") as MapFieldController ;

        if(hasMap)
            map_controller.SetMapTexture(gameObject.renderer.material);

        map_controller.SetMapSize(map_size);
    }
}
