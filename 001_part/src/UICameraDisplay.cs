/*
 * A component whose Update does nothing, so attaching it has no runtime effect.
 */
using UnityEngine;
using System;

[System.Serializable]
public class UICameraDisplay : MonoBehaviour {
    public void Update() {
    }
}
