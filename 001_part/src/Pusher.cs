/*
 * Lets a CharacterController push loose rigidbodies it walks into, setting their horizontal
 * velocity to its move direction times pushPower.
 */
using UnityEngine;

[System.Serializable]
public class Pusher : MonoBehaviour {


        //プッシュする強さ
        public float pushPower;

        public Pusher() {
                pushPower = 2.0f;
        }
        
        public virtual void OnControllerColliderHit(ControllerColliderHit hit) {

                Rigidbody body = hit.collider.attachedRigidbody;
                if(body == null || body.isKinematic) {
                        return;
                }

                // Skips hits while moving mostly downward, such as standing on the body.
                if(hit.moveDirection.y < -0.3F) {
                        return;	
                }
                Vector3 push_dir = new Vector3(hit.moveDirection.x, 0, hit.moveDirection.z);

                body.velocity = push_dir * pushPower;
        }

}
