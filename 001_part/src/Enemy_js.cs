/*
 * Single-shot version of the boss test enemy: it moves forward at 5 units per second and, while
 * visible with a Player set, fires one bullet tagged Enemy at the player at most every 1.5 s.
 */
using UnityEngine;
using System;

[Serializable]
public class Enemy_js : MonoBehaviour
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
		//Wait 1.5f
		  bulletTimer = Time.time;
		
		}
   
	}
	
	public void  Main (){}
}
