/*
 * Starts one randomly chosen clip from animList at a random speed between minSpeed and maxSpeed.
 */
using System;
using UnityScript.Lang;

[Serializable]
public class SM_animRandomizer : UnityEngine.MonoBehaviour
{
    public UnityEngine.AnimationClip[] animList;

    public UnityEngine.AnimationClip actualAnim;

    public float minSpeed;

    public float maxSpeed;

    public SM_animRandomizer()
    {
        this.minSpeed = 0.7f;
        this.maxSpeed = 1.5f;
    }

    public virtual void Start()
    {
        // The integer Range excludes its upper bound, so the index runs from 0 to Length - 1, and
        // animList must not be empty.
        float selNr = UnityEngine.Mathf.Round((float)UnityEngine.Random.Range(0, this.animList.Length));
        this.actualAnim = this.animList[(int)selNr];
        this.animation.Play(this.actualAnim.name);
        this.animation[this.actualAnim.name].speed = UnityEngine.Random.Range(this.minSpeed, this.maxSpeed);
        return;
    }
}
