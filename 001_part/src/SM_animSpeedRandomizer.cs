/*
 * Sets the playback speed of the object's default animation clip to a random value between
 * minSpeed and maxSpeed, once at start.
 */
using System;
using UnityScript.Lang;

[Serializable]
public class SM_animSpeedRandomizer : UnityEngine.MonoBehaviour
{
    public float minSpeed;

    public float maxSpeed;

    public SM_animSpeedRandomizer()
    {
        this.minSpeed = 0.7f;
        this.maxSpeed = 1.5f;
    }

    public virtual void Start()
    {
        UnityEngine.AnimationState state = this.animation[this.animation.clip.name];
        state.speed = UnityEngine.Random.Range(this.minSpeed, this.maxSpeed);
    }
}
