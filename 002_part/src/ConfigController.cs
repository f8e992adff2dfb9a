/*
 * Drives a config menu on Unity objects: each row in settingInformation is a setting, and the menu
 * edits a ConfigSettings copy called currentSetting. Awake prepares the input and
 * selectable-setting tables. Start loads the saved settings, lays out the row labels, clones one
 * label object per resolution and per volume value from 0 to 100, finds the BGM player, and takes
 * a snapshot into resetSetting. Each Update then reads the input axes, moves the selected row or
 * changes its value, and runs the row's onClickFunc by SendMessage when Attack is pressed. It ends
 * by refreshing label alpha and pushing volumes. The Reset, Exit and Keyconfig handlers copy, save
 * or apply settings against the resetSetting snapshot.
 */
using System;
using UnityEngine;

/// <summary>
/// A single MonoBehaviour holds all of the menu's state; the scene objects it uses are looked up by
/// name through GameObject.Find.
/// </summary>
public class ConfigController : MonoBehaviour {
    /// <summary>
    /// One menu row. settingName picks the behaviour in the switch statements below, the two
    /// Components receive SendMessage calls, and onClickFunc names a method on this object that is
    /// called when Attack is pressed.
    /// </summary>
    [Serializable]
    public class SettingInformation {
        public string settingName;
        public Component keyNameIndicationUILabel; 
        public Component settingShowUILabel;
        public string onClickFunc;
    }
    /// <summary>
    /// The selected row, used as an index into settingInformation; it starts at 0, which is the
    /// first row.
    /// </summary>
    [NonSerialized]
    int currentIndex;

    /// <summary>
    /// The axis values from the previous frame, stored at the end of Update so the isFirstInput
    /// tests can spot the frame a stick crosses the 0.2 dead zone.
    /// </summary>
    [NonSerialized]
    float prevVerticalInput;    
    [NonSerialized]
    float prevHorizontalInput; 

    /// <summary>
    /// Columns in world units: row names are placed at SETKEY_CENTER_X and value images at
    /// SETVALUE_CENTER_X.
    /// </summary>
    float SETKEY_CENTER_X = -1.8f;
    float SETVALUE_CENTER_X = 1.3f;

    /// <summary>
    /// These match the y values that adjustConfigMenuImageTranslate gives the first five rows (1.3,
    /// 0.8, 0.3, -0.2, -0.7 with a step of -0.5), so each value image sits beside its row name.
    /// </summary>
    float RESOLUTION_CENTER_Y = 1.3f;
    float QUALITY_CENTER_Y = 0.3f;
    float FULLSCREEN_CENTER_Y = 0.8f;

    float BGMVOLUME_CENTER_Y = -0.2f;
    float SEVOLUME_CENTER_Y = -0.7f;

    /// <summary>
    /// Auto-repeat timing in seconds: a held direction starts repeating after 1.0 s and then steps
    /// at most once every 0.04 s.
    /// </summary>
    float TIME_WAIT_CONTINUITY_INPUT = 1.0f;
    float TIME_SPAN_CONTINUITY_INPUT = 0.04f;

    /// <summary>
    /// Updated on every frame the direction is not held; "now minus this" is how long the direction
    /// has been held.
    /// </summary>
    [NonSerialized]
    float lastLeftNotInputTime;
    [NonSerialized]
    float lastRightNotInputTime;

    /// <summary>
    /// The time of the last accepted step, used to enforce the 0.04 s gap between repeats.
    /// </summary>
    [NonSerialized]
    float lastLeftInputAllowTime;
    [NonSerialized]
    float lastRightInputAllowTime;

    /// <summary>
    /// Plays a sample sound at the chosen SE volume while the SeVolume row stays selected.
    /// </summary>
    public AudioSource seVolumeRealtimeChecker;
    /// <summary>
    /// Row order matters: rows are laid out top to bottom in array order, and the last two are
    /// expected to be the Exit and Reset buttons.
    /// </summary>
    public SettingInformation[] settingInformation;
    /// <summary>
    /// Seconds the SeVolume row must stay selected before the sample sound plays; compared against
    /// time summed from Time.deltaTime.
    /// </summary>
    public float SE_VOLUME_REALTIME_CHECK_SPAN;
    /// <summary>
    /// Time summed while the SeVolume row is selected; set back to 0 as soon as another row is
    /// selected.
    /// </summary>
    [NonSerialized]
    float seVolumeBeingSelectedTime = 0f;

