// Stand-in for the NGUI plug-in: the base of its tweens (a factor running 0..1 over a duration, eased, then a finish message).
using System;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Method { Linear, EaseIn, EaseOut, EaseInOut }

	public Method method = Method.Linear;
	public float duration = 1f;
	// UI tweens run on real time, so they go on while the game is paused (timeScale 0).
	public bool ignoreTimeScale = true;
	// When the tween ends, callWhenFinished is sent to eventReceiver with the tween as argument.
	public GameObject eventReceiver;
	public string callWhenFinished;

	float mFactor;
	float mDirection = 1f;
	float mLastReal = -1f;

	void OnEnable() { mLastReal = -1f; }

	void Update()
	{
		float now = Time.realtimeSinceStartup;
		float delta = mLastReal < 0f ? 0f : ignoreTimeScale ? now - mLastReal : Time.deltaTime;
		mLastReal = now;
		mFactor += (duration > 0f ? delta / duration : 1000f) * mDirection;

		if (mDirection > 0f ? mFactor >= 1f : mFactor <= 0f) {
			mFactor = Mathf.Clamp01(mFactor);
			Sample(mFactor, true);
			enabled = false;
			if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
				eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
		} else {
			Sample(mFactor, false);
		}
	}

	public void Sample(float factor, bool isFinished)
	{
		float f = Mathf.Clamp01(factor);
		switch (method) {
			case Method.EaseIn: f = 1f - (float)Math.Cos(f * Math.PI / 2); break;
			case Method.EaseOut: f = (float)Math.Sin(f * Math.PI / 2); break;
			case Method.EaseInOut: f = (1f - (float)Math.Cos(f * Math.PI)) / 2f; break;
		}
		OnUpdate(f);
	}

	protected abstract void OnUpdate(float factor);

	// Sets the direction (forward runs the factor toward 1) and runs from where the factor is.
	public void Play(bool forward)
	{
		mDirection = forward ? 1f : -1f;
		enabled = true;
	}

	// Rewinds to the start of the current direction.
	public void Reset()
	{
		mFactor = mDirection < 0f ? 1f : 0f;
		Sample(mFactor, false);
	}

	// Reuses the object's tween of this type (restarted from 0, forward), or adds one.
	public static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null) comp = go.AddComponent<T>();
		comp.mFactor = 0f;
		comp.mDirection = 1f;
		comp.duration = duration;
		comp.enabled = true;
		return comp;
	}
}
