/*
 * At scene start, pushes its JSON message once to an inspector-assigned popup area, with no
 * trigger holder.
 */
using System;
using UnityEngine;

[Serializable]
public class OnAwakeMessageTrigger : MonoBehaviour
{
	public TextAsset messageJson;
	public PopupMessageAreaController messageAreaController;

	public void Start()
	{
		if(messageAreaController != null)
			PushMessage();
	}

	public void PushMessage()
	{
		messageAreaController.PushMessageFromJSON(messageJson.text, null);
	}

	public void Main()
	{
	}
}