    /// <summary>
    /// Value images indexed like the SelectableSettings tables. For resolution and volumes, each
    /// entry is a clone whose children are digit images; for BGM and SE volume, the index is the
    /// volume itself.
    /// </summary>
    private GameObject[] qualityImages;
    private GameObject[] fullscreenImages;
    private GameObject[] resolutionImages;
    private GameObject[] bgmVolumeImages;
    private GameObject[] seVolumeImages;
    /// <summary>
    /// The template objects Number0 to Number9, indexed by digit; they are cloned to spell out
    /// numbers.
    /// </summary>
    private GameObject[] numberImages;
    
    /// <summary>
    /// Order matters: the value labels built by createResolutionTextures and createVolumeTextures
    /// need numberImages, which adjustConfigMenuImageTranslate fills, and the first UI refresh
    /// needs every image array. resetSetting is copied last, so it holds the settings as loaded.
    /// </summary>
    void Start () {
        Debug.Log ("Start Config");
        LoadSettings();
        adjustConfigMenuImageTranslate();
        createResolutionTextures();
        createVolumeTextures();
        //バックグラウンド背景の構造変化に伴うBGMプレイヤーのid取得方法変更
        GameObject bgmPlayer = GameObject.Find("BgmPlayer");
        // If no BgmPlayer is found, _bgmPlayer stays null and UpdateVolumeState only logs on each
        // frame.
        if(bgmPlayer != null){//ボリュームを変更するBGMプレイヤーを取得
            this._bgmPlayer = bgmPlayer;
            Debug.Log("Volume = " + this.currentSetting.getBGMVolume() / 100.0f);
            bgmPlayer.SendMessage("ChangeMaxVolume",  this.currentSetting.getBGMVolume() / 100.0f);
        }
        UpdateUIBySelectionState();
        UpdateVolumeState();
        this.resetSetting = new ConfigSettings(this.currentSetting);
    }

    /// <summary>
    /// Unity runs Awake before Start, so the SelectableSettings arrays exist before Start sizes the
    /// image arrays from them.
    /// </summary>
    void Awake()
    {
        Debug.Log("Awake config");
        KeyconfigController.initInputSettings();
        SelectableSettings.init();
        Debug.Log("Finish init");
    }

    /// <summary>
    /// Places the row names in a column and the Quality and Fullscreen value images beside them,
    /// then collects the digit templates.
    /// </summary>
    void adjustConfigMenuImageTranslate()
    {
        float x = SETKEY_CENTER_X;
        float dx = 0.0f;

        float y = RESOLUTION_CENTER_Y;
        float dy = -0.5f;
        // Every row but the last two is placed from y 1.3 downward in steps of 0.5; dx is 0, so x
        // stays at -1.8. With five such rows, y ends at -1.2.
        for(int i=0;i<settingInformation.Length - 2;i++) {
            SettingInformation info = settingInformation[i];
            info.keyNameIndicationUILabel.transform.position = new Vector3(x, y, 0.0f);
            x += dx;
            y += dy;
        }
        // Exit and Reset share one line just below the column (y + dy*0.2, so -1.3 in the five-row
        // case), and Reset is shifted 2.55 to the right.
        settingInformation[getIndexBySettingName("Exit")].keyNameIndicationUILabel.transform.position = new Vector3(x + (dx * 0.6f), y + (dy * 0.2f), 0.0f);
        settingInformation[getIndexBySettingName("Reset")].keyNameIndicationUILabel.transform.position = new Vector3(x + 2.55f, y + (dy * 0.2f), 0.0f);

        qualityImages = new GameObject[SelectableSettings.qualities.Length];
        qualityImages[SelectableSettings.qualityFastestIndex]
            = GameObject.Find("QualitySimple");
        // This slot stays null. The positioning loop below and the Quality stepping in
        // changeCurrentSelectionSetting both skip null entries.
        qualityImages[SelectableSettings.qualityFastIndex]
            = null; // なぜか QualityFast はない
        qualityImages[SelectableSettings.qualitySimpleIndex]
            = GameObject.Find("QualityNormal");
        qualityImages[SelectableSettings.qualityGoodIndex]
            = GameObject.Find("QualityGood");
        qualityImages[SelectableSettings.qualityBeautifulIndex]
            = GameObject.Find("QualityBeautiful");
        qualityImages[SelectableSettings.qualityFantasticIndex]
            = GameObject.Find("QualityFantastic");

        foreach(GameObject o in qualityImages) {
            if(o != null) {
                o.transform.position = new Vector3(SETVALUE_CENTER_X, QUALITY_CENTER_Y, 0.0f);
            }
        }

        // フルスクリーンの設定値のポジションを調整する
        fullscreenImages = new GameObject[SelectableSettings.isFullscreens.Length];
        // Index 0 is "off" and 1 is "on", matching how LoadSettings sets isFullscreenIndex from
        // Screen.fullScreen.
        fullscreenImages[0] = GameObject.Find("FullscreenNo");
        fullscreenImages[1] = GameObject.Find("FullscreenYes");

        foreach(GameObject o in fullscreenImages) {
            o.transform.position
                = new Vector3(SETVALUE_CENTER_X, FULLSCREEN_CENTER_Y, 0.0f);
        }

        // 数字画像を設定する
        numberImages = new GameObject[10];
        // Digit n is found at numberImages[n]; addNumberTexturesToGameObject depends on this.
        for(int i=0;i<=9;i++) {
            numberImages[i] = GameObject.Find("Number" + i);
        }
    }
    
