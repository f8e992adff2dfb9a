/*
 * Copies color1 into the renderer's material colour every frame, so setAlpha takes effect on the
 * next Update. setText writes to this object's TextMesh.
 */
using UnityEngine;
using System;

[System.Serializable]
public class TextareaFontController : MonoBehaviour {
    public Color color1;
    GUIText textDisplay;

    public void Update() {
        gameObject.renderer.material.color = color1;
    }

    public void setAlpha(float alpha) {
        color1.a = alpha;
    }

    public void setText(string text) {
        ((TextMesh)GetComponent(typeof(TextMesh))).text = text;
    }
}
