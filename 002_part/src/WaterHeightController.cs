/*
 * On SwitchHeight, asks the HeightShiftController on the same object to move to height, or to
 * current y plus height when relative.
 */
using UnityEngine;

/// <summary>
/// 高さを任意の方法で変更するスクリプト
/// </summary>
[RequireComponent(typeof(HeightShiftController))]
public class WaterHeightController : MonoBehaviour {
	
	private HeightShiftController hsc; // ターゲットのHeightShiftControllerへの参照
	
	public bool relative = false;
	public float height;
	public bool invertHeightSignAfterSwitch;


	void Start () {
		hsc=(HeightShiftController)GetComponent("HeightShiftController");
	}
	

	void SwitchHeight()
	{
		// heightが上下させる量の基準
		if(relative){ // 設定した高さを相対的に変化させる場合
			hsc.SetHeightShift (transform.position.y + height);
		}else{ // 対象とする高さが絶対的に変化する場合
			hsc.SetHeightShift (height);
		}

		if(invertHeightSignAfterSwitch){
			// With relative on, height 2 moves up 2 then down 2 on alternate calls.
			height=-height;
		}

	}
	
}
