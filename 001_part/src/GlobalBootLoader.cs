/*
 * Runs at the start of each scene. It makes sure a single GlobalSettings object exists and syncs
 * the background music player with the scene's BgmResouce clip and volume. On the first scene of
 * the process it also applies the default configuration and input settings. Afterwards, each frame
 * it reapplies fullscreen-dependent parameters and saves any fullscreen toggle to the player
 * settings.
 */
using UnityEngine;
using System;

[System.Serializable]
public class GlobalBootLoader : MonoBehaviour {
    public GameObject globalSettings;
    /// <summary>
    /// Because this flag is static it survives scene loads, so the block it guards runs only in the
    /// first Awake of the process.
    /// </summary>
    static bool initialAwaked = true;
    bool lastFullscState;

    // called when new scene is starting
    public void Awake() {
        GameObject settings = GameObject.Find("GlobalSettings");
        // If GlobalSettings already exists, no second copy is made; the object named "op" is
        // removed instead.
        if( !settings ) {
            settings = Instantiate(globalSettings) as GameObject;
            settings.name = "GlobalSettings";
        } else {
            GameObject op= GameObject.Find("op");
            Destroy(op);
        }
        GameObject saveload = GameObject.Find("SaveLoad");
        // Each scene needs a SaveLoad object with this component; without it, the isFirstLoad
        // check below throws.
        SaveLoadController saveLoadController  = saveload.GetComponent("SaveLoadController") as SaveLoadController;

        GameObject objBgmResouce = GameObject.Find("BgmResouce");
        if(objBgmResouce){
            GameObject bgmPlayer = GameObject.Find("BgmPlayer");
            if(bgmPlayer && bgmPlayer.audio){
                // The player volume is the resource's own volume scaled by the current BGM
                // setting, e.g. 0.8 × 0.5 = 0.4.
                float volume = objBgmResouce.audio.volume * ConfigUnity.getCurrentBGMVolume();
                bgmPlayer.audio.volume =  volume;
                bgmPlayer.audio.loop = true;
                bgmPlayer.SendMessage("ChangeMaxVolume", volume);


                // Clips are compared by name, so the same track keeps playing across scenes. Only
                // a different or missing clip restarts playback.
                if(bgmPlayer.audio.clip == null || bgmPlayer.audio.clip.name != objBgmResouce.audio.clip.name){
                    bgmPlayer.audio.clip = objBgmResouce.audio.clip;
                    bgmPlayer.audio.Play();
                }
            }
        }

        // Settings are kept across scene changes only when this is the first load.
        if(saveLoadController.isFirstLoad) DontDestroyOnLoad(settings);

        if(initialAwaked){
            initialAwaked = false;
            ConfigUnity.changeUnityStatusFromDefaultConfigSettings();
            ConfigUnity.changeParametersAccordingToFullscMode();
            KeyconfigController.initInputSettings();
        }
        
        lastFullscState = Screen.fullScreen;
    }

    public void Update() {
        ConfigUnity.changeParametersAccordingToFullscMode();

        // lastFullscState is seeded in Awake, so only toggles that happen after this object's
        // Awake are saved.
        if(lastFullscState != Screen.fullScreen){
            Debug.Log("fullsc state changed = " + Screen.fullScreen + " from " + lastFullscState);
            ConfigSettings.getCurrentSettings().applyFullScreenStateToPlayerPrefs( Screen.fullScreen );
            lastFullscState = Screen.fullScreen;
        }
    }
}
