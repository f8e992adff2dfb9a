/*
 * Pairs an audio clip with a playback volume that starts at full (1.0).
 */
using System;
using UnityEngine;

[System.Serializable]
public class AudioClipCustomJS {
	public AudioClip clip;
	public float volume;
	
	public AudioClipCustomJS() {
		volume = 1.0f;
	}
}
