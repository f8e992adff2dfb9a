/*
 * Scrolls a minimap texture so it stays centred on the player. SetMapSize scales the texture to
 * show a window reaching MAP_RADIUS on each side, and Update moves the texture offset to the
 * player's x/z position every frame.
 */
using UnityEngine;
using System;

[System.Serializable]
public class MapFieldController : MonoBehaviour {
    public float MAP_MAX_SIZE = 1000.0f;
    Transform baseTrans;
    public Material targetMaterial;
    GameObject player;

    public static float UI_MAP_RADIUS = 0.7f;
    public static float MAP_RADIUS = 50.0f;

    public void Start () {
        player = GameObject.Find ("Player");
        // Start needs a Player object to exist; Update's null check handles the player going away
        // later.
        baseTrans = player.transform;
    }

    public void Update () {
        if( player == null )
            return;

        // The offset is the window's lower-left corner as a fraction of the map. With MAP_MAX_SIZE
        // 1000, a player at x=550 gives (550−50)/1000 = 0.45.
        if( targetMaterial != null )
            targetMaterial.SetTextureOffset( "_MainTex", new Vector2( (baseTrans.position.x - MAP_RADIUS) / MAP_MAX_SIZE, (baseTrans.position.z - MAP_RADIUS) / MAP_MAX_SIZE ));
    }

    public void SetMapTexture(Material mat ){
        if( targetMaterial != null )
            targetMaterial.SetTexture( "_MainTex", mat.GetTexture( "_MainTex") );
    }

    public void SetMapSize(float size ) {
        MAP_MAX_SIZE = size;
        if( targetMaterial != null ) {// important init
          // The scale shows 2×MAP_RADIUS world units out of MAP_MAX_SIZE, e.g. 100/200 = 0.5 of
          // the texture for a 200-unit map.
          targetMaterial.SetTextureScale( "_MainTex",  new Vector2((MAP_RADIUS*2) / MAP_MAX_SIZE, (MAP_RADIUS*2) / MAP_MAX_SIZE ) );
        }
    }
}
