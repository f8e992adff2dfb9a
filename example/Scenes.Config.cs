// The option screens the title menu opens: Config (screen, quality, volumes) and KeyConfig (the nine key bindings).
using UnityEngine;

public static partial class Scenes
{
	static partial void RegisterConfig()
	{
		Add("Config", BuildConfig);
		Add("KeyConfig", BuildKeyConfig);
	}

	// The boot of an option screen: GlobalSettings and the menu music (the title's, so it goes on).
	static GameObject OptionScreen()
	{
		Kit.Obj("GlobalBootLoader").Add<GlobalBootLoader>().globalSettings = GlobalSettingsPrefab();
		Kit.Sound(Kit.Obj("BgmResouce"), "bgm_title", 120f, 1f);
		return Kit.Obj("Panel", Kit.Obj("UI Root (2D)"));
	}

	// An image that fades with setAlpha; a button is tagged UIButton and clicks with a sound.
	static UIImageButton Image(string name, GameObject parent, float alpha, bool button = false)
	{
		var go = Kit.Obj(name, parent, button ? "UIButton" : null);
		var sprite = go.Add<UISprite>();
		sprite.spriteName = name;
		sprite.alpha = alpha;
		var image = go.Add<UIImageButton>();
		image.target = sprite;
		if (button) go.Add<UIButtonSound>().audioClip = new AudioClip("se_select", 0.3f);
		return image;
	}

	static void BuildConfig()
	{
		var panel = OptionScreen();
		var menu = Kit.Obj("ConfigMenu");
		var cc = menu.Add<ConfigController>();
		cc.seVolumeRealtimeChecker = Kit.Sound(menu, "se_volume_check", 0.4f);
		cc.SE_VOLUME_REALTIME_CHECK_SPAN = 0.5f;
		var names = new[] { "Resolution", "Fullscreen", "Quality", "Volume", "SeVolume", "Keyconfig", "Reset", "Exit" };
		cc.settingInformation = new ConfigController.SettingInformation[names.Length];
		for (int i = 0; i < names.Length; i++) {
			bool button = i >= 5;
			cc.settingInformation[i] = new ConfigController.SettingInformation {
				settingName = names[i],
				keyNameIndicationUILabel = Image("Setting" + names[i], panel, 1f, button),
				onClickFunc = button ? "On" + names[i] : ""
			};
		}
		// The values: images the controller places and copies (digits, "x", "%"), hidden until it shows one.
		foreach (string name in new[] { "QualitySimple", "QualityNormal", "QualityGood", "QualityBeautiful", "QualityFantastic",
				"FullscreenNo", "FullscreenYes", "ResolutionLabel", "ResolutionX", "BGMVolumeLabel", "SEVolumeLabel", "VolumePercent" })
			Image(name, panel, 0f).gameObject.At(0f, -5f, 0f);
		for (int n = 0; n <= 9; n++) Image("Number" + n, panel, 0f).gameObject.At(0f, -5f, 0f);
	}

	static void BuildKeyConfig()
	{
		var panel = OptionScreen();
		var kc = Kit.Obj("KeyConfigMenu").Add<KeyconfigController>();
		kc.upArrowString = "↑";
		kc.downArrowString = "↓";
		kc.leftArrowString = "←";
		kc.rightArrowString = "→";
		var actions = new[] { "Attack", "CreateSlave", "Catch", "Formation", "Stay", "Run", "LookForward", "ChangeView", "Pause" };
		kc.keySettings = new KeyconfigController.SettingKeyInformation[actions.Length];
		for (int i = 0; i < actions.Length; i++) {
			float y = 1.6f - 0.4f * i;
			var info = new KeyconfigController.SettingKeyInformation(actions[i], "", "");
			info.keyNameIndicationUILabel = Image("Key" + actions[i], panel, 1f);
			info.keyNameIndicationUILabel.gameObject.At(-2f, y, 0f);
			info.settingShowUILabel = Label("Pad" + actions[i], panel).At(0.5f, y, 0f).GetComponent<TextareaFontController>();
			info.settingShowUILabelForKeyboard = Label("Keyboard" + actions[i], panel).At(2f, y, 0f).GetComponent<TextareaFontController>();
			kc.keySettings[i] = info;
		}
		Image("SetKeysButton", panel, 1f, true).gameObject.At(-2f, -2.4f, 0f);
		Image("ResetButton", panel, 1f, true).gameObject.At(0f, -2.4f, 0f);
		Image("ExitButton", panel, 1f, true).gameObject.At(2f, -2.4f, 0f);
	}

	// A text that fades with setAlpha and changes with setText (TextareaFontController on a TextMesh).
	static GameObject Label(string name, GameObject parent)
	{
		var go = Kit.Obj(name, parent);
		go.Add<TextMesh>();
		Kit.Quad(go).sharedMaterial = new Material(name);
		go.Add<TextareaFontController>().color1 = Color.white;
		return go;
	}
}
