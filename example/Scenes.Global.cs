// The GlobalSettings prefab (kept across scenes by the boot scripts) and the TitleMenu scene.
using System;
using UnityEngine;

public static partial class Scenes
{
	static partial void RegisterGlobal()
	{
		Add("TitleMenu", BuildTitleMenu);
	}

	// What GlobalBootLoader, BootLoaderController and SlotBootController instantiate once and keep:
	// the save store, the two BGM players (following the camera) and the loading fade (bg fades to black, then SceneChangeStart).
	public static GameObject GlobalSettingsPrefab()
	{
		return Host.Prefab(() => {
			var root = Kit.Obj("GlobalSettings");
			Kit.Obj("SaveLoad", root).Add<SaveLoadController>();
			foreach (string name in new[] { "BgmPlayer", "BgmIntroPlayer" }) {
				var player = Kit.Obj(name, root);
				Kit.Sound(player, null, 0f).loop = name == "BgmPlayer";
				player.Add<BgmPlayer>();
				player.Add<TraceObjectController>().TargetObjectName = "Main Camera";   // the boot loader sends it InitTracer
			}
			var loading = Kit.Obj("UILoading", root);
			var nlc = loading.Add<NowLoadingController>();
			var bg = Kit.Obj("bg", loading).At(0f, 0f, -1f);
			Tinted(bg, new Color(0f, 0f, 0f, 0f));
			bg.Add<StageUIStatusController>();
			var fade = bg.Add<TweenColor>();
			fade.eventReceiver = loading;
			fade.enabled = false;
			var nowLoading = Kit.Obj("nowLoading", loading).At(5f, -3f, -1f);
			Tinted(nowLoading, Color.white);
			nlc.bg = bg;
			nlc.nowLoading = nowLoading;
			return root;
		});
	}

	// A renderer with a material of its own, in that colour.
	static Material Tinted(GameObject go, Color color)
	{
		var m = new Material(go.name) { color = color };
		Kit.Quad(go).sharedMaterial = m;
		return m;
	}

	// An object that fades in with the title menu (TextareaFontController drives its renderer's alpha).
	static GameObject Fading(string name, GameObject parent, string tag = null)
	{
		var go = Kit.Obj(name, parent, tag);
		Tinted(go, Color.white);
		go.Add<TextareaFontController>().color1 = new Color(1f, 1f, 1f, 0f);
		return go;
	}

	static void BuildTitleMenu()
	{
		Kit.Obj("GlobalBootLoader").Add<GlobalBootLoader>().globalSettings = GlobalSettingsPrefab();
		Kit.Sound(Kit.Obj("BgmResouce"), "bgm_title", 120f, 1f);

		var op = Kit.Obj("op").At(0f, 0f, 1f);
		Tinted(op, Color.white).mainTexture = new MovieTexture("opening", 5f);

		var uiRoot = Kit.Obj("UI Root (2D)");
		var camera = Kit.Obj("Camera", uiRoot);
		camera.Add<Camera>();
		camera.Add<UICamera>();
		var panel = Kit.Obj("Panel", camera);

		var menu = Kit.Obj("TitleMenu");
		var tmc = menu.Add<TitleMenuController>();
		Kit.Sound(menu, "se_decide", 0.5f);
		tmc.opObject = op;
		string url = Environment.GetEnvironmentVariable("VERSION_CHECK_URL");
		if (!string.IsNullOrEmpty(url)) tmc.NewVersionCheckURL = url;

		Fading("Sprite (title_parts_bg)", panel).At(0f, -1.5f, 0f);
		var names = new[] { "StartButton", "ContinueButton", "ConfigButton", "EndButton", "GoToPatchPage" };
		var calls = new[] { "StartGame", "ContinueGame", "Config", "GameEnd", "GoToPatchPage" };
		var keys = new UIButtonKeys[names.Length];
		for (int i = 0; i < names.Length; i++) {
			var button = Fading(names[i], panel, "UIButton").At(0f, -0.5f - 0.5f * i, 0f);
			keys[i] = button.Add<UIButtonKeys>();
			var message = button.Add<UIButtonMessage>();
			message.target = menu;
			message.functionName = calls[i];
			button.Add<UIButtonSound>().audioClip = new AudioClip("se_select", 0.3f);
		}
		// Down/right walk the menu in order, up/left back (the controller relinks Start and Config when no slot is saved).
		for (int i = 0; i + 1 < names.Length; i++) {
			keys[i].selectOnDown = keys[i].selectOnRight = keys[i + 1];
			keys[i + 1].selectOnUp = keys[i + 1].selectOnLeft = keys[i];
		}
		Fading("Version", panel).At(4f, -3.5f, 0f).Add<TextMesh>();
		Fading("NewVersionNotification", panel).At(4f, -3f, 0f).Add<TextMesh>().text = "新しいバージョンがあります";
	}
}
