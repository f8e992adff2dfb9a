/*
 * Runs a key configuration screen on top of cInput. Awake finds the three menu buttons and
 * registers default bindings for actions cInput does not yet define. Start builds the list of keys
 * that can be captured. Update waits a few frames, then copies cInput's bindings into keySettings
 * and keeps a copy for Reset. After that, currentIndex picks the mode: -1 is menu navigation with
 * the horizontal axis and Attack, and 0 or more captures a key for that entry. Capture steps
 * through every entry, then writes the bindings back to cInput. Every label and button is updated
 * through SendMessage from UpdateUIBySelectionState, which is called after each change.
 */
using UnityEngine;

public class KeyconfigController : MonoBehaviour {

	/// <summary>
	/// Indexes into settingMenus and values of selectingMenu, ordered left to right; Awake fills
	/// the slots in this order.
	/// </summary>
	private const int SETTING_SET_KEY = 0;
	private const int SETTING_RESET   = 1;
	private const int SETTING_EXIT    = 2;
	
	private const int SETTING_MENU_COUNT = 3;

	/// <summary>
	/// Defaults with a joystick button as primary and a keyboard key as secondary, used only for
	/// actions cInput has not defined.
	/// </summary>
	private static SettingKeyInformation[] defaultKeyconfigs = new SettingKeyInformation[]{
		new SettingKeyInformation("Attack"           , "Joystick1Button0", "Z"     ),
		new SettingKeyInformation("CreateSlave"      , "Joystick1Button1", "C"     ),
		new SettingKeyInformation("Catch"            , "Joystick1Button2", "X"     ),
		new SettingKeyInformation("Formation"        , "Joystick1Button3", "A"     ),
		new SettingKeyInformation("Stay"             , "Joystick1Button4", "S"     ),
		new SettingKeyInformation("Run"              , "Joystick1Button5", "Space" ),
		new SettingKeyInformation("LookForward"      , "Joystick1Button6", "F"     ),
		new SettingKeyInformation("ChangeView"       , "Joystick1Button7", "V"     ),
		new SettingKeyInformation("Pause"            , "Joystick1Button8", "Escape")
	};
	
	
	
	/// <summary>
	/// One action's binding plus the UI label components, set in the Inspector, that show its name
	/// and its two keys.
	/// </summary>
	[System.Serializable]
	public class SettingKeyInformation
	{
		public string keyName = string.Empty;
		public string primary = string.Empty;
		public string secondary = string.Empty;

		public Component keyNameIndicationUILabel   = null;
		public Component settingShowUILabel         = null;
		public Component settingShowUILabelForKeyboard = null;
		
		public SettingKeyInformation(string name, string primary, string secondary)
		{
			this.keyName = name;
			this.primary = primary;
			this.secondary = secondary;
		}
		
		/// <summary>
		/// The strings are copied into a new object, but the label fields still point to the same
		/// components, so a clone drives the same UI.
		/// </summary>
		public SettingKeyInformation clone()
		{
			return new SettingKeyInformation(keyName, primary, secondary) {
				keyNameIndicationUILabel = this.keyNameIndicationUILabel,
				settingShowUILabel       = this.settingShowUILabel,
				settingShowUILabelForKeyboard = this.settingShowUILabelForKeyboard
			};
		}
		
		/// <summary>
		/// Copies the array entry by entry, so later edits to keySettings do not change the copy.
		/// </summary>
		public static SettingKeyInformation[] cloneArray(SettingKeyInformation[] original)
		{
			SettingKeyInformation[] ret = new SettingKeyInformation[original.Length];
			for (int i = 0; i < ret.Length; ++i) {
				ret[i] = original[i].clone();
			}
			return ret;
		}
	}
	
	/// <summary>
	/// Static so other screens can set up input the same way; bindings that already exist are left
	/// as they are.
	/// </summary>
	public static void initInputSettings()
	{
		cInput.Init();
		foreach (SettingKeyInformation info in defaultKeyconfigs) {
			if (!cInput.IsKeyDefined(info.keyName)) {
				cInput.SetKey(info.keyName, info.primary, info.secondary);		
			}
		}
	}
	
	/// <summary>
	/// Display text put in place of the arrow key names by changeKeynameToScreenname.
	/// </summary>
	public string rightArrowString;
	public string leftArrowString;
	public string upArrowString;
	public string downArrowString;
	
