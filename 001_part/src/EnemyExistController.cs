/*
 * Removes an enemy's map marker, read late-bound from MapOtherController's ui_map_object_clone,
 * then destroys the enemy or sends RemoveUnit. SetDead only flags it, deferring removal to the
 * next Update.
 */
using UnityEngine;

[System.Serializable]
public class EnemyExistController : MonoBehaviour {
	
	private bool isDead = false;
	public bool isDestoryObj = true;

	public virtual void  RemoveEnemy (){
		object mapObject = UnityScript.Lang.UnityRuntimeServices.GetProperty(GetComponent("MapOtherController"), "ui_map_object_clone");
		Destroy((Object)mapObject);
		if(isDestoryObj){
			Destroy(gameObject);
		}else{
		gameObject.SendMessage("RemoveUnit",null,SendMessageOptions.DontRequireReceiver);
		}
	}

	public virtual void  Update (){
		if(isDead){
			isDead = false;
			RemoveEnemy();
		}
	}

	public virtual void  SetDead ( bool flag  ){
		isDead = flag;
	}

	public virtual void  OnDestroy (){
		RemoveEnemy();
	}
	
}
