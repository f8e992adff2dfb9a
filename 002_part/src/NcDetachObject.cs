/*
 * Links a detached GameObject to its parent effect so speed changes still reach it. Create adds
 * the component to the parent, and OnUpdateEffectSpeed passes the speed rate to the linked object
 * only at runtime.
 */
using UnityEngine;

public class NcDetachObject : NcEffectBehaviour
{
	public GameObject	m_LinkGameObject;			// 分離したオブジェクト.
	
	public static void	Create( GameObject parentObj, GameObject linkObject )
	{
		NcDetachObject ncScript = parentObj.AddComponent<NcDetachObject>();
		ncScript.m_LinkGameObject = linkObject;
	}
	
	public override void	OnUpdateEffectSpeed(float fSpeedRate, bool bRuntime)
	{
		if (bRuntime) {
	        NcEffectBehaviour.AdjustSpeedRuntime(m_LinkGameObject, fSpeedRate);
		}
	}
}
