/*
 * Every physics step, pushes units of the listed teams within windEffectRadius along a force given
 * in this object's local axes. The world force and the UnitlistManager on StageCommon are looked
 * up once.
 */
using UnityEngine;

public class GimmickWindController : MonoBehaviour {

	public Vector3 force = new Vector3 (0.0f, 0.0f, 1.0f);
	public float windEffectRadius = 50.0f;
	public int[] teams = new int[]{1}; // 風を吹かせるチームをリストで指定する
	private Vector3 _forse;

	private UnitlistManager um;
	private GameObject stageCommon;

	// Use this for initialization
	void Start () {
		this.Init ();
	}

	private void Init()
	{
		if(stageCommon == null){
			stageCommon = GameObject.Find("StageCommon");
			if(um == null){
				um = (UnitlistManager)stageCommon.GetComponent("UnitlistManager");
			}
	
			// Computed only on first Init, so later rotation does not change the wind direction.
			this._forse = this.transform.forward * this.force.z + this.transform.up * this.force.y + this.transform.right * this.force.x;
		}
	}
	
	void FixedUpdate () {
		this.Init ();
		if(um != null){
			for(int i=0; i<teams.Length; ++i){
				// リストから参加しているプレイヤーを引っ張る
				Transform[] actors = um.GetTeamUnits (teams[i]);
				if(actors == null)
					continue;

				// プレイヤーの位置がこのオブジェクトから一定距離内にあるなら、一定の力をかける
				for(int j=0; j<actors.Length; ++j){
					if(actors[j] != null &&
					   Vector3.Distance(actors[j].position, this.transform.position) < this.windEffectRadius){
						if(actors[j].rigidbody != null){
							// Rigidbodies gain velocity like an acceleration; others are moved
							// directly at half the force.
							actors[j].rigidbody.velocity += this._forse * Time.deltaTime;
						}else{
							actors[j].position += this._forse * 0.5f * Time.deltaTime;
						}
					}
				}
			}
		}
	}
}
