/*
 * Shows frame time and frame rate in a hidden GUIText. Update counts frames, and once more than
 * updateInterval seconds of real time pass, it writes the averages and starts a new interval. The
 * GUIText is created on the first finished interval and destroyed in OnDisable.
 */
using UnityEngine;
using System;
using Boo.Lang.Runtime;

[Serializable]
[ExecuteInEditMode]
public class FpsDisplay : MonoBehaviour
{
	private GUIText gui;
	private float  updateInterval ;
	private double lastInterval ;
	private int frames ;

	public FpsDisplay ()
	{
		updateInterval = 1.0f;
	}

	public virtual void  Start ()
	{
		lastInterval = Time.realtimeSinceStartup;
		frames = 0;
	}
	
	public virtual void  OnDisable ()
	{
		if( gui ) UnityEngine.Object.DestroyImmediate( gui.gameObject );
	}
	
	public virtual void  Update ()
	{
		++frames;
		float time = Time.realtimeSinceStartup;
		
		// Interval ended - update gui text and start new interval
		if( time > lastInterval + updateInterval )
		{
			// display two fractional digits (f2 format)
			float ms = 1000.0f / Mathf.Max( ( float )( frames / ( time - lastInterval ) ), 0.00001f );
			
			if( !gui ) 
			{
				GameObject go = new GameObject( "FPS Display", new System.Type[] {typeof(GUIText)} );
				// HideAndDontSave keeps the object out of the hierarchy and out of saved scenes,
				// so OnDisable has to destroy it explicitly.
				go.hideFlags = HideFlags.HideAndDontSave;
				go.transform.position = new Vector3( 0, 0, 0 );			
				gui = go.GetComponent( typeof( GUIText ) ) as GUIText;

				gui.pixelOffset = new Vector2( 120, 55 );
			}

			//fps
			float fps = ( float )( frames / ( time - lastInterval ) );

			gui.text = RuntimeServices.op_Addition( RuntimeServices.op_Addition( RuntimeServices.op_Addition( ms.ToString( "f1" ), "ms " ), fps.ToString( "f2" ) ), "FPS" );
			frames = 0;
			lastInterval = time;
		}
	}
	
	public void  Main (){}
}
