/*
 * Flags contact with obstacles: colldetect stays true while a trigger tagged Finish, obstacle or
 * AI overlaps this collider, and turns false when one leaves.
 */
using UnityEngine;

public class simplepathcol : MonoBehaviour
{
    public bool colldetect = false;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
    void OnTriggerStay(Collider other)  //barrierの上に当たっているか
    {
        if (other.gameObject.tag == "Finish" || other.gameObject.tag == "obstacle" || other.gameObject.tag == "AI")
        {
            colldetect = true;
        }
    }
    void OnTriggerExit(Collider other)  //barrierの上から離れたか
    {
        // If one of several overlapping colliders leaves, the flag clears; OnTriggerStay sets it
        // again on the next physics step.
        if (other.gameObject.tag == "Finish" || other.gameObject.tag == "obstacle" || other.gameObject.tag == "AI")
        {
            colldetect = false;
        }
    }
}
