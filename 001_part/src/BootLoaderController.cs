/*
 * Sets up each scene at load. It makes sure a persistent StageCommon (battle boots only) and a
 * GlobalSettings object exist, and picks the antialiasing post effect from the quality level. It
 * then starts the intro and main background music at the configured BGM volume. For battle boots
 * it either loads the save or reinitialises the player's scene. Objects it creates survive scene
 * loads and are later found by name, and Update saves fullscreen changes measured against the
 * state recorded at the end of Awake.
 */
using UnityEngine;

[System.Serializable]
public class BootLoaderController : MonoBehaviour {

	public BootType type = BootType.BATTLE;
	public GameObject stageCommon;
	public GameObject globalSettings;
	public float mainBgmOffsetInTime;

	private bool lastFullscState;

	public virtual void  Awake (){
		KeyconfigController.initInputSettings();
		var StageCommonObj = GameObject.Find("StageCommon");
		// Only battle boots keep StageCommon; any other boot type destroys an existing one, so the
		// next battle boot instantiates a fresh copy from the prefab.
		if(type == BootType.BATTLE){
			if(!StageCommonObj){
				StageCommonObj = (GameObject)Instantiate(stageCommon);
				StageCommonObj.name = "StageCommon";
				StageCommonObj.SetActiveRecursively(true);
				DontDestroyOnLoad(StageCommonObj);
			}
		} else if(StageCommonObj != null){
			Destroy(StageCommonObj);
		}
		var GlobalSettingsObj = GameObject.Find("GlobalSettings");
		if(!GlobalSettingsObj){
			GlobalSettingsObj = (GameObject)Instantiate(globalSettings);
			GlobalSettingsObj.name = "GlobalSettings";
			DontDestroyOnLoad(GlobalSettingsObj);
		}
		if(StageCommonObj != null){
			var postEffectMgr = (PostEffectManager)StageCommonObj.GetComponentInChildren(typeof(PostEffectManager));
			if(postEffectMgr != null){
				var qualityLevel = QualitySettings.GetQualityLevel();
				// Quality levels 4 and 5 enable the antialiasing post effect; any other level
				// disables it.
				if(qualityLevel == 4 || qualityLevel == 5){
					postEffectMgr.SetPostEffectEnabled(typeof(AntialiasingAsPostEffect));
				}else{
					postEffectMgr.SetPostEffectDisabled(typeof(AntialiasingAsPostEffect));
				}
			}
		}
		var introBgmResouce = GameObject.Find("BgmIntroResouce");
		if(introBgmResouce){
			var introBgmPlayerObj = GameObject.Find("BgmIntroPlayer");
			if(introBgmPlayerObj && introBgmPlayerObj.audio){
				// Volume is the resource object's own volume times the configured BGM volume, e.g.
				// 0.8 × 0.5 gives 0.4.
				var volume = introBgmResouce.audio.volume * ConfigUnity.getCurrentBGMVolume();
				introBgmPlayerObj.SendMessage("ChangeMaxVolume",volume);
				introBgmPlayerObj.audio.volume = volume;
				introBgmPlayerObj.audio.clip = introBgmResouce.audio.clip;
				introBgmPlayerObj.audio.Play();
				introBgmPlayerObj.SendMessage("InitTracer",null,SendMessageOptions.DontRequireReceiver);
			}
		}
		var bgmResouce = GameObject.Find("BgmResouce");
		if(bgmResouce){
			var bgmPlayerObj = GameObject.Find("BgmPlayer");
			if(bgmPlayerObj && bgmPlayerObj.audio){
				var volume = bgmResouce.audio.volume * ConfigUnity.getCurrentBGMVolume();
				bgmPlayerObj.SendMessage("ChangeMaxVolume",volume);
				bgmPlayerObj.audio.volume = volume;
				// The main track is restarted only when the player has no clip, sits at time 0, or
				// holds a clip with a different name, so a player already running this track keeps
				// going; its volume is updated either way.
				if(bgmPlayerObj.audio.clip == null || bgmPlayerObj.audio.time == 0 || bgmPlayerObj.audio.clip.name != bgmResouce.audio.clip.name){
					bgmPlayerObj.audio.clip = bgmResouce.audio.clip;
					bgmPlayerObj.audio.loop = true;
					if (introBgmResouce != null){
						Debug.Log("Delay = "+(introBgmResouce.audio.clip.samples + mainBgmOffsetInTime));
						((BgmPlayer)bgmPlayerObj.GetComponent(typeof(BgmPlayer)))._FadeInTime = 0;
						// With an intro, the loop is scheduled after the intro's sample count plus
						// the offset in samples, e.g. 88200 + floor(0.5 × 44100) = 110250, with no
						// fade-in.
						var delay = introBgmResouce.audio.clip.samples + Mathf.FloorToInt(mainBgmOffsetInTime * bgmResouce.audio.clip.frequency);
						((BgmPlayer)bgmPlayerObj.GetComponent(typeof(BgmPlayer)))._PlayDelay = (ulong)delay;
						bgmPlayerObj.audio.Play((ulong)delay);
					}else{
						((BgmPlayer)bgmPlayerObj.GetComponent(typeof(BgmPlayer)))._FadeInTime = 3;
						((BgmPlayer)bgmPlayerObj.GetComponent(typeof(BgmPlayer)))._PlayDelay = (uint)Mathf.FloorToInt(mainBgmOffsetInTime * bgmResouce.audio.clip.frequency);
						bgmPlayerObj.audio.Play();
						bgmPlayerObj.SendMessage("CustomFadeIn");
					}
				}
				bgmPlayerObj.SendMessage("InitTracer",null,SendMessageOptions.DontRequireReceiver);
			}
		}
		// The scene must contain a SaveLoad object with a SaveLoadController, as neither lookup is
		// null-checked.
		GameObject saveLoadController = GameObject.Find("SaveLoad");
		SaveLoadController slc = saveLoadController.GetComponent("SaveLoadController") as SaveLoadController;
		if(type == BootType.BATTLE){
			if(slc.isFirstLoad){
				slc.Load();
			}else{
				SceneController sc = GameObject.Find("Player").GetComponent("SceneController") as SceneController;
				if(sc){
					sc.SceneInit();
				}
			}
		}
		ConfigUnity.changeParametersAccordingToFullscMode();
		// Recording the state here lets Update spot the first fullscreen toggle.
		lastFullscState = Screen.fullScreen;
	}

	public virtual void  Update(){
		ConfigUnity.changeParametersAccordingToFullscMode();
		var newState = Screen.fullScreen;
		// Parameters are reapplied every frame, but player prefs are written only when the flag
		// changes.
		if(lastFullscState != newState){
			ConfigSettings.getCurrentSettings().applyFullScreenStateToPlayerPrefs(newState);
			lastFullscState = newState;
		}
	}
	
}