	/// <summary>
	/// Keys polled in this order during capture; when several go down on one frame, the first one
	/// in the list is taken.
	/// </summary>
	KeyCode[] keyboardKeycodes;
	// Use this for initialization
	void Start () {
		Debug.Log ("Start Keyconfig");
		// setting buttons
		
		keyboardKeycodes = new KeyCode[] {
			KeyCode.A, KeyCode.B, KeyCode.C, KeyCode.D,
			KeyCode.E, KeyCode.F, KeyCode.G, KeyCode.H,
			KeyCode.I, KeyCode.J, KeyCode.K, KeyCode.L,
			KeyCode.M, KeyCode.N, KeyCode.O, KeyCode.P,
			KeyCode.Q, KeyCode.R, KeyCode.S, KeyCode.T,
			KeyCode.U, KeyCode.V, KeyCode.W, KeyCode.X,
			KeyCode.Y, KeyCode.Z, KeyCode.V, KeyCode.W,
			KeyCode.X, KeyCode.Y, KeyCode.Z, KeyCode.Alpha0,
			KeyCode.Alpha1, KeyCode.Alpha2, KeyCode.Alpha3, KeyCode.Alpha4,
			KeyCode.Alpha5, KeyCode.Alpha6, KeyCode.Alpha7, KeyCode.Alpha8,
			KeyCode.Alpha9, KeyCode.F1, KeyCode.F2, KeyCode.F3,
			KeyCode.F4, KeyCode.F5, KeyCode.F6, KeyCode.F7,
			KeyCode.F8, KeyCode.F9, KeyCode.F10, KeyCode.F11,
			KeyCode.F12, KeyCode.F13, KeyCode.F14, KeyCode.F15,
			KeyCode.Comma, KeyCode.Period, KeyCode.Slash, KeyCode.Backslash,
			KeyCode.Less, KeyCode.Greater, KeyCode.Question, KeyCode.Underscore,
			KeyCode.Exclaim, KeyCode.DoubleQuote, KeyCode.Hash, KeyCode.Dollar,
			KeyCode.Quote, KeyCode.BackQuote, KeyCode.LeftBracket, KeyCode.RightBracket,
			KeyCode.Equals, KeyCode.Semicolon, KeyCode.Colon, KeyCode.At,
			KeyCode.LeftAlt, KeyCode.RightAlt, KeyCode.LeftCommand, KeyCode.RightCommand,
			KeyCode.LeftControl, KeyCode.RightControl, KeyCode.LeftParen, KeyCode.RightParen,
			KeyCode.LeftShift, KeyCode.RightShift, KeyCode.LeftWindows, KeyCode.RightWindows,
			KeyCode.UpArrow, KeyCode.DownArrow, KeyCode.LeftArrow, KeyCode.RightArrow,
			KeyCode.Backspace, KeyCode.Return, KeyCode.Space, KeyCode.Escape,
			KeyCode.Keypad0, KeyCode.Keypad1, KeyCode.Keypad2, KeyCode.Keypad3,
			KeyCode.Keypad4, KeyCode.Keypad5, KeyCode.Keypad6, KeyCode.Keypad7,
			KeyCode.Keypad8, KeyCode.Keypad9, KeyCode.Joystick1Button0, KeyCode.Joystick1Button1,
			KeyCode.Joystick1Button2, KeyCode.Joystick1Button3, KeyCode.Joystick1Button4, KeyCode.Joystick1Button5,
			KeyCode.Joystick1Button6, KeyCode.Joystick1Button7, KeyCode.Joystick1Button8, KeyCode.Joystick1Button9,
			KeyCode.Joystick1Button10, KeyCode.Joystick1Button11, KeyCode.Joystick1Button12, KeyCode.Joystick1Button13,
			KeyCode.Joystick1Button14, KeyCode.Joystick1Button15, KeyCode.Joystick1Button16, KeyCode.Joystick1Button17,
			KeyCode.Joystick1Button18, KeyCode.Joystick1Button19, KeyCode.Joystick2Button0, KeyCode.Joystick2Button1,
			KeyCode.Joystick2Button2, KeyCode.Joystick2Button3, KeyCode.Joystick2Button4, KeyCode.Joystick2Button5,
			KeyCode.Joystick2Button6, KeyCode.Joystick2Button7, KeyCode.Joystick2Button8, KeyCode.Joystick2Button9,
			KeyCode.Joystick2Button10, KeyCode.Joystick2Button11, KeyCode.Joystick2Button12, KeyCode.Joystick2Button13,
			KeyCode.Joystick2Button14, KeyCode.Joystick2Button15, KeyCode.Joystick2Button16, KeyCode.Joystick2Button17,
			KeyCode.Joystick2Button18, KeyCode.Joystick2Button19, KeyCode.Joystick3Button0, KeyCode.Joystick3Button1,
			KeyCode.Joystick3Button2, KeyCode.Joystick3Button3, KeyCode.Joystick3Button4, KeyCode.Joystick3Button5,
			KeyCode.Joystick3Button6, KeyCode.Joystick3Button7, KeyCode.Joystick3Button8, KeyCode.Joystick3Button9,
			KeyCode.Joystick3Button10, KeyCode.Joystick3Button11, KeyCode.Joystick3Button12, KeyCode.Joystick3Button13,
			KeyCode.Joystick3Button14, KeyCode.Joystick3Button15, KeyCode.Joystick3Button16, KeyCode.Joystick3Button17,
			KeyCode.Joystick3Button18, KeyCode.Joystick3Button19, KeyCode.Joystick4Button0, KeyCode.Joystick4Button1,
			KeyCode.Joystick4Button2, KeyCode.Joystick4Button3, KeyCode.Joystick4Button4, KeyCode.Joystick4Button5,
			KeyCode.Joystick4Button6, KeyCode.Joystick4Button7, KeyCode.Joystick4Button8, KeyCode.Joystick4Button9,
			KeyCode.Joystick4Button10, KeyCode.Joystick4Button11, KeyCode.Joystick4Button12, KeyCode.Joystick4Button13,
			KeyCode.Joystick4Button14, KeyCode.Joystick4Button15, KeyCode.Joystick4Button16, KeyCode.Joystick4Button17,
			KeyCode.Joystick4Button18, KeyCode.Joystick4Button19
		};
		
		// Restarts the wait, so the bindings are loaded a few frames after Start rather than at
		// once.
		restWaitFramesForLoadData = 3;
		
		GameObject bgmPlayer = GameObject.Find("BgmPlayer");
		if (bgmPlayer != null) {
			// The BGM setting is divided by 100 to give the player's volume, e.g. 80 becomes 0.8.
			bgmPlayer.SendMessage("ChangeMaxVolume", ConfigSettings.getCurrentSettings().getBGMVolume()/100.0f);
		}

		ConfigUnity.applySEVolumeToButtonSoundObjects(GameObject.FindGameObjectsWithTag("UIButton"));
	}

