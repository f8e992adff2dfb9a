/*
 * Minimal immediate-mode title: a centered label and a Start button that loads the scene named
 * "stage1".
 */
using UnityEngine;
using System;

[Serializable]
public class TitleMenuController1 : MonoBehaviour {
    public virtual void OnGUI() {
        GUI.Label(new Rect(Screen.width/2-50, Screen.height/2, 100, 60 ), "萃香と百鬼兵");
        if (GUI.Button(new Rect(Screen.width/2-70, Screen.height/2+30, 100, 25), "Start")){
            print("call [Application.LoadLevel]:stage1");
            Application.LoadLevel("stage1");
        }
    }
}
