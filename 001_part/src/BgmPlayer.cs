using UnityEngine;

// Background music on the BgmPlayer/BgmIntroPlayer objects: a volume cap, a fade-in that starts
// when the music does (_PlayDelay samples at 44100 Hz, as AudioSource.Play counts them) and a
// fade-out that stops the music.
[RequireComponent(typeof(AudioSource))]
public class BgmPlayer : MonoBehaviour {
	public float _FadeInTime = 0;
	public ulong _PlayDelay = 0;
	public float _FadeOutTime = 1;

	private float maxVolume = 1;
	private float fadeTimer;
	private int fadeState; // 1: fading in, -1: fading out, 0: none
	private float fadeOutFrom;

	public void ChangeMaxVolume(float volume) {
		maxVolume = volume;
		if (fadeState == 0) audio.volume = volume;
	}

	public void SetFadeinTime(float time) {
		_FadeInTime = time;
	}

	public void SetFadeoutTime(float time) {
		_FadeOutTime = time;
	}

	public void ChangeAudioClip(AudioClip clip) {
		audio.Stop();
		audio.clip = clip;
	}

	public void CustomFadeIn() {
		audio.volume = _FadeInTime > 0 ? 0 : maxVolume;
		audio.Play(_PlayDelay);
		fadeTimer = -(_PlayDelay / 44100.0f);
		fadeState = _FadeInTime > 0 ? 1 : 0;
	}

	public void CustomFadeOut() {
		fadeOutFrom = audio.volume;
		fadeTimer = 0;
		fadeState = -1;
	}

	void Update() {
		if (fadeState == 0) return;
		fadeTimer += Time.deltaTime;
		if (fadeState > 0) {
			audio.volume = maxVolume * Mathf.Clamp01(fadeTimer / _FadeInTime);
			if (fadeTimer >= _FadeInTime) fadeState = 0;
		} else if (fadeTimer < _FadeOutTime) {
			audio.volume = fadeOutFrom * (1 - fadeTimer / _FadeOutTime);
		} else {
			audio.Stop();
			audio.volume = 0;
			fadeState = 0;
		}
	}
}
