/*
 * Sets the playback speed of the "loop" animation on plant001 once at start, from the inspector
 * value.
 */
using System;
using UnityEngine;

[Serializable]
public class changeANI : MonoBehaviour
{
	public GameObject plant001;
    public float change_speed_1_to4_here;

    public changeANI ()
    {
		change_speed_1_to4_here = 1.01f;
    }

    public virtual void Start()
    {
        plant001.animation["loop"].speed = change_speed_1_to4_here;
    }

	public virtual void Update ()
    {
	}
    public virtual void Main ()
    {
		// Values above 4.01 are cut back to 4.
		if (!(change_speed_1_to4_here <= 4.01f))
			change_speed_1_to4_here = 4;
	}
}
