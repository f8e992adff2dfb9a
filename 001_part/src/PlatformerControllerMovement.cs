/*
 * Movement settings of the player: walk 6 and run 10 units/s, gravity 60 (a jump of height 4 then
 * starts at about 22 units/s and lasts about 0.7 s), falls capped at 20 units/s. The NonSerialized
 * runtime fields are not saved and start from the constructor values.
 */
using UnityEngine;
using System;

[Serializable]
public class PlatformerControllerMovement
{
	public float walkSpeed ;
	public float runSpeed ;
	
	public float inAirControlAcceleration ;
	
	public float gravity ;
	public float maxFallSpeed ;
	
	public float speedSmoothing ;
	public float rotationSmoothing ;
	
	[NonSerialized]
	public Vector3 direction ;
	[NonSerialized]
	public float verticalSpeed ;
	[NonSerialized]
	public float speed ;
	[NonSerialized]
	public CollisionFlags collisionFlags ;
	[NonSerialized]
	public Vector3 velocity ;
	[NonSerialized]
	public Vector3 inAirVelocity ;
	[NonSerialized]
	public float hangTime ;
	[NonSerialized]
	public bool isMoving ;
	
	public PlatformerControllerMovement ()
	{
		walkSpeed = 6.0f;
		runSpeed = 10.0f;
		inAirControlAcceleration = 1.0f;
		gravity = 60.0f;
		maxFallSpeed = 20.0f;
		speedSmoothing = 10.0f;
		rotationSmoothing = 10.0f;
		direction = Vector3.zero;
		inAirVelocity = Vector3.zero;
		velocity = Vector3.zero;
	}
}
