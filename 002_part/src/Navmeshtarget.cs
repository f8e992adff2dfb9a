/*
 * Records the transform of the most recent Waypoint trigger this object entered.
 */
using UnityEngine;

public class Navmeshtarget : MonoBehaviour {
	
	public Transform currentwaypoint;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	void OnTriggerEnter(Collider other){
		Waypoint w = (Waypoint)other.GetComponent("Waypoint");
		if(w)
		{
			currentwaypoint = w.transform;
		}
	}
}
