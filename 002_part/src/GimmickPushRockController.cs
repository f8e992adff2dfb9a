/*
 * Once every object in gimmickTargets is destroyed, frees this Rigidbody and launches it along
 * pushDir: pushDir (1,0,0) with power 10 gives 10 units per second along x.
 */
using UnityEngine;

public class GimmickPushRockController : MonoBehaviour {
	public GameObject[] gimmickTargets;
	private bool isGimmickEnd;

	public Vector3 pushDir; // 押す方向を指定する
	public float InitPushPower = 10.0f;

	void Update () {
		if(!isGimmickEnd){
			int count=0;
			foreach(GameObject target in gimmickTargets){
				if(target == null){
					count++;
				}
			}
			if(count == gimmickTargets.Length){
				isGimmickEnd = true;
				this.rigidbody.constraints = RigidbodyConstraints.None;
				this.rigidbody.isKinematic = false;
				this.rigidbody.velocity = pushDir * InitPushPower;
				this.rigidbody.useGravity = true;
			}
		}
	}
}
