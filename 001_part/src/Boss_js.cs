/*
 * Test enemy that moves forward at 5 units per second. While its renderer is visible and a Player
 * is set, it fires a spread of three bullets tagged Enemy, at most once every 1.5 s.
 */
using UnityEngine;
using System;

[Serializable]
public class Boss_js : MonoBehaviour
{

	public GameObject  Bullet ;
	public GameObject  Player ;
	private float bulletTimer ;
	
		public void  Update (){
		//Move Enemy Object
		transform.Translate(Vector3.forward * 5f * Time.deltaTime);
		//Is instantiated at the Player is visible
		if(Player && renderer.isVisible && Time.time > bulletTimer + 1.5f)
		//Instansiate Enemy's Prefab
       {
		
		GameObject bulletObject = Instantiate(Bullet, transform.position, Quaternion.identity) as GameObject;
		//Look at The Player
		bulletObject.transform.LookAt(Player.transform);
		//Change Tag
		bulletObject.tag = "Enemy";
		
		// The second and third bullets aim 10 units to the left and right of the player along x,
		// at the player's height and depth.
		bulletObject = Instantiate(Bullet, transform.position, Quaternion.identity) as GameObject;
		//Look at The Player Left
		bulletObject.transform.LookAt(new Vector3((Player.transform.position.x - 10), Player.transform.position.y, Player.transform.position.z) );
		//Change Tag
		bulletObject.tag = "Enemy";
		
		bulletObject = Instantiate(Bullet, transform.position, Quaternion.identity) as GameObject;
		//Look at The Player Right
		bulletObject.transform.LookAt(new Vector3((Player.transform.position.x + 10), Player.transform.position.y, Player.transform.position.z) );
		//Change Tag
		bulletObject.tag = "Enemy";
		
		
		//Wait 1.5f
		  bulletTimer = Time.time;
		
		}
   
	}
	
	public void  Main (){}
}
