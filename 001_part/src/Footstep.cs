/*
 * Plays footstep sounds while the character controller is grounded and moving, at most once per
 * playInterval seconds. Awake caches the controller and the audio source on the object named
 * FootstepAudio; OnFootStrike sets volume by speed and GetAudioClip picks a clip by the tag of the
 * ground below.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
[RequireComponent(typeof(CharacterController))]
[RequireComponent(typeof(AudioSource))]
public class Footstep : MonoBehaviour
{
    public float playInterval;
    private float nextPlayTime;
    public AudioClip[] otherClips;
    public AudioClip[] woodClips;
    public AudioClip[] dirtClips;
    public float masterVolumeRate;
    private CharacterController controller;
    private AudioSource audioSource;

    public Footstep ()
    {
		playInterval = 0.65f;
		masterVolumeRate = 1.0f;
    }

    public virtual void Awake ()
    {
		controller = (CharacterController) GetComponent(typeof(CharacterController));
		audioSource = (AudioSource) GameObject.Find("FootstepAudio").GetComponent(typeof(AudioSource));
		audioSource.volume = ConfigUnity.getCurrentSEVolume() * masterVolumeRate;
    }
    public virtual void Update ()
    {
		if (Time.time < nextPlayTime) return;
		if (!(controller.isGrounded && controller.velocity != Vector3.zero)) return;
		nextPlayTime = Time.time + playInterval;
		OnFootStrike();
    }
    public virtual void OnFootStrike ()
    {
		// Volume starts at 0.1, adds 0.3 per unit of speed and caps at 1; at 2 units per second it
		// is 0.7.
		float volume = Mathf.Clamp01(0.1f + controller.velocity.magnitude*0.3f);
		AudioClip clip = GetAudioClip();
		audioSource.PlayOneShot(clip, volume);
    }
    public virtual AudioClip GetAudioClip ()
    {
		AudioClip clip = null;
		string groundTag = null; 
		RaycastHit hit= new RaycastHit();
        // The ray starts half a unit above the feet so it begins above the ground; with no hit the
        // tag stays null and otherClips is used.
        if (Physics.Raycast(transform.position + new Vector3(0, 0.5f, 0), -Vector3.up, out hit))
            groundTag = hit.collider.tag;
		if (groundTag == "Wood") clip = woodClips[UnityEngine.Random.Range(0, woodClips.Length)];
		else if (groundTag == "Dirt") clip = dirtClips[UnityEngine.Random.Range(0, dirtClips.Length)];
		else clip = otherClips[UnityEngine.Random.Range(0, otherClips.Length)];
		return clip;
    }
    public virtual void Main ()
    {
	}
}
