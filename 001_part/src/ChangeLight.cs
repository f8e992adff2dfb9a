/*
 * Switches the target light on or off, as enable says, whenever this object receives a Fadein
 * call.
 */
using System;
using UnityEngine;

[Serializable]
public class ChangeLight : MonoBehaviour
{
	public Light target;
	public bool enable;
	
	public ChangeLight() 
    {
		enable = true;
	}
	
	public virtual void Fadein() 
    {
		target.enabled = enable;
	}
    public virtual void Main ()
    {
	}
}
