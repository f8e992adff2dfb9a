/*
 * Caps the frame rate at 60 on wake. After each second of accumulated frame time, it shows the
 * current frame's rate, 1 / deltaTime rounded to one decimal, while isActive is set.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class FPSDisplayController : MonoBehaviour
{
	public int count;

	public float t;

	public string info;

	public bool isActive;

	public FPSDisplayController()
	{
		this.info = String.Empty;
		this.isActive = true;
	}

	public virtual void Awake()
	{
		Application.targetFrameRate = 60;
	}

	public virtual void Update()
	{
        this.t += Time.deltaTime;
        this.count++;
        if (this.t >= 1f)
        {
            this.t = 0;
            this.count = 0;
            // Example: a deltaTime of 0.0167 gives 59.88, times 10 is 598.8, which rounds to 599
            // and shows as FPS:59.9.
            this.info = RuntimeServices.op_Addition("FPS:", (object)(Mathf.Round(1f / Time.deltaTime * 10) / 10));
        }

	}

	public virtual void OnGUI()
	{
		if (this.isActive)
		{
			GUILayout.Label(this.info, new GUILayoutOption[0]);
		}
	}

	public virtual void Main()
	{
	}
}
