/*
 * Registers cInput bindings at start: keys for pause, the four directions and shooting, two
 * joystick axis directions, and a Horizontal axis built from the Left and Right keys.
 */
using UnityEngine;
using System;

[Serializable]
public class Setup_js : MonoBehaviour
{
	
	public void  Start (){
		//Defining Keyboard
		cInput.SetKey("Pause", "P");
		cInput.SetKey("Left", "A", "LeftArrow");
		cInput.SetKey("Right", "D", Keys.RightArrow);
		cInput.SetKey("Up", "W", Keys.UpArrow);
		cInput.SetKey("Down", "S", Keys.DownArrow);
		cInput.SetKey("Shoot", Keys.Space);
		
		//Defining Joystick
		cInput.SetKey("JoystickLeft", Keys.Joy1Axis1Negative);
		cInput.SetKey("JoystickRight", Keys.Joy1Axis1Positive);

		
		//Setting up the Controller
		cInput.SetAxis("Horizontal", "Left", "Right");
	}

	public void  Main (){}
}