    /// <summary>
    /// For each resolution, builds a label that reads width, an "x" glyph, then height. Each label
    /// is a clone of ResolutionLabel under the same parent.
    /// </summary>
    void createResolutionTextures()
    {
        resolutionImages = new GameObject[SelectableSettings.resolutions.Length];
        float numberWidth = 0.27f;

        GameObject origin = GameObject.Find("ResolutionLabel");

        for(int i=0;i<SelectableSettings.resolutions.Length;i++) {
            var res = SelectableSettings.resolutions[i];

            // Instantiate copies the template, including its UIImageButton, so the alpha updates
            // later in this class reach the clone as well as its digit children.
            resolutionImages[i] = (GameObject)Instantiate(origin);
            resolutionImages[i].name = "Resolution" + i;
            resolutionImages[i].transform.parent = origin.transform.parent;

            resolutionImages[i].transform.position
                = new Vector3(SETVALUE_CENTER_X, RESOLUTION_CENTER_Y, 0.0f);
            resolutionImages[i].transform.localScale
                = settingInformation[0].keyNameIndicationUILabel.transform.localScale;

            // The width digits start at local x -0.85; the returned px is where the "x" glyph
            // goes. The height digits start one digit-width after it.
            float px = addNumberTexturesToGameObject(resolutionImages[i], res.width, numberWidth, -0.85f, 0.05f);
            GameObject x = (GameObject)Instantiate(GameObject.Find("ResolutionX"));
            x.transform.parent = resolutionImages[i].transform;
            x.transform.position = new Vector3(px, 0.02f, -0.5f) + resolutionImages[i].transform.position;
            x.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            addNumberTexturesToGameObject(resolutionImages[i], res.height, numberWidth, px + numberWidth, 0.05f);
        }
        // The template itself is made fully transparent so that only the clones show.
        var sampleComponent
            = origin.GetComponent("UIImageButton");
        _internal_setAlphaOfImageButtonComponent(sampleComponent, 0.0f);
    }
    
