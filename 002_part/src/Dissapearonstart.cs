/*
 * Hides this object's renderer and disables the component on start.
 */
using UnityEngine;

public class Dissapearonstart : MonoBehaviour
{
	void Start()
    {
        renderer.enabled = false;
        enabled = false;
    }
	
	void Update ()
	{
	
	}
}
