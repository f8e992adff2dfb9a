using UnityEngine;

// Plays this object's AudioSource at the SE volume when the object awakes.
public class PlaySEOnAwake : MonoBehaviour {
	void Awake() {
		if (audio != null && audio.clip != null) SoundUtility.PlaySoundByCurrentSEVolume(audio);
	}
}
