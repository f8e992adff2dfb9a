/*
 * Runs a fade-to-black scene change. NowLoadingStart fades bg in with SceneChangeStart named as
 * its callback. SceneChangeStart starts an async load of the stored scene, shows the loading
 * graphic, runs the one-shot fade-out callback and destroys the queued object. Update then polls
 * the shared static AsyncOperation and calls NowLoadingEnd when loading is done. NowLoadingEnd
 * fades bg out and destroys or resets the "StageCommon" object.
 */
using System;
using UnityEngine;

[Serializable]
public class NowLoadingController : MonoBehaviour
{
	public bool isLoading;
	public GameObject bg;
	public GameObject nowLoading;

	private string sceneName;
	private CutInGraphController bgGraphController;
	private bool isAnimation = true;

	public float fadeTime = 1;
	[NonSerialized]
	public static AsyncOperation async;
	private GameObject toDestroyObject;
	private Action callbackAfterFadeout;
	private Action callbackAfterFadein;

	void Start()
	{
		bgGraphController = bg.GetComponent("CutInGraphController") as CutInGraphController;
		bg.active = false;
		nowLoading.active = false;	
	}

	public void SetFadeTime(float _fadeTime)
	{
		fadeTime = _fadeTime;
	}

	public void SetAnimationFlag(bool flag)
	{
		isAnimation = flag;
	}

	public void SetDestroyObjectAfterFadeout(GameObject obj)
	{
		toDestroyObject = obj;
	}

	/// <summary>
	/// Anything that is not an Action is stored as null, so no callback runs.
	/// </summary>
	public void SetCallbackAfterFadeout(object func)
	{
		callbackAfterFadeout = func as Action;
	}

	public void SetCallbackAfterFadein(object func)
	{
		callbackAfterFadein = func as Action;
	}

	public void NowLoadingStart(string _sceneName)
	{
		GameObject stageCommon = GameObject.Find("StageCommon");
		// Tells StageCommon to drop its destroy-object creator before the scene is left, if it has
		// one.
		if(stageCommon != null) stageCommon.SendMessage("RemoveDestroyObjectCreator", SendMessageOptions.DontRequireReceiver);
		sceneName = _sceneName;
		bg.active = true;
		// bg is given the method name SceneChangeStart, and NowLoadingEnd clears it with an empty
		// string before fading out.
		bg.SendMessage("SetCallback", "SceneChangeStart");
		bg.SendMessage("SetDuration", fadeTime);
		bg.SendMessage("TweenColorFadeIn", SendMessageOptions.DontRequireReceiver);
	}

	public void NowLoadingEnd()
	{
		bg.SendMessage("SetCallback", string.Empty);
		bg.SendMessage("SetDuration", fadeTime);
		bg.SendMessage("TweenColorFadeOut", SendMessageOptions.DontRequireReceiver);
		isLoading = false;

		nowLoading.active = false;

		GameObject stageCommon = GameObject.Find("StageCommon");
		if(stageCommon != null){
			// Title menu and credit roll scenes get no StageCommon carried over; every other scene
			// has its player position reset.
			if(sceneName == "TitleMenu" || sceneName == "EndCreditRoll")
				UnityEngine.Object.Destroy(stageCommon);
			else stageCommon.SendMessage("InitPlayerPos", SendMessageOptions.DontRequireReceiver);
		}
	}

	public void SceneChangeStart()
	{
		// Uses sceneName from the last NowLoadingStart, so that must be called first.
		async = Application.LoadLevelAsync(sceneName);
		if(isAnimation) nowLoading.active = true;
		if(callbackAfterFadeout != null){
			// Cleared after one call, so each SetCallbackAfterFadeout fires once.
			callbackAfterFadeout();
			callbackAfterFadeout = null;
		}
		if(toDestroyObject){
			UnityEngine.Object.Destroy(toDestroyObject);
			toDestroyObject = null;
		}
		isLoading = true;
	}

	void Update()
	{
		// isLoading is set only in SceneChangeStart, so async is assigned before it is polled
		// here.
		if (isLoading) {
			if (async.isDone) {
				NowLoadingEnd ();
			}
		}
	}

	public void Main()
	{
	}
}
