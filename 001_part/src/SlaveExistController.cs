/*
 * Runs the life cycle of one slave unit. Start registers it through AddRelation and
 * FormationRoot's AddSlaveFormation. Each frame, Update turns the AI component's personal activity
 * on or off by state: on for two seconds after creation, off while caught or thrown, and back on
 * once a throw has landed. At the end of each frame it competes for the shared static
 * playerNearestSlave. Removal goes through RemoveSlave, guarded by isRemove, which lowers the
 * player's slave count and destroys the map marker and this object. The AI, PlayerController and
 * MapOtherController components are reached by late-bound name calls.
 */
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class SlaveExistController : MonoBehaviour
{
	 
	
	private object ai = default(object);
	
	private Animation anime = default(Animation);
	
	public GameObject Bomb;
	
	public GameObject PreBomb;
	
	private float created;
	
	private float CREATED_WAIT_TIME = 2F;
	
	public SlaveStatus state;
	
	private string catched_animation_name = "idle2";
	
	/// <summary>
	/// Negative means the current throw has not been timed yet; Update tests landed &gt; 0 and sets
	/// it back to -1 when returning to AI.
	/// </summary>
	private float landed = -1F;
	
	private float RANDED_TIME = 1F;
	
	private float prev_y;
	
	public bool isBomb;
	
	public bool isDead;
	
	/// <summary>
	/// Shared by every slave. Each slave's Update takes it over when it is closer to the player
	/// than the current holder, or when the slot is empty.
	/// </summary>
	[System.NonSerialized]
	public static GameObject playerNearestSlave;
	
	[System.NonSerialized]
	public static GameObject player;
	
	public bool isRemove;
	
	public GameObject mesh;
	
	public virtual void  Start (){
		state = SlaveStatus.CREATED_WAIT;
		ai = gameObject.GetComponent("AI");
		anime = (Animation) gameObject.GetComponent("Animation");
		created = Time.time;
		prev_y = transform.position.y;
		AddSlave();
		GameObject.Find("FormationRoot").SendMessage("AddSlaveFormation", SendMessageOptions.DontRequireReceiver);
		player = GameObject.Find("Player");
	}
	
	public virtual void  SetMeshActive ( bool flag  ){
		mesh.renderer.active = flag;
	}
	
	public virtual void  SetDead ( bool flag  ){
		isDead = flag;
	}
	
	public virtual void  AddSlave (){
		SendMessage("AddRelation", SendMessageOptions.DontRequireReceiver);
	}
	
	/// <summary>
	/// Coroutine that gives SetCustomObject receivers 0.1 seconds to act before the slave is
	/// removed.
	/// </summary>
	public virtual  IEnumerator  RemoveSlaveAfterCreateCustomObject ( string objName  ){
		SendMessage("SetCustomObject", objName);
		yield return new WaitForSeconds(0.1F);
		RemoveSlave();
	}
	
	public virtual void  RemoveSlave (){
		// Update calls this every frame while isDead, and Destroy only takes effect at the end of
		// the frame, so this flag stops the slave count from being decremented more than once.
		if (isRemove) {
			return ;
		}
		isRemove = true;
		SendMessage("RemoveRelation", SendMessageOptions.DontRequireReceiver);
		Component playerController = GameObject.Find("Player").GetComponent("PlayerController");
		UnityRuntimeServices.Invoke(playerController, "AddSlaveNum", new object[]{-1}, typeof(MonoBehaviour));
		// Destroys the minimap object that MapOtherController holds for this slave, read by
		// property name.
		Object.Destroy((Object) UnityRuntimeServices.GetProperty(GetComponent("MapOtherController"), "ui_map_object_clone"));
		Object.Destroy(gameObject);
	}
	
	public virtual void  Update (){
		if (isDead) {
			RemoveSlave();
			return ;
		}
		if (state == SlaveStatus.CREATED_WAIT) {
			UnityRuntimeServices.Invoke(ai, "SetPersonalActive", new object[]{true}, typeof(MonoBehaviour));
			// For example, a slave created at Time.time 10.0 keeps re-enabling its AI and switches
			// to AI on the first frame after 12.0.
			if (created + CREATED_WAIT_TIME < Time.time) {
				state = SlaveStatus.AI;
			}
		} else if (state == SlaveStatus.CATCHED) {
			if (RuntimeServices.ToBool(RuntimeServices.Invoke(ai, "isPersonalActive", new object[0]))) {
				UnityRuntimeServices.Invoke(ai, "SetPersonalActive", new object[]{false}, typeof(MonoBehaviour));
			}
			// Moves the carried slave to the "nonCollision" layer; the layer is written only when
			// it differs.
			int nonCollision = LayerMask.NameToLayer("nonCollision");
			if (gameObject.layer != nonCollision) {
				gameObject.layer = nonCollision;
			}
			anime.Play(catched_animation_name);
		} else if (state == SlaveStatus.THROWING) {
			if (RuntimeServices.ToBool(RuntimeServices.Invoke(ai, "isPersonalActive", new object[0]))) {
				UnityRuntimeServices.Invoke(ai, "SetPersonalActive", new object[]{false}, typeof(MonoBehaviour));
			}
			// The first THROWING frame stores the time in landed. After that, the slave counts as
			// landed when its y equals prev_y, which is updated only when y changes. Once more
			// than RANDED_TIME (1 s) has passed since that first frame, it returns to AI.
			if (landed > 0) {
				if (prev_y == transform.position.y) {
					if (Time.time - landed > RANDED_TIME) {
						state = SlaveStatus.AI;
						landed = -1F;
						UnityRuntimeServices.Invoke(ai, "SetPersonalActive", new object[]{true}, typeof(MonoBehaviour));
						anime.Play("idle");
						// A bomb slave leaves Update here on the frame it lands, so it does not
						// compete for playerNearestSlave on that frame.
						if (isBomb) {
							return ;
						}
					}
				} else {
					prev_y = transform.position.y;
				}
			} else {
				landed = Time.time;
			}
			// Re-checked because the landing branch above may already have switched to AI and
			// played "idle".
			if (state == SlaveStatus.THROWING) anime.Play(catched_animation_name);
		}
		if (playerNearestSlave != null) {
			// The current holder is compared by distance to the player; a destroyed holder
			// compares equal to null in Unity, so the next slave takes the else branch.
			if (Vector3.Distance(gameObject.transform.position, player.transform.position) < Vector3.Distance(playerNearestSlave.transform.position, player.transform.position)) {
				playerNearestSlave = gameObject;
			}
		} else {
			playerNearestSlave = gameObject;
		}
	}
}