	void Awake() {
		Debug.Log ("Awake keyconfig");
		// These buttons must be found before Update first calls UpdateUIBySelectionState, which
		// sends messages to every slot.
		settingMenus[SETTING_SET_KEY] = GameObject.Find ("SetKeysButton").GetComponent<UIImageButton>();
		settingMenus[SETTING_RESET]   = GameObject.Find ("ResetButton"  ).GetComponent<UIImageButton>();
		settingMenus[SETTING_EXIT]    = GameObject.Find ("ExitButton"   ).GetComponent<UIImageButton>();
		initInputSettings();
	}
	
	public SettingKeyInformation[] keySettings;
	private SettingKeyInformation[] originalSettings;
	// Frames to wait before loading the settings from cInput.
	private int restWaitFramesForLoadData = 3;
	
	/// <summary>
	/// Turns a KeyCode name into label text. For example "Alpha5" becomes "5" and "Escape" becomes
	/// "ESC". "Joystick1Button3" becomes "1 3", splits into ["1","3"] and gives "Pad3", while
	/// "JoystickButton0" gives ["","0"] and "Pad0". The tests run in order, so "LeftControl"
	/// becomes "Ctrl" before the joystick test, and unmatched names pass through unchanged.
	/// </summary>
	string changeKeynameToScreenname(string keyname) {
		string ret = keyname;
		if (ret == "UpArrow") {
			ret = upArrowString;
		} else if (ret == "DownArrow") {
			ret = downArrowString;
		} else if (ret == "RightArrow") {
			ret = rightArrowString;
		} else if (ret == "LeftArrow") {
			ret = leftArrowString;
		} else if (ret.StartsWith("Alpha")) {
			Debug.Log (ret);
			ret = ret.Substring(5);
		} else if (ret == "Escape") {
			ret = "ESC";
		} else if (ret == "LeftAlt" || ret == "RightAlt") {
			ret = "ALT";
		} else if (ret.Contains ("Ctrl") || ret.Contains("Control")) {
			ret = "Ctrl";
		} else if (ret.Contains ("Shift")) {
			ret = "Shift";
		} else if (ret.Contains("Joystick")) {
			string[] pieces = ret.Replace("Joystick", string.Empty).Replace("Button", " ").Split(" ".ToCharArray());
			string padNumber = pieces[1];
			ret = "Pad" + padNumber;
		}
		
		return ret;
	}
	
