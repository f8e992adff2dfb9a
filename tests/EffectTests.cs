// Effects and small behaviours on stage objects: Stage4_0's props over time, its crate, tracers and event with
// movie cut-ins and a waiter; the camera's image effects, readouts, banners, movies and trial sign (Stage4_1);
// the sample scripts' scenes.
using System;
using System.Collections;
using UnityEngine;
using Xunit;

/// <summary>
/// Loads Stage4_0, Stage4_1 and the sample scenes, runs them for set numbers of frames through
/// Play.Script, and checks the transforms, materials, animations, audio, post effects and cut-ins
/// that result. Lookups go by object name, so each check depends on that name being unique in the
/// scene. Off measures how far apart two rotations are by comparing where each sends the forward
/// and up vectors, so equal orientations give 0 even when the two quaternions differ in sign; a 90°
/// turn about y gives about 1.414 from forward and 0 from up.
/// </summary>
public class EffectTests
{
	static GameObject Go(string name) { return GameObject.Find(name); }
	static Vector3 Pos(string name) { return Go(name).transform.position; }
	static Material Mat(string name) { return Go(name).renderer.sharedMaterial; }
	static float Off(Quaternion a, Quaternion b) { return (a * Vector3.forward - b * Vector3.forward).magnitude + (a * Vector3.up - b * Vector3.up).magnitude; }

	[Fact]
	public void PropsSpinScaleScrollFadeAnimateAndDestroyThemselves()
	{
		Play.Start("Stage4_0");
		// Placed before any frame runs, as the level would have it, so its later value shows
		// whether the turning mill carries it along.
		Go("Vane").transform.rotation = Quaternion.Euler(0f, 0f, 30f);   // set so in the level
		Play.Script("wait 30");
		// Captured after 30 frames as the baseline for the turns checked 120 frames later.
		Quaternion mill = Go("Windmill").transform.rotation, witch = Go("Witch").transform.rotation;
		Assert.NotEqual(Quaternion.identity, Go("Rock").transform.rotation);
		float scale = Go("Bush").transform.localScale.x;
		Assert.InRange(scale, 1f, 2f);
		// The random scale is applied evenly on all three axes.
		Assert.Equal(new Vector3(scale, scale, scale), Go("Bush").transform.localScale);
		Assert.True(Go("Plant").animation.isPlaying);
		Assert.InRange(Go("Grass").animation["wave"].speed, 0.7f, 1.5f);
		Assert.Equal(1.01f, Go("plant001").animation["loop"].speed);
		Assert.True(Go("BushPassage").collider.isTrigger);
		Assert.Null(Go("Unused"));
		Assert.Same(Go("HitEffectSmoke"), Go("HitEffect").GetComponent<NcDetachObject>().m_LinkGameObject);
		// The dump lists the components switched off on start.
		Assert.Contains("off=MeshRenderer,Dissapearonstart", Play.Script("dump"));

		Play.Script("wait 120");
		// Multiplied on the right, the Euler turn is about the mill's own x axis: half a turn in
		// 120 frames.
		Assert.InRange(Off(mill * Quaternion.Euler(180f, 0f, 0f), Go("Windmill").transform.rotation), 0f, 0.01f);
		Assert.InRange(Off(Quaternion.Euler(0f, 0f, 30f), Go("Vane").transform.rotation), 0f, 0.01f);   // kept while the mill turns
		// Multiplied on the left, the Euler turn is about the world y axis: 24° in the same 120
		// frames.
		Assert.InRange(Off(Quaternion.Euler(0f, 24f, 0f) * witch, Go("Witch").transform.rotation), 0f, 0.01f);
		Assert.Equal(Go("Witch").transform.rotation, Go("Turntable").transform.rotation);
		Assert.Equal(1.25f, ((Vector2)Mat("Waterfall").HostProperty("_MainTex.offset")).y, 2);
		Assert.Equal(-2f, Mat("Flash").GetColor("_TintColor").a, 2);
		Assert.Equal(-13f, (float)Mat("RimGlow").HostProperty("_AllPower"), 1);
		Assert.Null(Go("Spark"));
		Assert.Null(Go("SparkLight"));
		Assert.Null(Go("Debris"));
		Assert.Null(Go("Ember").transform.parent);
		Assert.Equal(2f, Pos("Leaf").y);
	}

	[Fact]
	public void PlayerPushesTheCrateAndWalksIntoMovieCutInsAndTheWaiter()
	{
		Play.Start("Stage4_0");
		Play.Script("wait 210");
		// The BGM player sits at the camera.
		Assert.Equal(Pos("Main Camera"), Pos("BgmPlayer"));
		Vector3 firefly = Pos("Firefly");
		Play.Script("hold 60 UpArrow");
		Assert.True(Pos("Crate").z > -2.5f);
		// The marker stays 1.5 above the crate as it is pushed.
		Assert.Equal(Pos("Crate") + new Vector3(0f, 1.5f, 0f), Pos("CrateMarker"));
		// The firefly closes in on the player but keeps its height of 2.
		Assert.True(Vector3.Distance(Pos("Firefly"), Pos("Player")) < Vector3.Distance(firefly, Pos("Player")));
		Assert.Equal(2f, Pos("Firefly").y);
		Assert.InRange(Vector3.Distance(Pos("Main Camera"), Pos("BgmPlayer")), 0f, 0.1f);
		Assert.True(Go("AmbientPlayer").audio.isPlaying);

		Play.Script("hold 50 RightArrow", "wait 120");
		var cutIn = Go("CutInMovie").GetComponent<CutInController>();
		Assert.True(cutIn.isPlaying());
		// While the cut-in plays it is first parked far below the scene, then raised to 0 thirty
		// frames later.
		Assert.Equal(-1000000f, Pos("CutInMovie").y);
		// Ambient sound stops during the cut-in and is playing again once the scene state returns
		// to NONE.
		Assert.False(Go("AmbientPlayer").audio.isPlaying);
		Play.Script("wait 30");
		Assert.Equal(0f, Pos("CutInMovie").y);
		Play.Script("press Return", "wait 50");
		Assert.NotNull(Go("Gate"));
		Play.Script("wait 15");
		// The gate is removed between 50 and 65 frames after the Return press.
		Assert.Null(Go("Gate"));
		Play.Script("press Return", "wait 60");
		Assert.False(cutIn.isPlaying());
		Assert.Equal(-1000000f, Pos("CutInMovie").y);
		// The next Return hides the movie cut-in and shows the texture cut-in in its place.
		Assert.True(Go("CutInMovieTexture").GetComponent<CutInTextuerController>().isPlaying());
		Assert.Equal(0f, Pos("CutInMovieTexture").y);
		Play.Script("press Return", "wait 240");
		Assert.Equal(SceneStatus.NONE, Go("Player").GetComponent<SceneController>().state);
		Assert.True(Go("AmbientPlayer").audio.isPlaying);
	}

