using UnityEngine;

public class HeightLimitController : MonoBehaviour {
	public float height = 0.0f;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		if(transform.position.y < height){ // もし現在の高さがターゲットの高さより小さいなら
			transform.position = new Vector3(transform.position.x, height, transform.position.z);
		}
	}
}
