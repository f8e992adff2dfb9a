/*
 * Jump settings: height 4, a 0.05 s repeat time, and a 0.15 s timeout, much shorter than the 1 s
 * used by the fire and create-slave settings. The NonSerialized runtime fields are not saved and
 * start from the constructor values.
 */
using UnityEngine;
using System;

[Serializable]
public class PlatformerControllerJumping
{
	public bool  enabled ;
	
	public float height ;
	
	[NonSerialized]
	public float  repeatTime ;
	
	[NonSerialized]
	public float  timeout ;

	[NonSerialized] 
	public bool  jumping ;
	
	[NonSerialized] 
	public bool  reachedApex ;

	[NonSerialized]
	public float  lastButtonTime ;
	[NonSerialized]
	public float  lastTime ;
	[NonSerialized]
	public float  lastStartHeight ;
	
	public bool  audioOn ;
	public  AudioClip  audio ;
	public float volume ;
	public bool loop ;
	
	public PlatformerControllerJumping ()
	{	
		enabled = true;
		height = 4.0f;

		repeatTime = 0.05f;
		
		timeout = 0.15f;
		
		lastButtonTime = -10.0f;
		lastTime = -1.0f;
		audioOn = true;
		volume = 1.0f;
	}
}
