// The EndCreditRoll scene: GlobalBootLoader (GlobalSettings brings BgmPlayer and UILoading; BgmResouce starts the
// ending BGM, which EndingController stops and fades in again), the ending pictures (the first fades in by its own
// tween, the others start clear), the EndCredit object and the two credit rolls. No mvObject: the pictures' form
// of EndingController has no such field, so the scene gives it no ending movie.
using System;
using UnityEngine;

public static partial class Scenes
{
	static partial void RegisterEnding()
	{
		Add("EndCreditRoll", BuildEndCreditRoll);
	}

	// A picture: a quad with a material of its own, in white at that alpha.
	static GameObject Picture(string name, GameObject parent, float alpha, float x, float y, float width, float height)
	{
		var go = Kit.Obj(name, parent).At(x, y, 0f);
		go.transform.localScale = new Vector3(width, height, 1f);
		Kit.Quad(go).sharedMaterial = new Material(name) { color = new Color(1f, 1f, 1f, alpha) };
		return go;
	}

	static void BuildEndCreditRoll()
	{
		Kit.Obj("GlobalBootLoader").Add<GlobalBootLoader>().globalSettings = GlobalSettingsPrefab();
		Kit.Sound(Kit.Obj("BgmResouce"), "bgm_ending", 240f, 0.8f);

		var panel = Kit.Obj("Panel", Kit.Obj("UI Root (2D)"));
		var images = new EndingController.EndingImage[4];
		for (int i = 0; i < images.Length; i++) {
			images[i] = new EndingController.EndingImage();
			images[i].image = Picture("ending_0" + (i + 1), panel, 0f, 0f, 0f, 1024f, 768f);
		}
		var first = images[0].image.Add<TweenColor>();
		first.from = new Color(1f, 1f, 1f, 0f);
		first.duration = images[0].fadeinTime = 1.0f;
		// The third picture changes the music: the ending BGM fades out, the staff roll song fades in, and it
		// stays until its maximum time.
		var change = images[2];
		change.allowInputToNext = false;
		change.maxTimeToShow = 8f;
		change.doFadeoutBgm = true;
		change.fadeoutBgmInfo.beginTime = 1f;
		change.fadeoutBgmInfo.spanTime = 2f;
		change.doFadeinNewBgm = true;
		change.fadeinBgm = new AudioClip("bgm_staffroll", 120f);
		change.fadeinBgmVolume = 0.8f;
		change.fadeinInfo.beginTime = 4f;
		change.fadeinInfo.spanTime = 4f;
		images[3].minTimeToAllowInput = 2f;
		images[3].maxTimeToShow = 6f;

		var endCredit = Picture("EndCredit", panel, 1f, 0f, 0f, 512f, 128f);
		// Credit1 shows its top screen, then scrolls its height less 1200; Credit2 then comes up from below the
		// screen by its height and stays filling it.
		Picture("Credit1", panel, 0f, 0f, 384f, 1024f, 1968f);
		Picture("Credit2", panel, 1f, 0f, -384f, 1024f, 768f);

		var ending = Kit.Obj("Ending").Add<EndingController>();
		ending.endingImages = images;
		ending.creditInformation.endCreditObject = endCredit;
	}
}
