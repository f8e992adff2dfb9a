/*
 * Gives the object a one-off random turn at start, up to the set maximum either way on each axis;
 * by default only Y varies, anywhere from -360 to 360 degrees.
 */
using System;
using UnityEngine;

[Serializable]
public class SM_randomRotation : MonoBehaviour
{

    public float rotationMaxX;
    public float rotationMaxY;
    public float rotationMaxZ;

    public SM_randomRotation() {
        rotationMaxY = 360;
    }

    public virtual void Start ()
    {
		float rX = UnityEngine.Random.Range (-rotationMaxX, rotationMaxX);
		float rY = UnityEngine.Random.Range (-rotationMaxY, rotationMaxY);
		float rZ = UnityEngine.Random.Range (-rotationMaxZ, rotationMaxZ);
		transform.Rotate (rX, rY, rZ);
	}
    public virtual void Main ()
    {
	}
}
