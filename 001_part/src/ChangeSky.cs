/*
 * When the player enters this trigger, fades the main camera out, swaps in the new skybox at full
 * cover, then fades back. Awake caches the camera's Skybox and CameraFade, which OnTriggerEnter
 * and Fadein rely on.
 */
using System;
using UnityEngine;

[Serializable]
public class ChangeSky : MonoBehaviour
{
	public Color fadeColor;
	public Material skyboxMaterial;
	private Skybox skybox;
	private CameraFade fade;

	public ChangeSky()
    {
		fadeColor = Color.black;
	}

    public virtual void Awake ()
    {
		skybox = Camera.main.GetComponent(typeof(Skybox)) as Skybox;
		fade = Camera.main.GetComponentInChildren(typeof(CameraFade)) as CameraFade;
    }

	public virtual void OnTriggerEnter (Collider col)
	{
		if (col.tag != "Player") return;
		
		// Skips the fade when this sky is already showing, so re-entering does nothing.
		if (skybox.material == skyboxMaterial) return;
		
		fade.StartFade(fadeColor, gameObject);
	}
	
	public virtual void Fadein ()
    {
		skybox.material = skyboxMaterial;
	}
    public virtual void Main ()
    {
	}
}
