/*
 * Settings and runtime timing for a fire action. The constructor sets a 0.05 s repeat time and a 1
 * s timeout, and puts lastButtonTime at -10 so no press counts as recent at start; SetTimeout
 * changes only the timeout.
 */
using UnityEngine;
using System;

[Serializable]
public class PlatformerControllerFire
{
	public bool enabled;
	
	[NonSerialized]
	public float repeatTime;
	[NonSerialized]
	public float timeout;
	
	[NonSerialized]
	public bool firing;
	[NonSerialized]
	public float lastButtonTime;
	[NonSerialized]
	public float lastTime;
	
	public bool audioOn;
	public AudioClip audio;
	public float volume;
	public bool loop;
	public GameObject speaker;	
	
	public PlatformerControllerFire ()
	{
		enabled = true;
		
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
