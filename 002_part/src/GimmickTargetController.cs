/*
 * Sends callFunction to target when a trigger is entered by an object whose tag, layer or name is
 * listed, checked in that order; the first match fires and the component goes inactive. It
 * reactivates after timeToReactivate seconds, or never if that value is zero or less.
 */
using UnityEngine;

public class GimmickTargetController : MonoBehaviour
{
	public GameObject target;
	public string callFunction = string.Empty;
	public string callParam = string.Empty;
	public string[] tags
		= new string[]{ "Shot", "GimmickSwitch" };
	public string[] names
		= new string[]{};
	public int[] layers
		= new int[]{};
	public bool ignoreEnmu = false;

	public bool isHitTarget = false;
	
	public float timeToReactivate = -1.0f;
	private float timeAfterActivateOff = 0.0f;
	private bool isActive = true;
	
	void Start()
	{
		if(target == null){
			target = gameObject;
		}
	}
	
	void OnTriggerEnter( Collider other )
	{
		if(isActive){
			// いてむの透明効果中の場合、主人公との接触において反応しない
			if(ignoreEnmu && other.gameObject.name == "Player"){
				// Player contacts are ignored while an object named SpellEnmu(Clone) exists in the
				// scene.
				GameObject enmu =GameObject.Find ("SpellEnmu(Clone)");
				if(enmu != null){
					return ;
				}
			}
			
			// The touching object replaces target and stays the target for later hits.
			if(isHitTarget){
				target = other.gameObject;
			}
			
			// Tags default to Shot and GimmickSwitch; names and layers start empty.
			for(int i = 0; i < tags.Length; ++i){
				if(other.gameObject.CompareTag (tags[i])){
					if(callParam != string.Empty)
						target.SendMessage(callFunction, callParam);
					else
						target.SendMessage(callFunction, SendMessageOptions.DontRequireReceiver);
					
					isActive = false;
					timeAfterActivateOff = 0.0f;
					return;
				}
			}
			for(int i = 0; i < layers.Length; ++i){
				if(other.gameObject.layer == layers[i]){
					if(callParam != string.Empty)
						target.SendMessage(callFunction, callParam);
					else
						target.SendMessage(callFunction, SendMessageOptions.DontRequireReceiver);
					
					isActive = false;
					timeAfterActivateOff = 0.0f;
					return;
				}
			}
			for(int i = 0; i < names.Length; ++i){
				if(other.gameObject.name == names[i]){
					if(callParam != string.Empty)
						target.SendMessage(callFunction, callParam);
					else
						target.SendMessage(callFunction, SendMessageOptions.DontRequireReceiver);
					
					isActive = false;
					timeAfterActivateOff = 0.0f;
					return;
				}
			}
		}
	}

	void Update()
	{
		if(!isActive && timeToReactivate > 0.0f)
		{
			timeAfterActivateOff += Time.deltaTime;
			// A timeToReactivate of 2 reopens the trigger on the first frame at least 2 s after it
			// fired.
			if(timeAfterActivateOff >= timeToReactivate){
				isActive = true;
				timeAfterActivateOff = 0.0f;
			}
		}
	}
}
