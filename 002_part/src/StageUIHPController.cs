/*
 * Sets the object's x scale in proportion to a health ratio. The full width comes from the
 * inspector value, or from the starting x scale when that value is not positive.
 */
using UnityEngine;

public class StageUIHPController : MonoBehaviour {
	public float defaultMaxHPScale=-1;
	private float MAX_HP_SCALE;

	// Use this for initialization
	void Start () {
		if (defaultMaxHPScale <= 0) {
			MAX_HP_SCALE = transform.localScale.x;
		} else {
			MAX_HP_SCALE = defaultMaxHPScale;
			Debug.Log("Set MAX_HP_SCAL = " + MAX_HP_SCALE + " from default");
		}
		// to avoid missing update call
		if( transform.localScale.x == 0 ){
			transform.localScale = new Vector3(MAX_HP_SCALE,transform.localScale.y, transform.localScale.z);
		}
	}
	public void UpdateHPBar(float hp_rate){
		
		if( hp_rate > 1 || hp_rate < 0 ){
			Debug.Log("[error]UpdateHPBar: unexpected hp_rate value!");
		}
		// Out-of-range ratios are logged but still applied; with full width 2, a ratio of 0.25
		// gives x scale 0.5.
		transform.localScale = new Vector3(MAX_HP_SCALE * hp_rate, transform.localScale.y, transform.localScale.z);
		
	}
	
	
}
