/*
 * Settings for a looping action; unlike the other settings, loop defaults to true, and direction
 * is runtime-only and starts at zero.
 */
using UnityEngine;
using System;

[Serializable]
public class PlatformerControllerLoop
{
	public bool  enabled ;
	public bool  firing ;
	[NonSerialized]
	public Vector3  direction ;
	
	public bool  audioOn ;
	public  AudioClip  audio ;
	public float volume ;
	public bool loop ;
	
	public PlatformerControllerLoop ()
	{
		enabled = true;
		direction = Vector3.zero;
		audioOn = true;
		volume = 1.0f;
		loop = true;
	}
}
