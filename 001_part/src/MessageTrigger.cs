/*
 * Pushes a JSON popup message to the PopupMessageAreaController on a named object when something
 * whose name contains "Player" enters this trigger. The first entry can be delayed by
 * atFirstOffsetTime and then fires from Update. Each push starts a repeat cooldown, or turns the
 * collider off for a one-time trigger. With holdMessageUntilExitArea set, the trigger passes
 * itself along so the message side can ask IsPlayerTouchingTrigger.
 */
using System;
using UnityEngine;

[Serializable]
public class MessageTrigger : MonoBehaviour
{
	public string messageAreaObjectName = "MessageArea";
	public TextAsset messageJson;
	public bool isOneTime;
	public float atFirstOffsetTime;
	public float timeIntervalToRepeat = 10.0f;
	public bool holdMessageUntilExitArea;
	private GameObject messageAreaObject;
	private PopupMessageAreaController messageAreaController;
	private float restTimeToActivateTrigger;
	private int onTriggerCount;
	private int messagePushedCount;

	private bool isTouchingTrigger;

	public void Start()
	{
		messageAreaObject = GameObject.Find(messageAreaObjectName);
		if(messageAreaObject != null)
			messageAreaController = messageAreaObject.GetComponent(typeof(PopupMessageAreaController)) as PopupMessageAreaController;
	}

	public void Update()
	{
		// Cooldown counts down to zero and never goes below it.
		restTimeToActivateTrigger = Mathf.Max(0, restTimeToActivateTrigger - Time.deltaTime);
		// Sends the delayed first message: the player has entered, the delay has run out, and
		// nothing has been pushed yet. With atFirstOffsetTime 3, the message appears 3 seconds
		// after the first entry. After the first push, only OnTriggerEnter pushes again.
		if(onTriggerCount > 0 && !(restTimeToActivateTrigger > 0) && messagePushedCount == 0)
			PushMessage();
	}

	public void OnTriggerEnter(Collider other)
	{
		if(messageAreaController == null) return;
		// Entries during the start delay or the repeat cooldown are ignored, though OnTriggerExit
		// still clears the touching flag.
		if(restTimeToActivateTrigger > 0) return;
		if(other.gameObject.name.Contains("Player")){
			isTouchingTrigger = true;
			// Pushes at once on later entries, or when no start delay is set.
			if(onTriggerCount > 0 || atFirstOffsetTime == 0){
				PushMessage();
			}
			else {
				restTimeToActivateTrigger = atFirstOffsetTime;
			}
			onTriggerCount++;
		}
	}

	public void OnTriggerExit(Collider other)
	{
		if(other.gameObject.name.Contains("Player"))
			isTouchingTrigger = false;
	}

	public void PushMessage()
	{
		MessageTrigger argument = null;
		if(holdMessageUntilExitArea)
			argument = this;
		messageAreaController.PushMessageFromJSON(messageJson.text, argument);
		// A one-time trigger turns its collider off; ActivateTriger turns it back on.
		if(isOneTime) gameObject.collider.active = false;
		else restTimeToActivateTrigger = timeIntervalToRepeat;
		messagePushedCount++;
	}

	public void ActivateTriger()
	{
		this.collider.active = true;
	}

	public bool IsPlayerTouchingTrigger()
	{
		return isTouchingTrigger;
	}

	public void Main()
	{
	}
}
