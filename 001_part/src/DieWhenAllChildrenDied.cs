/*
 * Watches its own transform and, once no children remain, either destroys the object or sends it a
 * zero-health message. An optional delay in seconds can come first.
 */
using UnityEngine;
using System;

[System.Serializable]
public class DieWhenAllChildrenDied : MonoBehaviour {
    public float delay;
    bool isWaitingToDie;
    float timerForWaiting;
    bool isAlreadyDie;

    public DIE_TYPE dieType = DIE_TYPE.DESTROY;

    // Use this for initialization
    public void Start () {
	}
	
	// Update is called once per frame
	public void Update () {
        // Only the SEND_HEALTH_0 path sets this flag, so the zero-health message is sent once. The
        // DESTROY path removes the object instead.
        if(isAlreadyDie) return;

        if(isWaitingToDie){
            wait();
        }else  if(gameObject.transform.childCount == 0){
            // With a delay of zero or less, the object dies on the same frame its last child
            // disappears. Once waiting has started, children added later do not cancel it.
            if(delay > 0){
                timerForWaiting = 0;
                isWaitingToDie = true;
            }else {
                die();
            }
        }
	}

    private void wait() {
        timerForWaiting += Time.deltaTime;
        if(timerForWaiting >= delay){
            die();
        }
    }

    private void die(){
        switch(dieType){
            case DIE_TYPE.DESTROY:
                Destroy(gameObject);
            break;
            case DIE_TYPE.SEND_HEALTH_0:
                // SendMessage requires a receiver by default, so a component on this object must
                // handle SetCurrenthealth.
                SendMessage("SetCurrenthealth", (object)0);
                isAlreadyDie = true;
            break;
        }
    }
}