	[Fact]
	public void CameraEffectsReadoutsBannersMoviesAndTheTrialSign()
	{
		Play.Start("Stage4_1");
		string dump = Play.Script("wait 70", "dump");
		var effects = Go("Main Camera").GetComponent<PostEffectManager>();
		Assert.NotNull(effects.GetPostEffectComponentIfEnabled(typeof(AntialiasingAsPostEffect)));
		Assert.Null(effects.GetPostEffectComponentIfEnabled(typeof(GrayscaleEffect)));
		var fit = Go("MovieFit").GetComponent<GUITexture>();
		Assert.Equal(new Rect(640f, -360f, 0f, 0f), fit.pixelInset);
		Assert.Equal("stage4_fit", fit.texture.name);
		Assert.True(((MovieTexture)fit.texture).isPlaying);
		Assert.Contains("MovieLetterbox @(0.0, 0.0, 0.0) audio=stage4_letterbox playing", dump);

		// Escape after the start banner brings up grayscale and blur together; a second Escape
		// turns the blur back off.
		Play.Script("wait 180", "press Escape", "wait 2");   // past the start banner
		Assert.NotNull(effects.GetPostEffectComponentIfEnabled(typeof(GrayscaleEffect)));
		Assert.NotNull(effects.GetPostEffectComponentIfEnabled(typeof(BlurEffect)));
		dump = Play.Script("press Escape", "wait 2", "dump");
		Assert.Null(effects.GetPostEffectComponentIfEnabled(typeof(BlurEffect)));
		// About 16 ms a frame and about 60 FPS, matching the 60 frame target.
		Assert.Matches(@"^1\d\.\dms 6\d\.\d\dFPS$", Go("FPS Display").GetComponent<GUIText>().text);
		Assert.Contains("gui: FPS:60", dump);
		Assert.Equal(60, Application.targetFrameRate);
		Assert.NotNull(Go("TrialBarrier(Clone)"));
		Assert.Null(Go("SecretPath(Clone)"));
		Assert.Same(Go("Player").GetComponent<SlaveController>(), Go("RightHandCollider").GetComponent<RightHandController>().slaveController);

		// A slide banner comes in from the right, waits, and goes back out.
		var banner = Go("CutInGraphStageEnd");
		// The key "waitTIme" is spelled as the cut-in reads it.
		Go("CutInRoot").GetComponent<CutInFacade>().SetCutIn(new Hashtable { { "fadeTime", "1" }, { "waitTIme", "1" }, { "type", "RIGHT" }, { "cutInName", "CutInGraphStageEnd" } });
		Play.Script("wait 30");
		Assert.Equal(1000f, banner.transform.localPosition.x, 0);
		Play.Script("wait 60");
		Assert.Equal(0f, banner.transform.localPosition.x);
		Play.Script("wait 80");
		// The banner holds at 1000 after 30 frames, reaches 0 by 90, and is past 1000 again by
		// 170.
		Assert.True(banner.transform.localPosition.x > 1000f);

		Screen.SetResolution(1024, 768, false);
		Application.LoadLevel("Stage4_1");
		Play.Script("wait 2");
		// The billboard follows the screen's aspect: 768 / 1024 = 0.75, so 3 wide gives 2.25 high.
		Assert.Equal(new Vector3(3f, 2.25f, 1f), Go("Billboard").transform.localScale);
	}

	[Fact]
	public void SampleScenesTitleStageAndShooter()
	{
		Play.Start("title");
		// The dump shows the title's Start button, which the click then presses.
		Assert.Contains(" | [Start]", Play.Script("wait 1", "dump"));
		Play.Script("click Start", "wait 60");
		Assert.Equal("stage1", Application.loadedLevelName);
		Assert.Equal(0f, Pos("Character").y, 1);
		Assert.True(Go("Character").animation["idle"].enabled);
		Assert.Same(Go("Waypoint1").transform, Go("Character").GetComponent<Navmeshtarget>().currentwaypoint);
		Assert.True(Go("PathSensor").GetComponent<simplepathcol>().colldetect);

		Play.Start("Main (JS)");
		Play.Script("wait 100");
		Assert.Equal("Space", cInput.GetText("Shoot"));
		Assert.False(Go("ResetText").GetComponent<GUIText>().enabled);
		// The boss moves down z at 5 a second from 30, and Restart puts it back at 30.
		Assert.Equal(30f - 5f * Time.time, Pos("Boss").z, 1);
		Assert.Equal(4, GameObject.FindGameObjectsWithTag("Enemy").Length);
		Play.Script("mousedown Restart");
		Assert.Equal(30f, Pos("Boss").z, 0);
	}
}
