/*
 * Slides its object between the poses of two reference objects using TweenTransform, and can slide
 * back out after a delay. Update counts the delay down each frame. When it runs out, the object
 * slides out and the stored completion message is sent.
 */
using UnityEngine;

public class StageUITransform : MonoBehaviour {

	public GameObject inObj;
	public GameObject outObj;

	public float transformOutDuration = 1.5f;
	public float transformInDuration = 1.5f;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		if(restTimeForAutoOut > 0){
			restTimeForAutoOut -= Time.deltaTime;
			if(restTimeForAutoOut <= 0){
				UITransformOut();
				restTimeForAutoOut = -1;
				autoOutTime = 0;
				if(callbackMessageWhenAutoFinish != null){
					SendMessage(callbackMessageWhenAutoFinish, SendMessageOptions.DontRequireReceiver);
				}
			}
		}
	}
	
	void SetCallbackMessageWhenAutoOut(string message){
		callbackMessageWhenAutoFinish = message;
	}
	void UITransformIn(){
		UITransformInWithAutoOut(0);
	}
	void UITransformInWithAutoOut(float autoOutTime){
		TweenTransform.Begin(gameObject, transformInDuration, outObj.transform ,inObj.transform);
		this.autoOutTime = autoOutTime;
		
		// A delay of zero or less starts no new timer, so the object stays in until UITransformOut
		// is called.
		if(this.autoOutTime > float.Epsilon){
			restTimeForAutoOut = autoOutTime;
		}
	}
	
	void UITransformOut(){
		TweenTransform.Begin(gameObject, transformOutDuration, inObj.transform, outObj.transform );
		
	}
	float restTimeForAutoOut = -1;
	private float autoOutTime;
	private string callbackMessageWhenAutoFinish;
}
