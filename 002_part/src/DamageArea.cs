/*
 * A standing hazard that damages any health-and-team object not on its team through trigger stay,
 * trigger enter or collision. Each target takes one hit, then the whole hit list is cleared after
 * resetTime.
 */
using UnityEngine;
using System.Collections;

public class DamageArea : MonoBehaviour {
	
	public int team = -9999;
	public bool active = true;
	public float resetTime = 1.5f;
	
	public int attack = 50;
	
	private float resetTimer;
	private int damage;
	private ArrayList enemys;
	
	// Use this for initialization
	void Start () {
		enemys = new ArrayList();
	}
	
	// Update is called once per frame
	void Update () {
		if(enemys.Count > 0){
			resetTimer += Time.deltaTime;
			// The timer runs only while someone has been hit, so a target staying inside is hit
			// about every 1.5 s by default.
			if(resetTimer > resetTime){
				resetTimer = 0;
				enemys.Clear();
			}
		}
	}
	
	void OnTriggerStay(Collider other) {	
		ApplayDamage(other.gameObject);
	}
	
	void OnTriggerEnter(Collider other) {	
		ApplayDamage(other.gameObject);
	}

	void OnCollisionEnter(Collision collision) {
		ApplayDamage(collision.gameObject);
	}

	private void ApplayDamage(GameObject target) {
		if(active){			
			health h = target.GetComponent("health") as health;
			team t = target.GetComponent("team") as team;
			if(h && t){
				// Negative team numbers are never damaged.
				if(t.teamnumber == team || t.teamnumber < 0){
					return;
				}
				if(enemys == null){
					enemys = new ArrayList();
				}
				if(enemys.Count > 0){
					foreach(health dmged in enemys){
						if(dmged == h){
							return;
						}
					}			
				}
				enemys.Add(h);
				
				damage = DamageLogic.GetDamage(attack, h.defense);
				h.SetDamage(damage);

				if(this.audio != null)
				{
					this.audio.Stop();
					SoundUtility.PlaySoundByCurrentSEVolume(this.audio);
				}
			}
		}
	}
}
