/*
 * Makes this object's collider a trigger at start, so colliders pass through it, and checks
 * entering colliders for the Player tag.
 */
using System;
using UnityEngine;

[Serializable]
public class collidekill : MonoBehaviour
{
    public collidekill ()
    {
    }
    public virtual void Start ()
    {
		collider.isTrigger = true;
	}
	public virtual void OnTriggerEnter(Collider other) 
	{
		if(other.CompareTag("Player"))
		{
		}
        
	}
    public virtual void Main ()
    {
	}
}
