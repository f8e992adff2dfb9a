/*
 * Counts down on each CountDown message and, when the counter reaches zero, sends the main message
 * and every optional message to target, which defaults to this object.
 */
using UnityEngine;
using System;

public class GimmickCountController : MonoBehaviour
{
	[Serializable]
	public class SendMessageParameters {
		public string callFunction;
		public string callParameter;
	}
	
	public SendMessageParameters[] optionalCalls;

	public GameObject target;
	public string callFunction = string.Empty;
	public string callParam = string.Empty;
	public int counter = 1;
	
	void Start()
	{
		if(target == null){
			target = this.gameObject;
		}
	}
	
	void CountDown()
	{
		counter--;
		// Fires only on the exact step to zero: with counter 3 the third call fires, and later
		// calls take it negative without firing again.
		if(counter == 0)
		{
			if(callParam != string.Empty)
				target.SendMessage(callFunction, callParam);
			else
				target.SendMessage(callFunction, SendMessageOptions.DontRequireReceiver);
			
			if( optionalCalls != null )
			{
				foreach( SendMessageParameters optional_call in optionalCalls )
				{
					if( !String.IsNullOrEmpty(optional_call.callParameter) )
						target.SendMessage(optional_call.callFunction, optional_call.callParameter);
					else
						target.SendMessage(optional_call.callFunction, SendMessageOptions.DontRequireReceiver);
				}
			}
		}
	}
}