    /// <summary>
    /// Builds 101 labels each for BGM and SE volume (0 to 100 percent), so a volume value can index
    /// the array directly. Each label is a three-digit number right-aligned with a percent sign.
    /// </summary>
    void createVolumeTextures()
    {
        this.bgmVolumeImages = new GameObject[101];
        float numberWidth = 0.27f;

        GameObject origin = GameObject.Find("BGMVolumeLabel");
        for(int v = 0; v <= 100; v ++) {
            this.bgmVolumeImages[v]
                = (GameObject)Instantiate(origin);
            bgmVolumeImages[v].name = "BGMVolumeLabel" + v;
            bgmVolumeImages[v].transform.parent = origin.transform.parent;

            bgmVolumeImages[v].transform.position
                = new Vector3(SETVALUE_CENTER_X, BGMVOLUME_CENTER_Y, 0.0f);
            bgmVolumeImages[v].transform.localScale
                = settingInformation[0].keyNameIndicationUILabel.transform.localScale;
            // doForceSetRank with setRank 2 pads to three digits, so 5, 50 and 100 all end at the
            // same x and the percent glyph lines up.
            float px = addNumberTexturesToGameObject(bgmVolumeImages[v], v, numberWidth, -0.85f, 0.05f, true, 2);
            GameObject percent = (GameObject)Instantiate(GameObject.Find("VolumePercent"));
            percent.transform.parent = bgmVolumeImages[v].transform;
            percent.transform.position = new Vector3(px, 0.05f, -0.5f) + bgmVolumeImages[v].transform.position;
            percent.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        }

        // Hides the BGM template; the SE template is hidden the same way below.
        var sampleComponent
            = origin.GetComponent("UIImageButton");
        _internal_setAlphaOfImageButtonComponent(sampleComponent, 0.0f);

        // SEVOLUME
        this.seVolumeImages = new GameObject[101];
        float seNumberWidth = 0.27f;

        // Same construction as the BGM block, starting from the SEVolumeLabel template and placed
        // at SEVOLUME_CENTER_Y.
        GameObject seOrigin = GameObject.Find("SEVolumeLabel");

        for(int v = 0; v <= 100; v ++) {
            this.seVolumeImages[v]
                = (GameObject)Instantiate(seOrigin);
            this.seVolumeImages[v].name = "SEVolumeLabel" + v;
            this.seVolumeImages[v].transform.parent = seOrigin.transform.parent;

            this.seVolumeImages[v].transform.position
                = new Vector3(SETVALUE_CENTER_X, SEVOLUME_CENTER_Y, 0.0f);
            this.seVolumeImages[v].transform.localScale
                = settingInformation[0].keyNameIndicationUILabel.transform.localScale;

            float px = addNumberTexturesToGameObject(seVolumeImages[v], v, seNumberWidth, -0.85f, 0.05f, true, 2);
            GameObject percent = (GameObject)Instantiate(GameObject.Find("VolumePercent"));
            percent.transform.parent = seVolumeImages[v].transform;
            percent.transform.position = new Vector3(px, 0.05f, -0.5f) + seVolumeImages[v].transform.position;
            percent.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        }

        sampleComponent
            = seOrigin.GetComponent("UIImageButton");
        _internal_setAlphaOfImageButtonComponent(sampleComponent, 0.0f);
    }

    /** 与えられた number に対して，桁に合わせて numbers を生み出し，
     * obj の子どもとして配置する．いったん，numbers は生成するたびに
     * 複製を行っている．
     */
    private float addNumberTexturesToGameObject(GameObject obj, int number, float numberWidth, float offsetX, float offsetY = 0.0f, bool doForceSetRank = false, int setRank = -1)
    {
        // rank is the index of the highest digit, floor(log10(number)); 0 and negative numbers
        // give rank 0, so 0 is drawn as one digit.
        int rank = 0;
        if(number > 0) {
            rank = (int)Mathf.Log10(number);
        }
        float currentX = 0.0f;
        // Padding for right alignment: volume 5 has rank 0, so offsetX moves right by 2 widths
        // (0.54) and the single digit lands where the last of three digits would be.
        if(doForceSetRank && setRank > rank) {
            offsetX += numberWidth * (setRank - rank);
        }
        // Draws the digits from most to least significant. For 1920 (rank 3), r=0 divides by 1000
        // to get 1, then r=1, 2, 3 give 9, 2 and 0.
        for(int r = 0; r <= rank; r++) {
            int n = number;
            for(int divCnt = 0; divCnt < rank - r; divCnt ++) {
                n = n / 10;
            }
            n = n % 10;

            // A fresh clone is made for each digit, so the same template can appear several times
            // in one number.
            GameObject copied = ((GameObject)Instantiate(this.numberImages[n]));
            copied.transform.parent = obj.transform;
            // The assignment inside the expression records this digit's x. Digits sit at z 0.5,
            // while the "x" and percent glyphs are placed at z -0.5.
            copied.transform.position
                = obj.transform.position + new Vector3(
                        currentX = offsetX + numberWidth * r, offsetY, 0.5f);
            copied.transform.localScale
                = new Vector3(1.0f, 1.0f, 1.0f);
        }
        // Returns the x just past the last digit. For 1920 with offset -0.85 and width 0.27, the
        // last digit sits at -0.04 and 0.23 is returned.
        return currentX + numberWidth;
    }

