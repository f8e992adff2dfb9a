/*
 * Settings and runtime state for the create-slave action: a height of 2, a 0.05 s repeat time, a 1
 * s timeout and apex and start-height tracking. NonSerialized fields are not saved and start from
 * the constructor values, and SetTimeout replaces only the timeout.
 */
using UnityEngine;
using System;

[Serializable]
public class PlatformerControllerCreateSlave
{
	public bool enabled;
	
	public float height;
	
	[NonSerialized]
	public float repeatTime;
	[NonSerialized]
	public float timeout;
	
	[NonSerialized] 
	public bool firing1;
	[NonSerialized] 
	public bool reachedApex;
	[NonSerialized]
	public float lastButtonTime;
	[NonSerialized]
	public float lastTime;
	[NonSerialized]
	public float lastStartHeight;
	
	public bool audioOn;
	public AudioClip audio;
	public float volume;
	public bool loop;

	public PlatformerControllerCreateSlave ()
	{
		enabled = true;
		height = 2.0f;
		
		repeatTime = 0.05f;
		timeout = 1f;
		lastButtonTime = -10.0f;
		lastTime = -1.0f;
		audioOn = true;
		volume = 1.0f;
	}
	
	public virtual void  SetTimeout ( float _timeout  )
	{
		timeout = _timeout;
	}
}
