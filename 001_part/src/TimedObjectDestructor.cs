/*
 * Destroys its game object timeOut seconds after it wakes, scheduled with Invoke; with
 * detachChildren set, the children are unparented first so they outlive it.
 */
using System;
using UnityScript.Lang;

[Serializable]
public class TimedObjectDestructor : UnityEngine.MonoBehaviour
{
    public float timeOut;

    public bool detachChildren;

    public TimedObjectDestructor()
    {
        this.timeOut = 1f;
    }

    public virtual void Awake()
    {
        this.Invoke("DestroyNow", this.timeOut);
    }

    public virtual void DestroyNow()
    {
        if (this.detachChildren)
        {
            this.transform.DetachChildren();
        }
        UnityEngine.Object.DestroyObject(this.gameObject);
        return;
    }
}