    /// <summary>
    /// A hovered row is drawn at alpha 1.0 and the others at 0.5. For value rows, only the image of
    /// the current value gets that alpha and every other value image is set to 0, so one value
    /// shows at a time.
    /// </summary>
    void setHoverStatus(SettingInformation info, bool isHover)
    {
        Component infoKeyName = info.keyNameIndicationUILabel;

        infoKeyName.SendMessage("OnHover", isHover, SendMessageOptions.DontRequireReceiver);
        infoKeyName.SendMessage("setAlpha", isHover ? 1.0f : 0.5f, SendMessageOptions.DontRequireReceiver);

        Component infoKeyValue = info.settingShowUILabel;

        // settingShowUILabel may be null, for rows such as Exit or Reset; the row name is messaged
        // without a check.
        if(infoKeyValue != null) {
            infoKeyValue.SendMessage("OnHover", isHover, SendMessageOptions.DontRequireReceiver);
            infoKeyValue.SendMessage("setAlpha", isHover ? 1.0f : 0.5f, SendMessageOptions.DontRequireReceiver);
        }

        // Volume and resolution labels keep their digits as children, so they use the children
        // variant; Fullscreen and Quality are single objects.
        switch(info.settingName) {
            case "Resolution":
            _internal_updateChildrenImageButtons(resolutionImages,
                    currentSetting.resolutionIndex, isHover ? 1.0f : 0.5f);
            break;
            case "Fullscreen":
            _internal_updateImageButtons(fullscreenImages,
                    currentSetting.isFullscreenIndex, isHover ? 1.0f : 0.5f);
            break;
            case "Quality":

            _internal_updateImageButtons(qualityImages,
                    currentSetting.qualityIndex, isHover ? 1.0f : 0.5f);
            break;
            case "Volume":
            _internal_updateChildrenImageButtons(bgmVolumeImages,
                    currentSetting.getBGMVolume(), isHover ? 1.0f : 0.5f);
            break;
            case "SeVolume":
            _internal_updateChildrenImageButtons(seVolumeImages,
                    currentSetting.getSEVolume(), isHover ? 1.0f : 0.5f);
            break;
        }
    }

    /// <summary>
    /// Runs every frame, so a change made by input or by OnReset shows on the next refresh without
    /// any further call.
    /// </summary>
    void UpdateUIBySelectionState()
    {
        int index=0;
        foreach(var info in settingInformation) {
            bool isHover=false;
            if (index == currentIndex) {
                isHover = true;
            }
            setHoverStatus(info, isHover);
            index++;
        }
    }

    /// <summary>
    /// Pushes the volumes every frame: BGM goes to the player as 0 to 1, and SE goes to every
    /// object tagged UIButton.
    /// </summary>
    void UpdateVolumeState()
    {
        if(this._bgmPlayer != null) {
            this._bgmPlayer.SendMessage("ChangeMaxVolume", currentSetting.getBGMVolume() / 100.0f);
        } else {
            Debug.Log("_bgmPlayer is null!!!!");
        }
        float v = currentSetting.getSEVolume() / 100.0f;
        GameObject[] uiButtons = GameObject.FindGameObjectsWithTag("UIButton");
        foreach(GameObject ui in uiButtons) {
            ui.SendMessage("SetVolume", v);
        }

        // The sample sound plays only after the SeVolume row has been selected longer than the
        // span, and it does not restart while it is still playing. Each replay uses the current SE
        // volume.
        if(this.currentIndex != -1 && this.settingInformation[this.currentIndex].settingName == "SeVolume") {
            if(!this.seVolumeRealtimeChecker.isPlaying && this.seVolumeBeingSelectedTime > this.SE_VOLUME_REALTIME_CHECK_SPAN) {
                this.seVolumeRealtimeChecker.volume = v;
                this.seVolumeRealtimeChecker.Play();
            }
            this.seVolumeBeingSelectedTime += Time.deltaTime;
        } else {
            this.seVolumeBeingSelectedTime = 0f;
        }
    }
    
