/*
 * Hides the reset text at start and reloads the scene named Main (JS) when this object is clicked.
 */
using UnityEngine;
using System;

[Serializable]
public class restart_js : MonoBehaviour
{
	
	public GUIText resetText ;
	
	public void  Start (){
		//Reset Text NOT Enabled
		resetText.enabled = false;
	}
	
	public void  OnMouseDown (){
		//Load Level 
		Application.LoadLevel("Main (JS)");
	}
	
	public void  Main (){}
}
