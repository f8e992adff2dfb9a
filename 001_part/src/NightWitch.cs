/*
 * Turns the object about the world up axis at 12 degrees per second, one full turn every 30
 * seconds.
 */
using System;
using UnityEngine;

[Serializable]
public class NightWitch : MonoBehaviour
{
    public NightWitch ()
    {
    }
    public virtual void Update ()
    {
		transform.Rotate (Vector3.up * 12 * Time.deltaTime, Space.World);
	}
    public virtual void Main ()
    {
	}
}
