/*
 * On Awake, shrinks this object's x and y local scale by the same factor, based on how far the
 * screen's height-to-width ratio is from 9:16.
 */
using UnityEngine;
using System;

[System.Serializable]
public class ScreenAspectController : MonoBehaviour {
    public void Awake() {
        float WIDTH_RATIO = 9.0f;
        float HEIGHT_RATIO = 16.0f;
        float default_ratio = WIDTH_RATIO / HEIGHT_RATIO;
        float arg_ratio = ((float)Screen.height) / ((float)Screen.width);
        float aspect_ratio = 1.0f;
        // The factor is the smaller ratio divided by the larger, so it is at most 1. A 1920×1080
        // screen gives 0.5625, which matches 9/16, so the factor is 1; a 1280×1024 screen gives
        // 0.8, so the factor is 0.5625/0.8 ≈ 0.703.
        if(default_ratio > arg_ratio){
            aspect_ratio = arg_ratio / default_ratio;
        }else {
            aspect_ratio = default_ratio / arg_ratio;
        }

        float horizen_length = gameObject.transform.localScale.x * aspect_ratio;
        Vector3 horizontalScale = gameObject.transform.localScale;
        horizontalScale.x = horizen_length;
        gameObject.transform.localScale = horizontalScale;

        float vertical_length = 	gameObject.transform.localScale.y * aspect_ratio;
        Vector3 verticalScale = gameObject.transform.localScale;
        verticalScale.y = vertical_length;
        gameObject.transform.localScale = verticalScale;
    }
}
