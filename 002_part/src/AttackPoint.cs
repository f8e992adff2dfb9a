/*
 * A hit volume armed by AttackActive. Each arming clears the hit list, so every enemy touched is
 * damaged at most once per swing. Damage comes from DamageLogic using the attacker's attack and
 * the target's defense. The struck AI retargets the attacker, and objects on the same team or on a
 * negative team are ignored.
 */
using UnityEngine;
using System.Collections;

public class AttackPoint : MonoBehaviour {
	public GameObject attaker;
	public int team = -9999;
	public float startTime;
	public float destroytimer;
	public float destroytime = 0.5f;
	
	private int damage;
	private ArrayList enemys;
	
	public bool active;

	private health myHealth;
	private float master_volume;

	void Start () {
		enemys = new ArrayList();
		
		myHealth = attaker.gameObject.GetComponent("health") as health; 
		
		if(this.audio) master_volume = this.audio.volume;
	}
	
	void AttackActive(){
		destroytimer = 0;
		
		active = true;
		enemys.Clear ();
	}
	
	void Update () {
		if(active){
			destroytimer += Time.deltaTime;
			// Hits count only from startTime to startTime + destroytime; with defaults 0 and 0.5
			// that is the first half second.
			if(destroytimer < startTime){
				return;
			}
			
			if(destroytimer > destroytime + startTime){
				active = false;
			}
		}
	}
	
	void OnTriggerEnter(Collider other)
	{
		if(active){		
			if(destroytimer < startTime){
				return;
			}			
			health h = other.gameObject.GetComponent("health") as health;
			team t = other.gameObject.GetComponent("team") as team;
			if(h && t){				
				if(t.teamnumber == team || t.teamnumber < 0){
					return;
				}
				
				// Skips any target already damaged during this activation.
				foreach(health dmged in enemys){
					if(dmged == h){
						return;
					}
				}			
				enemys.Add(h);
				
				damage = DamageLogic.GetDamage(myHealth.attack, h.defense);
				h.SetDamage(damage);

				AI ai = other.gameObject.GetComponent("AI") as AI;
				if(ai != null){
					ai.SetEnemy(attaker.transform);
				}
				if(this.audio != null)
				{
					this.audio.Stop();
					SoundUtility.PlaySoundByCurrentSEVolume(this.audio, master_volume);
				}
			}
		}
	}
}
