/*
 * Spins the object every frame at the set degrees per second on each axis, around its own axes
 * when local is set, otherwise around world axes.
 */
using System;
using UnityEngine;

[Serializable]
public class SM_rotateThis : MonoBehaviour
{

	public float rotationSpeedX;
	public float rotationSpeedY;
	public float rotationSpeedZ;
	public bool local;
	private Vector3 rotationVector;

    public SM_rotateThis ()
    {
		rotationSpeedX = 90;
		local = true;
		rotationVector = new Vector3 (rotationSpeedX, rotationSpeedY, rotationSpeedZ);
	}
    
    public virtual void Update ()
    {
		if (local == true)
			transform.Rotate (new Vector3 (rotationSpeedX, rotationSpeedY, rotationSpeedZ) * Time.deltaTime);
		if (!local)
			transform.Rotate (new Vector3 (rotationSpeedX, rotationSpeedY, rotationSpeedZ) * Time.deltaTime, Space.World);
	}
    public virtual void Main ()
    {
	}
}
