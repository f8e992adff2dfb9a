/*
 * Fires shootObj repeatedly: after timebeforeappears seconds it spawns a projectile at
 * projecttilestartpos with the shooter's rotation, copies shoot type, attack and team into it,
 * then waits cooldownTime seconds before the next shot.
 */
using UnityEngine;

public class shooter : MonoBehaviour {
	
	public GameObject shootObj;
	public ShootType shootType;
	public Transform projecttilestartpos;
	public float timebeforeappears = 0.3f;
	public float timer;
	public float cooldownTime = 0.5f;
	public float cooldownTimer;
	
	private bool clone;
	private GameObject proj;
	private team team;
	private health health;
	private bool isAttack;
	private bool isCooldown = true;
	
	// Use this for initialization
	void Start () {
		// Both components must be on this GameObject, since every shot reads team and attack from
		// them.
		team = (team)GetComponent("team");
		health = (health)GetComponent("health");
	}
	
	// Update is called once per frame
	void Update () {
		if(isAttack){
			timer += Time.deltaTime;
			if(timer > timebeforeappears)
			{
				proj = (GameObject)Instantiate(shootObj,projecttilestartpos.position,transform.rotation);
				
				shootObject so = (shootObject)proj.GetComponent("shootObject");
				so.shootType = shootType;
				so.attack = health.attack;
				so.team = team.teamnumber;
				
				timer = 0;
				isCooldown = false;
				isAttack = false;
			}
		}
		else if(isCooldown){
			// One frame passes here before the wind-up timer starts counting.
			isAttack = true;
		}
		else{
			if(cooldownTimer > cooldownTime){
				isCooldown = true;
				cooldownTimer = 0;
			}
			else{
				cooldownTimer += Time.deltaTime;
			}
		}
	}
}