    /// <summary>
    /// dir is -1 for left and +1 for right. Value settings move by one step and are clamped to
    /// their valid range, and volume changes by 1 per step.
    /// </summary>
    void changeCurrentSelectionSetting(int dir)
    {
        string nm = settingInformation[currentIndex].settingName;
        switch(nm) {
            case "Resolution":
            int rindex = currentSetting.resolutionIndex
                + dir;
            if(rindex < 0) rindex = 0;
            if(rindex >= SelectableSettings.resolutions.Length) rindex = SelectableSettings.resolutions.Length - 1;
            currentSetting.resolutionIndex = rindex;
            break;

            case "Fullscreen":
            int findex = currentSetting.isFullscreenIndex
                + dir;
            if(findex < 0) findex = 0;
            if(findex >= SelectableSettings.isFullscreens.Length) findex = SelectableSettings.isFullscreens.Length - 1;
            currentSetting.isFullscreenIndex = findex;
            break;

            case "Quality":
            int index = currentSetting.qualityIndex
                + dir;
            // Keeps stepping in the same direction past indexes whose image is null, so a value
            // that has no image is never chosen by stepping. If this runs off either end, the
            // clamps below pull the index back to 0 or Length-1.
            for(; index >= 0 && index < SelectableSettings.qualities.Length && qualityImages[index] == null; index += dir);
            if(index < 0) index = 0;
            if(index >= SelectableSettings.qualities.Length) index = SelectableSettings.qualities.Length - 1;

            currentSetting.qualityIndex = index;
            break;

            case "Volume":
                int bgmvolume = currentSetting.volume + dir*1;
                if(bgmvolume > 100)
                    bgmvolume = 100;
                if(bgmvolume < 0)
                    bgmvolume = 0;    
                currentSetting.volume = bgmvolume;
            break;
        
            case "SeVolume":
                int sevolume = currentSetting.seVolume + dir*1;
                if(sevolume > 100)
                    sevolume = 100;
                if(sevolume < 0)
                    sevolume = 0;    
                currentSetting.seVolume = sevolume;
            break;
        
            // On the Reset/Exit line, left and right switch between the two buttons rather than
            // changing a value.
            case "Reset":
                setCurrentIndexBySettingName("Exit");
                break;
            case "Exit":
                setCurrentIndexBySettingName("Reset");
                break;
        }
    }
   
    /// <summary>
    /// Each frame handles the vertical move, then the horizontal value change, then Attack, then
    /// the UI and volume refresh. It stores the axes last, so the next frame's edge tests compare
    /// against this frame.
    /// </summary>
    void Update()
    {
        var vertical = Input.GetAxisRaw("Vertical");
        var horizontal = Input.GetAxisRaw("Horizontal");

        // A new press below -0.2 moves to the next row. If that row would be the first of
        // Reset/Exit, it jumps to Exit instead. This press does nothing while Reset or Exit is
        // selected.
        if(isFirstInputUp(vertical)) {
            if(settingInformation[currentIndex].settingName != "Reset"
                    && settingInformation[currentIndex].settingName != "Exit") {
                int minIndex = Mathf.Min(getIndexBySettingName("Reset"),
                        getIndexBySettingName("Exit"));
                if(minIndex == currentIndex + 1) {
                    setCurrentIndexBySettingName("Exit");
                } else {
                    currentIndex++;
                }
            }
        } else if(isFirstInputDown(vertical)) {
            // A new press above 0.2 moves to the previous row and stops at 0. From Reset or Exit
            // it goes to the row just above both of them.
            if(settingInformation[currentIndex].settingName != "Reset"
                    && settingInformation[currentIndex].settingName != "Exit") {
                currentIndex--;
                if(currentIndex < 0) {
                    currentIndex = 0;
                }
            } else {
                // current index is "Reset" or "Exit"
                int minIndex = Mathf.Min(getIndexBySettingName("Reset"),
                        getIndexBySettingName("Exit"));
                currentIndex = minIndex - 1;
            }
        }

        // Left fires on the first frame of a press, then again only after it has been held more
        // than 1.0 s and at least 0.04 s has passed since the last accepted step. Held for 2 s,
        // the value therefore changes once at once and then about every 0.04 s.
        if(isInputLeft(horizontal)) {
            if(isFirstInputLeft(horizontal)
                    || (Time.fixedTime - lastLeftNotInputTime > TIME_WAIT_CONTINUITY_INPUT
                        && Time.fixedTime - lastLeftInputAllowTime > TIME_SPAN_CONTINUITY_INPUT)) {
                changeCurrentSelectionSetting(-1);
                lastLeftInputAllowTime = Time.fixedTime;
            }
        } else {
            // Refreshed on every frame the direction is not held, so each new hold starts the 1.0
            // s wait again.
            lastLeftNotInputTime = Time.fixedTime;
        }

        if(isInputRight(horizontal)) {
            if(isFirstInputRight(horizontal) 
                    || (Time.fixedTime - lastRightNotInputTime > TIME_WAIT_CONTINUITY_INPUT
                        && Time.fixedTime - lastRightInputAllowTime > TIME_SPAN_CONTINUITY_INPUT)) {
                changeCurrentSelectionSetting(1);
                lastRightInputAllowTime = Time.fixedTime;
            }
        } else {
            lastRightNotInputTime = Time.fixedTime;
        }



        // Pressing Attack on a row with a non-empty onClickFunc first plays the label's click
        // feedback, then calls that method on this object, for example OnExit, OnReset or
        // OnKeyconfig.
        if(cInput.GetKeyDown("Attack")) {
            if(settingInformation[currentIndex].onClickFunc != string.Empty) {
                settingInformation[currentIndex].keyNameIndicationUILabel.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
                SendMessage(settingInformation[currentIndex].onClickFunc);
            }
        }
        
        UpdateUIBySelectionState();
        UpdateVolumeState();


        prevVerticalInput = vertical;
        prevHorizontalInput = horizontal;
    }

