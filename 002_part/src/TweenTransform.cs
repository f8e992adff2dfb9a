/*
 * Blends an object's world position, local scale and world rotation between two reference
 * transforms while the tween runs.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Tween/Transform")]
public class TweenTransform : UITweener
{
	public Transform from;
	public Transform to;

	Transform mTrans;

	protected override void OnUpdate (float factor)
	{
		// The references are read on every update, so moving them during the tween changes the
		// path; if either is unset, nothing changes.
		if( from != null && to != null){
			if (mTrans == null) mTrans = transform;
			mTrans.position = from.position * (1f - factor) + to.position * factor;
			mTrans.localScale = from.localScale * (1f - factor) + to.localScale * factor;
			mTrans.rotation = Quaternion.Slerp(from.rotation, to.rotation, factor);
		}
	}

	static public TweenTransform Begin (GameObject go, float duration,Transform from, Transform to)
	{
		TweenTransform comp = UITweener.Begin<TweenTransform>(go, duration);


		comp.from = from;
		comp.to = to;
		return comp;
	}
}
