/*
 * Goes back to the title menu when Catch or Run is released, starting the loader without its
 * animation. isActive makes this happen only once.
 */
using UnityEngine;
using System;

[Serializable]
public class TitleBackController : MonoBehaviour {
    private bool isActive = true;

    public virtual void Update() {
        if(isActive) {
            if(cInput.GetKeyUp("Catch") || cInput.GetKeyUp("Run")) {
                isActive = false;
                NowLoadingController nowLoadController = GameObject.Find("UILoading").GetComponent("NowLoadingController") as NowLoadingController;
                nowLoadController.SetAnimationFlag(false);
                nowLoadController.NowLoadingStart("TitleMenu");
            }
        }
    }
}