    /// <summary>
    /// Sets alpha through SendMessage without DontRequireReceiver, so the component passed in is
    /// expected to handle setAlpha.
    /// </summary>
    void _internal_setAlphaOfImageButtonComponent(Component obj, float alpha)
    {
        if(obj == null) return; // nullだったらなにもしない
        obj.SendMessage("setAlpha", alpha);
    }

    /// <summary>
    /// The image at enableIndex gets baseAlpha and every other non-null image gets 0.
    /// </summary>
    void _internal_updateImageButtons(GameObject[] objects, int enableIndex, float baseAlpha)
    {
        _internal_setAlphaOfImageButtonComponent(objects[enableIndex].GetComponent("UIImageButton"),
                baseAlpha);
        for(int i=0;i<objects.Length;i++){
            if(i==enableIndex) continue; //not update current image button
            if(objects[i] != null) {
                _internal_setAlphaOfImageButtonComponent(objects[i].GetComponent("UIImageButton"),
                        0.0f);
            }
        }
    }

    void _internal_updateChildrenImageButtons(GameObject[] parents, int enableIndex, float baseAlpha)
    {
        // GetComponentsInChildren also returns the parent's own UIImageButton, so the label frame
        // and its digits fade together.
        Component[] currentImageButtons = parents[enableIndex].transform.GetComponentsInChildren<UIImageButton>();
        foreach(Component comp in currentImageButtons) {
            _internal_setAlphaOfImageButtonComponent(comp,
                    baseAlpha);
        }

        for(int i=0;i<parents.Length;i++){
            if(i==enableIndex) continue; //not update current image button
            if(parents[i] != null) {
                Component[] images = parents[i].transform.GetComponentsInChildren<UIImageButton>();
                foreach(Component comp in images) {
                    _internal_setAlphaOfImageButtonComponent(comp,
                            0.0f);
                }
            }
        }
    }

    /// <summary>
    /// Returns the first row with a matching settingName, or -1 if there is none.
    /// </summary>
    int getIndexBySettingName(string name)
    {
        for(int i=0;i<settingInformation.Length;i++) {
            if(settingInformation[i].settingName == name) {
                return i;
            }
        }
        return -1; // error!
    }

    /// <summary>
    /// An unknown name leaves currentIndex unchanged.
    /// </summary>
    void setCurrentIndexBySettingName(string name)
    {
        int idx = getIndexBySettingName(name);
        if(idx != -1) {
            currentIndex = idx;
        }
    }

    /// <summary>
    /// 0.2 is the dead zone for raw axis values; smaller deflections count as no input.
    /// </summary>
    bool isInputRight(float horizontal)
    {
        return horizontal > 0.2;
    }

    bool isInputLeft(float horizontal)
    {
        return horizontal < -0.2;
    }

    /// <summary>
    /// True only on the frame the axis crosses from below 0.2 to above it, so holding the stick
    /// moves the selection once.
    /// </summary>
    bool isFirstInputDown(float vertical)
    {
        return vertical > 0.2 && prevVerticalInput < 0.2;
    }

