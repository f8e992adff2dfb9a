/*
 * Sets a uniform random scale once at start, between minScale and maxScale (1 to 2 by default), so
 * all three axes grow together.
 */
using System;
using UnityEngine;

[Serializable]
public class SM_randomScale : MonoBehaviour
{

    public float minScale;
    public float maxScale;

    public SM_randomScale ()
    {
		minScale = 1;
		maxScale = 2;
    }
    public virtual void Start ()
    {
		float theScale = UnityEngine.Random.Range (minScale, maxScale);
		transform.localScale = new Vector3 (theScale, theScale, theScale);
	}
    public virtual void Update ()
    {
	}
    public virtual void Main ()
    {
	}
}
