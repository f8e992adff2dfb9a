/*
 * Camera follow that runs in LateUpdate, after targets have moved. It eases its yaw and height
 * toward the target's, places itself distance units behind the target, and then looks at it.
 */
using UnityEngine;
using System;

// Place the script in the Camera-Control group in the component menu
[AddComponentMenu("Camera-Control/Smooth Follow")]

[Serializable]
public class SmoothFollow : MonoBehaviour
{	
	// The target we are following
	public Transform  target ;
	// The distance in the x-z plane to the target
	public float distance ;
	// the height we want the camera to be above the target
	public float height ;
	
	/// <summary>
	/// Each frame covers damping times deltaTime of the remaining gap; for example, a value of 2 at
	/// 60 FPS closes about 3% of the height gap per frame.
	/// </summary>
	public float heightDamping ;
	public float rotationDamping ;
	
	public SmoothFollow ()
	{
		distance = 10.0f;
		height = 5.0f;
		heightDamping = 2.0f;
		rotationDamping = 3.0f;
	}

	public virtual void  LateUpdate ()
	{	// Early out if we don't have a target
		if( !target )
			return;
		
		// Calculate the current rotation angles
		float wantedRotationAngle = target.eulerAngles.y;
		float wantedHeight = target.position.y + height;
		
		float currentRotationAngle = transform.eulerAngles.y;
		float currentHeight = transform.position.y;
		
		// Damp the rotation around the y-axis
		currentRotationAngle = Mathf.LerpAngle( currentRotationAngle, wantedRotationAngle, rotationDamping * Time.deltaTime );
		
		// Damp the height
		currentHeight = Mathf.Lerp( currentHeight, wantedHeight, heightDamping * Time.deltaTime );
		
		// Convert the angle into a rotation
		Quaternion currentRotation = Quaternion.Euler( 0, currentRotationAngle, 0 );
		
		// Set the position of the camera on the x-z plane to:
		// distance meters behind the target
		transform.position = target.position;
		// Subtracting the rotated forward vector places the camera behind the direction the target
		// faces; only yaw and height lag, and the x-z offset is applied from the target's current
		// position.
		transform.position -= currentRotation * Vector3.forward * distance;
		
		// Set the height of the camera
		transform.position = new Vector3( transform.position.x, currentHeight, transform.position.z );
		
		// Always look at the target
		transform.LookAt( target );
	}
	
	public void  Main (){}
}
