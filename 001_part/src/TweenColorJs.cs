/*
 * Eases a material's _TintColor toward a target colour each frame using Color.Lerp. TweenColor
 * starts from a given colour and TweenColorTo from the current tint. TweenColorBound first eases
 * the tint to a transparent mid-grey, then eases from that grey to the target.
 */
using UnityEngine;
using System;

[System.Serializable]
public class TweenColorJs : MonoBehaviour {
    bool isActive;
    bool isBound;
    float TweenSpeed = 10;
    Color toColor;
    Color fromColor;
    public void TweenColor(Color _fromColor, Color _toColor, float _TweenSpeed) {
        TweenSpeed = _TweenSpeed;
        fromColor = _fromColor;
        toColor = _toColor;
        isActive = true;
    }
    public void TweenColorTo(Color _toColor, float _TweenSpeed) {
        TweenSpeed = _TweenSpeed;
        fromColor = renderer.material.GetColor("_TintColor");
        toColor = _toColor;
        isActive = true;
    }
    public void TweenColorBound(Color _toColor, float _TweenSpeed) {
        TweenSpeed = _TweenSpeed;
        fromColor = new Color(0.5f, 0.5f, 0.5f, 0);
        toColor = _toColor;
        isActive = true;
        isBound = true;
    }
    public void Update() {
        if (isActive) {
            if (isBound) {
                renderer.material.SetColor("_TintColor", Color.Lerp(renderer.material.GetColor("_TintColor"), fromColor, Time.deltaTime * TweenSpeed));
                // When the tint reaches the grey, the bound phase ends and the next frames ease
                // from that grey toward toColor.
                if (renderer.material.GetColor("_TintColor") == fromColor)
                    isBound = false;
            } else {
                // Each frame covers the fraction deltaTime×TweenSpeed of the remaining distance,
                // about 1/6 at 60 fps with speed 10. A product of 1 or more jumps straight to the
                // target, since Lerp clamps.
                fromColor = Color.Lerp(fromColor, toColor, Time.deltaTime * TweenSpeed);
                renderer.material.SetColor("_TintColor", fromColor);
                if (fromColor == toColor)
                    isActive = false;
            }
        }
    }
}
