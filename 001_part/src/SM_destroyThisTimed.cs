/*
 * Destroys its game object destroyTime seconds after Start, using the delayed form of Destroy;
 * Update does nothing.
 */
using System;
using UnityScript.Lang;

[Serializable]
public class SM_destroyThisTimed : UnityEngine.MonoBehaviour
{
    public float destroyTime;

    public SM_destroyThisTimed()
    {
        this.destroyTime = 5;
    }

    public virtual void Start()
    {
        UnityEngine.Object.Destroy(this.gameObject, this.destroyTime);
        return;
    }

    public virtual void Update()
    {
    }
}