    bool isFirstInputUp(float vertical)
    {
        return vertical < -0.2 && prevVerticalInput > -0.2;
    }

    bool isFirstInputRight(float horizontal)
    {
        return isInputRight(horizontal) && prevHorizontalInput < 0.2;
    }
    bool isFirstInputLeft(float horizontal)
    {
        return isInputLeft(horizontal) && prevHorizontalInput > -0.2;
    }

    /// <summary>
    /// These four run the same edge tests as the matching isFirstInput methods.
    /// </summary>
    bool isLongInputDown(float vertical)
    {
        return vertical > 0.2 && prevVerticalInput < 0.2;
    }

    bool isLongInputUp(float vertical)
    {
        return vertical < -0.2 && prevVerticalInput > -0.2;
    }

    bool isLongInputRight(float horizontal)
    {
        return horizontal > 0.2 && prevHorizontalInput < 0.2;
    }
    bool isLongInputLeft(float horizontal)
    {
        return horizontal < -0.2 && prevHorizontalInput > -0.2;
    }

    /// <summary>
    /// The BgmPlayer found in Start; it receives ChangeMaxVolume with a value from 0 to 1.
    /// </summary>
    private GameObject _bgmPlayer;

    void SaveSettings()
    {
        currentSetting.saveToPlayerPrefs();
    }

    /// <summary>
    /// The settings being edited; every input change writes here, and it is saved and applied by
    /// OnKeyconfig and OnExit.
    /// </summary>
    [NonSerialized]
    ConfigSettings currentSetting;

    /// <summary>
    /// The baseline from Start. OnReset restores it, OnKeyconfig and OnExit compare against it
    /// before applying Unity settings, and OnExit moves it up to the saved values.
    /// </summary>
    [NonSerialized]
    ConfigSettings resetSetting;

    void LoadSettings()
    {
        // Falls back to default ConfigSettings if loadFromPlayerPrefs returns null.
        this.currentSetting = ConfigSettings.loadFromPlayerPrefs();
        if(currentSetting == null) {
            currentSetting = new ConfigSettings();
        }

        // オプションタブをクリックして進んだときはフルスクリーン状態しか知らないので代入しておく．
        currentSetting.isFullscreenIndex = Screen.fullScreen ? 1 : 0;

        // 現在のフルスクリーン状態に従って，選択してあるスクリーン解像度を
        // 調整する．
        ConfigUnity.changeParametersAccordingToFullscMode();
    }

    /// <summary>
    /// Saves, applies the Unity settings only if they differ from the baseline, and then starts the
    /// loading screen toward KeyConfig with its animation turned off.
    /// </summary>
    public void OnKeyconfig()
    {
        Debug.Log("On Keyconfig");

        SaveSettings();

        if(ConfigUnity.isChangingStatusRequired(
                    this.resetSetting,
                    this.currentSetting)) {
            ConfigUnity.changeUnityStatusByConfigSettings(currentSetting);
        }
        GameObject.Find("UILoading").GetComponent("NowLoadingController").SendMessage("SetAnimationFlag", false);
        GameObject.Find("UILoading").GetComponent("NowLoadingController").SendMessage("NowLoadingStart", "KeyConfig");
    }

    /// <summary>
    /// Only the data is restored here; the labels and volumes follow on the next Update refresh.
    /// </summary>
    public void OnReset()
    {
        Debug.Log("On Reset");

        this.currentSetting.copyFrom(this.resetSetting);
    }

    /// <summary>
    /// Same save-and-apply sequence as OnKeyconfig, but the target is TitleMenu.
    /// </summary>
    public void OnExit()
    {
        Debug.Log("On Exit");
        
        SaveSettings();

        if(ConfigUnity.isChangingStatusRequired(
                    this.resetSetting,
                    this.currentSetting)) {
            ConfigUnity.changeUnityStatusByConfigSettings(currentSetting);
        }


        // Making the baseline match what was just applied means the next comparison and Reset
        // start from the saved state.
        resetSetting.copyFrom(currentSetting);
        GameObject.Find("UILoading").GetComponent("NowLoadingController").SendMessage("SetAnimationFlag", false);
        GameObject.Find("UILoading").GetComponent("NowLoadingController").SendMessage("NowLoadingStart", "TitleMenu");
    }

}
