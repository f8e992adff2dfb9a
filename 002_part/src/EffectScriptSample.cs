/*
 * An NcEffectBehaviour subclass whose Unity message methods all do nothing.
 */
using UnityEngine;

public class EffectScriptSample : NcEffectBehaviour
{
	void Awake ()
	{
	}
	
	void Start()
	{
	}
	
	void Update ()
	{
	}
	
	void FixedUpdate ()
	{
	}
	
	public void LateUpdate ()
	{
		
	}
	
	void OnDrawGizmos()
	{
	}
}
