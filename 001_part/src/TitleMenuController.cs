/*
 * Title screen. It can play an opening movie on opObject, then fades in the menu items over
 * fadeToTitleTime and enables the menu. Start sets the default selection, the music volume, the
 * version label and a coroutine that fetches a remote version file; if that version differs, the
 * notification and patch button become visible. Update also keeps the background music playing.
 * Each menu action is guarded by isMenuActivated and wasAlreadyClickedMenu, so only the first
 * accepted click does anything.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class TitleMenuController : MonoBehaviour {
    /// <summary>
    /// Chooses which version string is shown and compared against the remote file.
    /// </summary>
    [NonSerialized] public static bool IsTrialVersion = true;
    [NonSerialized] static string CurrentVersion = "1.1";
    [NonSerialized] static string CurrentTrialVersion = "0.3";

    private bool isBlackOut=false;
    private float timer=0;
    private float waitTime=1;
    
    public GameObject opObject;

    private MovieTexture mv;

    public GameObject defaultSelectedButton;
    
    public float bgmTimerOffset=4.5f;
    private GameObject bgmPlayer;
    
    /// <summary>
    /// 0.5 when no save slots exist, so Continue is drawn half transparent.
    /// </summary>
    private float continueButtonMaxAlpha = 0.5f;
    
    //Title
    private bool isMenuActivated=false;
    /// <summary>
    /// Set by the first menu action and never reset here, so every later guarded action is ignored.
    /// </summary>
    private bool wasAlreadyClickedMenu = false;

    //フェードタイプ
    private bool isFadingToTitle = false;
    public float fadeToTitleTime = 0.5f;
    private float pastTimeForFadeInTitle = 0;

    private int updatedCount = 0;

    /// <summary>
    /// UI objects faded together, built in Start and read by setAlphaToTitle and Update.
    /// </summary>
    private System.Object fadeinObjects;

    //New verion notification.
    private bool newVersionExists = false;
    /// <summary>
    /// Plain-text file read by CheckNewVersion, in the format parseVersionInformation expects.
    /// </summary>
    public string NewVersionCheckURL = "http://www.game-maker.example/game/suika100/current_version.txt";
    public string PatchDownloadURL = "http://www.game-maker.example/game/suika100/download.html";

    public virtual void Start() {

        initMenuSelection();

        NowLoadingController nowLoadController = GameObject.Find("UILoading").GetComponent("NowLoadingController") as NowLoadingController;
        nowLoadController.SetFadeTime(1.0f);

        if(opObject){
            mv = opObject.renderer.material.mainTexture as MovieTexture;
            if(mv != null) {
                mv.Play();
            }
        }

        timer=0;

        bgmPlayer = GameObject.Find("BgmPlayer");
        // Music is stopped here; Update starts it again.
        bgmPlayer.audio.Stop();
        float volume = ConfigUnity.getCurrentBGMVolume();
        bgmPlayer.audio.volume = volume;
        bgmPlayer.SendMessage("ChangeMaxVolume",volume);

        GameObject[] buttons = GameObject.FindGameObjectsWithTag("UIButton");
        float seVolume = ConfigUnity.getCurrentSEVolume();
        ConfigUnity.applySEVolumeToButtonSoundObjects(buttons);

        SceneController.ResetContinueCount();

        fadeinObjects = new UnityScript.Lang.Array(new System.Object[] {
            GameObject.Find("ConfigButton"),
            GameObject.Find("ContinueButton"),
            GameObject.Find("EndButton"),
            GameObject.Find("StartButton"),
            GameObject.Find("GoToPatchPage"),
            GameObject.Find("Sprite (title_parts_bg)"),
            GameObject.Find("Version"),
            GameObject.Find("NewVersionNotification") });

        GameObject versionDisplay = GameObject.Find("Version");
        if(versionDisplay != null) {
            TextMesh textUi = (TextMesh)versionDisplay.GetComponent(typeof(TextMesh));
            if(textUi != null ) {
                textUi.text = "萃香と百鬼兵 " + (IsTrialVersion ? "体験版 " : "") + "ver. " + (IsTrialVersion ? CurrentTrialVersion : CurrentVersion);
            }
        }

        // With no opening object the menu is shown at once, and Update activates it on its first
        // frame.
        if(!opObject){
            showTitle();
        }
        StartCoroutine( CheckNewVersion() );
    }

    /// <summary>
    /// With no save slots, Start becomes the default, and Start and Config link directly to each
    /// other for down/right and up/left. Otherwise Continue is the default and fully opaque.
    /// </summary>
    public virtual void initMenuSelection(){
        GameObject saveLoadObject = GameObject.Find("SaveLoad");
        SaveLoadController saveLoad = saveLoadObject.GetComponent("SaveLoadController") as SaveLoadController;
        if(saveLoad.GetExistSlotCount() == 0) {
            GameObject startButton = GameObject.Find("StartButton");
            GameObject configButton = GameObject.Find("ConfigButton");
            defaultSelectedButton = startButton;
            startButton.SendMessage("SetSelectOnDown",configButton.GetComponent("UIButtonKeys"));
            startButton.SendMessage("SetSelectOnRight",configButton.GetComponent("UIButtonKeys"));
            configButton.SendMessage("SetSelectOnUp",startButton.GetComponent("UIButtonKeys"));
            configButton.SendMessage("SetSelectOnLeft",startButton.GetComponent("UIButtonKeys"));

            continueButtonMaxAlpha = 0.5f;
        }
        else {
            continueButtonMaxAlpha = 1.0f;
            defaultSelectedButton = GameObject.Find("ContinueButton");
        }

        defaultSelectedButton.SendMessage("SetDefaultSelectButton",SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Continue is scaled by its maximum alpha, so alpha 0.6 with no slots gives 0.3. The
    /// notification and patch button stay at 0 unless a new version was found.
    /// </summary>
    public virtual void setAlphaToTitle(float alpha) { //タイトル絵ではない要素のフェードイン。
        foreach(GameObject gameObj in (IEnumerable)fadeinObjects) {
            if(gameObj.name == "ContinueButton") {
                gameObj.SendMessage("setAlpha",continueButtonMaxAlpha * alpha);
            }
            else if(gameObj.name == "NewVersionNotification" || gameObj.name == "GoToPatchPage") {
                gameObj.SendMessage("setAlpha",alpha * ((newVersionExists) ? 1 : 0)) ;
            }
            else {
                gameObj.SendMessage("setAlpha",alpha);
            }
        }
    }

    public virtual void showTitle() {
        setAlphaToTitle(1.0f);
    }

    //クリックがあった場合にカーソル移動しないように
    public virtual void disableMenuClick() {
        if(isMenuActivated && !wasAlreadyClickedMenu) {
            wasAlreadyClickedMenu = true;
            
            GameObject.Find("StartButton").SendMessage("ResetSelectOnClick");
            GameObject.Find("ContinueButton").SendMessage("ResetSelectOnClick");
            GameObject.Find("ConfigButton").SendMessage("ResetSelectOnClick");
            GameObject.Find("EndButton").SendMessage("ResetSelectOnClick");
            GameObject.Find("GoToPatchPage").SendMessage("ResetSelectOnClick");
        }
    }

    /// <summary>
    /// Uses save mode 0, where ContinueGame uses mode 1; both load the LoadSlot scene. The guard is
    /// checked before disableMenuClick sets the flag, so the first click passes.
    /// </summary>
    public virtual void StartGame() {
        if(isMenuActivated && !wasAlreadyClickedMenu) {

            disableMenuClick();

            SoundUtility.PlaySoundByCurrentSEVolume(audio);

            isMenuActivated=false;

            GameObject saveLoadObject = GameObject.Find("SaveLoad");
            SaveLoadController saveLoad = saveLoadObject.GetComponent("SaveLoadController") as SaveLoadController;
            saveLoad.mode = 0;
            
            NowLoadingController nowLoadController = GameObject.Find("UILoading").GetComponent("NowLoadingController") as NowLoadingController;
            nowLoadController.SetAnimationFlag(false);
            nowLoadController.NowLoadingStart("LoadSlot");
        }
    }
    public virtual void ContinueGame() {
        if(isMenuActivated && !wasAlreadyClickedMenu) {

            disableMenuClick();

            SoundUtility.PlaySoundByCurrentSEVolume(audio);

            isMenuActivated=false;
            
            GameObject saveLoadObject = GameObject.Find("SaveLoad");
            SaveLoadController saveLoad = saveLoadObject.GetComponent("SaveLoadController") as SaveLoadController;
            saveLoad.mode = 1;
            
            NowLoadingController nowLoadController = GameObject.Find("UILoading").GetComponent("NowLoadingController") as NowLoadingController;
            nowLoadController.SetAnimationFlag(false);
            nowLoadController.NowLoadingStart("LoadSlot");
        }
    }
    public virtual void Config() {
        if(isMenuActivated && !wasAlreadyClickedMenu) {
            
            disableMenuClick();

            SoundUtility.PlaySoundByCurrentSEVolume(audio);

            isMenuActivated=false;

			NowLoadingController nowLoadController = GameObject.Find("UILoading").GetComponent("NowLoadingController") as NowLoadingController;
			nowLoadController.SetAnimationFlag(false);
			nowLoadController.NowLoadingStart("Config");
        }
    }
    
    /// <summary>
    /// With an opening object, music waits until bgmTimerOffset (4.5 s) has passed. Without one, it
    /// is restarted whenever it stops.
    /// </summary>
    public virtual void Update() {
        timer+=Time.deltaTime;
            
        //タイトル絵のフェードイン
        if(bgmPlayer!=null) {
            if(opObject!=null){
            
                if(!bgmPlayer.audio.isPlaying && timer>bgmTimerOffset){
                        bgmPlayer.audio.volume=ConfigUnity.getCurrentBGMVolume();
                        bgmPlayer.audio.Play();
                }
            }
            else {
                if(!bgmPlayer.audio.isPlaying){
                    bgmPlayer.audio.volume=ConfigUnity.getCurrentBGMVolume();
                    bgmPlayer.audio.Play();
                }
            }
        }
            
        // Alpha is pastTime/fadeToTitleTime, so 0.25/0.5 = 0.5. At the end it destroys the movie
        // object, shows everything and activates the menu.
        if(isFadingToTitle) {
            pastTimeForFadeInTitle+=Time.deltaTime;
            if(pastTimeForFadeInTitle>=fadeToTitleTime) {
                GameObject.Destroy(opObject);
                opObject=null;
                isFadingToTitle=false;
                pastTimeForFadeInTitle=fadeToTitleTime;
                showTitle();
                isMenuActivated=true;
            }
            else {
                setAlphaToTitle(pastTimeForFadeInTitle/fadeToTitleTime);
            }
        }
        else {
            // Runs every frame once the movie object is gone, keeping items fully visible and the
            // menu active.
            if(opObject==null) {
                showTitle();
                isMenuActivated=true;
            }
            else {
                // While the movie object exists, the items stay invisible. The movie is stopped
                // 0.5 s before its end, and the fade starts on Attack or Pause release or once the
                // movie is not playing, immediately if there is no movie texture.
                foreach(GameObject gameObj in (IEnumerable)fadeinObjects) {
                    gameObj.SendMessage("setAlpha",(object)(float)0);
                }
                bool isMovieFocus = false;
                if(mv != null) {
                    if(timer>mv.duration-0.5f) mv.Stop();
                    isMovieFocus = mv.isPlaying;
                }
                if( cInput.GetKeyUp("Attack") || cInput.GetKeyUp("Pause") || !isMovieFocus){
                    isFadingToTitle=true;
                    pastTimeForFadeInTitle=0;
                }
            }
        }
    }
    
    /// <summary>
    /// Guarded only by isMenuActivated, not by wasAlreadyClickedMenu.
    /// </summary>
    public virtual void GameEnd() {
        if(isMenuActivated) {
            disableMenuClick();

            SoundUtility.PlaySoundByCurrentSEVolume(audio);

            Application.Quit();
        }
    }

    /// <summary>
    /// On a request error, or when the versions match, it resets EndButton's down and right links.
    /// If parsing fails it leaves them as they are. Any difference in the string, not only a higher
    /// number, counts as a new version.
    /// </summary>
    IEnumerator CheckNewVersion() {
        WWW www = new WWW(NewVersionCheckURL);
        yield return www;
        
        if(!String.IsNullOrEmpty(www.error)) {
            Debug.Log("Errors happen during checking a newest version: " + www.error);
            GameObject.Find("EndButton").SendMessage("ResetSelectOnDown");
            GameObject.Find("EndButton").SendMessage("ResetSelectOnRight");
            yield break;
        }

        string newVersion = parseVersionInformation(www.text,IsTrialVersion);
        if(String.IsNullOrEmpty(newVersion)) {
            Debug.Log("Cannot parse new version information: " + www.text);
            yield break;
        }


        if((!IsTrialVersion && CurrentVersion != newVersion) || ( IsTrialVersion && CurrentTrialVersion != newVersion)) {
            newVersionExists = true;
        }
        else {
            GameObject.Find("EndButton").SendMessage("ResetSelectOnDown");
            GameObject.Find("EndButton").SendMessage("ResetSelectOnRight");
        }
    }

    string parseVersionInformation(string data,bool isTrial) {
        // Strips outer newlines, then splits into lines. The first line must be the expected
        // header, the second is the full version and an optional third is the trial version; each
        // line has its \r and \n trimmed.
        string[] list = data.Trim("\n".ToCharArray()).Trim("\r".ToCharArray()).Split("\n".ToCharArray());
        if(list.Length < 2) return string.Empty;
        if(list[0].Trim("\r\n".ToCharArray()) != "Suika100_Version_Information") return string.Empty;
        string ver = list[1].Trim("\r\n".ToCharArray());
        // In trial mode a missing third line gives an empty string, which the caller treats as a
        // parse failure.
        string trialVer = list.Length <= 2 ? string.Empty : list[2].Trim("\r\n".ToCharArray());
        return isTrial ? trialVer : ver;
    }

    public virtual void GoToPatchPage() {
        Application.OpenURL(PatchDownloadURL);
    }
}
