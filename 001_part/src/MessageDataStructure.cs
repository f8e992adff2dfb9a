/*
 * Settings for one popup message; triggerHolder points back to the MessageTrigger whose area holds
 * the message.
 */
using System;
using UnityEngine;

[Serializable]
public class MessageDataStructure
{
	public string message;
	public float autoFinishTime;
	public bool doAutoDisappear;
	public MessageTrigger triggerHolder;
	public bool enableSound;
	public float bodyWidth;
	public float bodyHeight;
	public float charSize;
	public Vector3 offset;
}
