using UnityEngine;
using System.Collections;

// Sound effects played at the SE volume of the current settings.
public static class SoundUtility
{
	public static void PlaySoundByCurrentSEVolume(AudioSource source)
	{
		PlaySoundByCurrentSEVolume(source, 1.0f);
	}

	public static void PlaySoundByCurrentSEVolume(AudioSource source, float rate)
	{
		if (source == null) return;
		source.volume = ConfigUnity.getCurrentSEVolume() * rate;
		source.Play();
	}

	public static void PlaySoundAtPositionByCurrentSEVolume(AudioClip clip, Vector3 position, float rate)
	{
		if (clip == null) return;
		AudioSource.PlayClipAtPoint(clip, position, ConfigUnity.getCurrentSEVolume() * rate);
	}

	// Fades the source from its volume to 0 over time and stops it; the fade runs on a behaviour of
	// the source's object and gives up when another clip is put on the source meanwhile.
	public static void StartFadeoutFromCurrentVolume(AudioSource source, float time)
	{
		if (source == null) return;
		MonoBehaviour runner = source.GetComponent(typeof(MonoBehaviour)) as MonoBehaviour;
		if (runner == null || time <= 0) {
			source.Stop();
			return;
		}
		runner.StartCoroutine(Fadeout(source, source.clip, source.volume, time));
	}

	static IEnumerator Fadeout(AudioSource source, AudioClip clip, float from, float time)
	{
		for (float t = 0; t < time; t += Time.deltaTime) {
			if (source == null || source.clip != clip) yield break;
			source.volume = from * (1 - t / time);
			yield return null;
		}
		if (source != null && source.clip == clip) source.Stop();
	}
}
