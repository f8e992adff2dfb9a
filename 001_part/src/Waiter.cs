/*
 * Sends a one-shot, delayed SendMessage: StartWaiting arms a countdown of waitTime seconds, and
 * Update sends eventName to eventReceiver when it runs out, then disarms.
 */
using System;
using UnityScript.Lang;

[Serializable]
public class Waiter : UnityEngine.MonoBehaviour
{
    public float waitTime;

    /// <summary>
    /// A negative value means idle; the constructor starts it at -1 so nothing fires until
    /// StartWaiting is called.
    /// </summary>
    private float restTime;

    public UnityEngine.GameObject eventReceiver;

    public string eventName;

    public Waiter()
    {
        this.waitTime = 1f;
        this.eventName = string.Empty;
        this.restTime = -1f;
    }

    public virtual void Start()
    {
    }

    public virtual void Update()
    {
        if (this.restTime >= 0.0f)
        {
            // While the receiver or the event name is missing, the countdown is frozen rather than
            // reset.
            if (this.eventReceiver != null && this.eventName != (String.Empty))
            {
                this.restTime -= UnityEngine.Time.deltaTime;
                if (!(this.restTime > 0))
                {
                    this.restTime = -1f;
                    this.eventReceiver.SendMessage(this.eventName);
                }
                return;
            }
            return;
        }
    }

    public virtual void StartWaiting()
    {
        this.restTime = this.waitTime;
    }
}