	/// <summary>
	/// -1 means menu mode; 0 or more is the keySettings entry waiting for a key press.
	/// </summary>
	private int currentIndex = 0;

	private int selectingMenu = 0;
	private Component[] settingMenus = new Component[SETTING_MENU_COUNT];
	
	/// <summary>
	/// The entry being captured is drawn at alpha 1 and every other entry at 0.5. Menu buttons are
	/// halved while capturing, so the selected button is 1.0 in menu mode and 0.5 during capture,
	/// and the others are 0.5 or 0.25. It also refreshes both key texts of every entry.
	/// </summary>
	void UpdateUIBySelectionState()
	{
		int index = 0;
		float alpha;
		foreach (SettingKeyInformation info in keySettings)
		{
			alpha = 1.0f;
			if (index != currentIndex)
			{
				alpha = 0.5f;
			}
			
			info.keyNameIndicationUILabel.SendMessage("setAlpha", alpha);
			// DontRequireReceiver lets labels without an OnHover handler ignore the message
			// without an error.
			info.keyNameIndicationUILabel.SendMessage("OnHover", (index == currentIndex), SendMessageOptions.DontRequireReceiver);
				
			info.settingShowUILabel.SendMessage("setAlpha", alpha);
			info.settingShowUILabelForKeyboard.SendMessage ("setAlpha", alpha);

			string primaryText = changeKeynameToScreenname(info.primary  );
			string secondaryText = changeKeynameToScreenname(info.secondary);
			
			info.settingShowUILabel        .SendMessage("setText", primaryText);
			info.settingShowUILabelForKeyboard.SendMessage ("setText", secondaryText);
		
			++index;
		}
		
		float menuAlpha = 1.0f;
		if (currentIndex != -1)
		{
			menuAlpha = 0.5f;
		}
		
		for (int i = 0; i < SETTING_MENU_COUNT; ++i)
		{
			if (i == selectingMenu)
			{
				settingMenus[i].SendMessage("setAlpha", 1.0f * menuAlpha);
				settingMenus[i].SendMessage("OnHover", true, SendMessageOptions.DontRequireReceiver);
			}
			else
			{
				settingMenus[i].SendMessage("setAlpha", 0.5f * menuAlpha);
				settingMenus[i].SendMessage("OnHover", false, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	float prevHorizontalInput = 0.0f;
	void Update () {
		if (restWaitFramesForLoadData > 0)
		{
			restWaitFramesForLoadData--;
			
			if (restWaitFramesForLoadData <= 0)
			{
				LoadSettings();
				// After loading, the screen starts in menu mode on the first button.
				currentIndex = -1;
				selectingMenu = 0;
				UpdateUIBySelectionState();
			}
		}
		
		float currentHorizontal = Input.GetAxisRaw("Horizontal");
		// A move counts only on the frame the axis crosses ±0.2, so holding the stick moves the
		// selection once.
		bool changeToLeftMenu  = ((prevHorizontalInput > -0.2) && (currentHorizontal < -0.2));
		bool changeToRightMenu = ((prevHorizontalInput < 0.2 ) && (currentHorizontal > 0.2 ));
		
		if (currentIndex == -1)
		{
			if (changeToLeftMenu || changeToRightMenu)
			{
				if (changeToRightMenu)
				{
					// Selection is clamped at both ends and does not wrap.
					selectingMenu += 1;
					if (selectingMenu >= SETTING_MENU_COUNT)
					{
						selectingMenu = SETTING_MENU_COUNT - 1;
					}
				}
				else if (changeToLeftMenu)
				{
					selectingMenu -= 1;
					if (selectingMenu < 0)
					{
						selectingMenu = 0;
					}
				}
				
				UpdateUIBySelectionState();
			}
			
			if (cInput.GetKeyDown("Attack"))
			{
				// Wait input of end of select-menu's seleting button
				//     by "toWaitToEnterSetMode"
				if (!toWaitToEnterSetMode)
				{
					switch(selectingMenu)
					{
					case SETTING_SET_KEY:
						currentIndex = 0;
						break;
					case SETTING_EXIT:
						EndConfig();
						break;
					case SETTING_RESET:
						// Reset restores the bindings loaded when the screen opened, not
						// defaultKeyconfigs, and writes them to cInput at once.
						keySettings = SettingKeyInformation.cloneArray(originalSettings);
						SaveSettings();
						ShowOnDebugConsole();
						break;
					}
					UpdateUIBySelectionState();
					// Plays the button's click sound for the chosen menu item.
					settingMenus[selectingMenu].GetComponent<UIButtonSound>().SendMessage("OnClick");
				}
			} else {
				toWaitToEnterSetMode = false;
			}
		}
		else
		{
			updateKeySettings();
		}
		
		
		// Stored every frame so the next frame can detect the axis crossing.
		prevHorizontalInput = currentHorizontal;
	}

	bool toWaitToEnterSetMode = false;
	bool isJoystickKeyName(string name)
	{
		return (name.Contains ("Joystick"));
	}
	
	/// <summary>
	/// Joystick keys are stored as primary and all other keys as secondary, so each press fills one
	/// slot and moves to the next action. The break takes one key per frame. After the last entry
	/// the bindings are saved and the screen returns to menu mode.
	/// </summary>
	void updateKeySettings() {
		if (Input.anyKeyDown) {
			foreach(KeyCode keyCode in keyboardKeycodes) {
				if (Input.GetKeyDown(keyCode)) {
					SettingKeyInformation info = keySettings[currentIndex];
					string keyName = keyCode.ToString();
					if (isJoystickKeyName(keyName)) {
						info.primary = keyName;
					} else {
						info.secondary = keyName;
					}
					++currentIndex;
					if (currentIndex >= keySettings.Length) {
						currentIndex = -1;
						toWaitToEnterSetMode = true;
						SaveSettings();
						ShowOnDebugConsole();
					}
					UpdateUIBySelectionState();
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// Saves first, so the bindings are in cInput before UILoading switches to the Config scene.
	/// </summary>
	void EndConfig() {
		Debug.Log ("End Key Config");
		SaveSettings();
		ShowOnDebugConsole();
		GameObject nowLoadingObject = GameObject.Find("UILoading");
		nowLoadingObject.GetComponent("NowLoadingController").
			SendMessage("SetAnimationFlag", false);
		nowLoadingObject.GetComponent("NowLoadingController").
			SendMessage("NowLoadingStart", "Config");
	}
	
	/// <summary>
	/// Logs the internal bindings next to what cInput reports, with GetText(name, 2) giving the
	/// secondary key.
	/// </summary>
	void ShowOnDebugConsole () {
		Debug.Log ("Internal");
		foreach(SettingKeyInformation info in keySettings) {
			Debug.Log (info.keyName + ", " + info.primary + ", " + info.secondary);
		}
		Debug.Log ("cInput");
		foreach(SettingKeyInformation info in keySettings) {
			Debug.Log (info.keyName + ", " + cInput.GetText(info.keyName) + ", " + cInput.GetText(info.keyName, 2));
		}

	}
	
	/// <summary>
	/// Each binding is both set and changed in cInput with the same primary and secondary.
	/// </summary>
	void SaveSettings () {
		foreach(SettingKeyInformation info in keySettings) {
			cInput.SetKey(info.keyName, info.primary, info.secondary);
			cInput.ChangeKey (info.keyName, info.primary, info.secondary);
		}
	}
	
	/// <summary>
	/// Actions cInput does not define keep their Inspector values; the snapshot taken afterwards is
	/// what Reset goes back to.
	/// </summary>
	void LoadSettings() {
		foreach(SettingKeyInformation info in keySettings) {
			if (cInput.IsKeyDefined(info.keyName)) {
				info.primary   = cInput.GetText(info.keyName);
				info.secondary = cInput.GetText(info.keyName, 2);
			}
		}
		originalSettings = SettingKeyInformation.cloneArray(keySettings);
	}
	
}
