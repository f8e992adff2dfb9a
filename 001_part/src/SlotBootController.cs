/*
 * Sets up the save slot screen. Awake makes sure a GlobalSettings object exists, has
 * SaveLoadController display the slots, matches the BgmPlayer to this scene's BgmResouce clip and
 * volume, and applies the SE volume to UIButton objects. Update then keeps the
 * fullscreen-dependent parameters current.
 */
using UnityEngine;

[System.Serializable]
public class SlotBootController : MonoBehaviour
{
	 
	
	public GameObject globalSettings;
	
	private bool lastFullscState;
	
	public virtual void  Awake (){
		GameObject globalSettingsObj = GameObject.Find("GlobalSettings");
		if (!globalSettingsObj) {
			globalSettingsObj = (GameObject) Object.Instantiate(globalSettings);
			globalSettingsObj.name = "GlobalSettings";
		}
		GameObject saveLoad = GameObject.Find("SaveLoad");
		SaveLoadController ctrl = saveLoad.GetComponent("SaveLoadController") as SaveLoadController;
		ctrl.DisplaySlots();
		GameObject bgmResource = GameObject.Find("BgmResouce");
		if (bgmResource) {
			GameObject bgmPlayer = GameObject.Find("BgmPlayer");
			if (bgmPlayer != null && bgmPlayer.audio != null) {
				// Scene volume times the configured BGM volume, for example 0.8 × 0.5 = 0.4; it
				// also becomes the player's maximum volume.
				float bgmVols = (bgmResource.audio.volume * ConfigUnity.getCurrentBGMVolume());
				bgmPlayer.audio.volume = bgmVols;
				bgmPlayer.SendMessage("ChangeMaxVolume", bgmVols);
				if (bgmPlayer.audio.clip == null || bgmPlayer.audio.clip.name != bgmResource.audio.clip.name) {
					bgmPlayer.audio.clip = bgmResource.audio.clip;
					bgmPlayer.audio.Play();
				}
			}
		}
		ConfigUnity.applySEVolumeToButtonSoundObjects(GameObject.FindGameObjectsWithTag("UIButton"));
		// GlobalSettings survives scene loads only when SaveLoadController reports a first load.
		if (ctrl.isFirstLoad) {
			Object.DontDestroyOnLoad(globalSettingsObj);
		}
		ConfigUnity.changeParametersAccordingToFullscMode();
		lastFullscState = Screen.fullScreen;
	}
	
	public virtual void  Update (){
		ConfigUnity.changeParametersAccordingToFullscMode();
		// Preferences are written only on the frame the fullscreen state changes.
		if (lastFullscState != Screen.fullScreen) {
			ConfigSettings.getCurrentSettings().applyFullScreenStateToPlayerPrefs(Screen.fullScreen);
			lastFullscState = Screen.fullScreen;
		}
	}
}
