/*
 * Implements a blast that starts after a delay and then grows its sphere collider each frame up to
 * MAX_SCALE. Each unit of another team is damaged once. Touching anything without both health and
 * team components ends the blast by disabling its collider.
 */
using UnityEngine;
using System.Collections;

public class bomb : MonoBehaviour
{
	public bool stopforce = false;
	public float startTime;
	public float destroytimer;
	public ArrayList enemys;
	public float addScaler;
	public float destroytime = 20f;
	int damage = 100;
	public int attack = 100;
	public int team = -9999;
	public float MAX_SCALE = 20f;

	void Start()
	{
		enemys = new ArrayList();
		if(audio != null)
		{
			SoundUtility.PlaySoundByCurrentSEVolume(audio);
		}
	}

	void Update()
	{
		destroytimer += Time.deltaTime;
		// Nothing happens before startTime; OnTriggerEnter also ignores contacts during this
		// delay.
		if(destroytimer < startTime) return;

		if(destroytimer > destroytime + startTime && audio != null)
		{
			audio.Stop();
		}

		if(!stopforce)
		{
			SphereCollider coll = (SphereCollider)GetComponent("SphereCollider");
			// The radius grows by addScaler per second and may exceed MAX_SCALE by one frame's
			// step.
			if(coll.radius < MAX_SCALE)
			{
				coll.radius += addScaler * Time.deltaTime;
			}
		}
	}

	void OnCollisionEnter(Collision other)
	{
		health hl = (health)other.gameObject.GetComponent("health");
		team tm = (team)other.gameObject.GetComponent("team");
		if(hl && tm)
		{
			if(tm.teamnumber == team || tm.teamnumber < 0) return;

			//すでにダメージを受けた敵からは受けない
			foreach(health h in enemys)
			{
				if(h == hl)
				{
					return;
				}
			}
			enemys.Add(hl);
			stopforce = true;
			// A physical collision computes damage from attack against the unit's defense, then
			// removes the blast.
			damage = DamageLogic.GetDamage(attack, hl.defense);
			hl.SetDamage(damage);
			Destroy(gameObject);
		}
		else
		{
			StopBlast();
		}
	}

	void OnTriggerEnter(Collider other)
	{
		if(destroytimer < startTime) return;

		health hl = (health)other.gameObject.GetComponent("health");
		team tm = (team)other.gameObject.GetComponent("team");
		if(hl && tm)
		{
			if(tm.teamnumber == team || tm.teamnumber < 0) return;

			//すでにダメージを受けた敵からは受けない
			foreach(health h in enemys)
			{
				if(h == hl)
				{
					return;
				}
			}
			enemys.Add(hl);
			stopforce = true;
			// Damage from attack against the unit's defense, as in OnCollisionEnter.
			damage = DamageLogic.GetDamage(attack, hl.defense);
			hl.SetDamage(damage);
		}
		else
		{
			StopBlast();
		}
	}

	/// <summary>
	/// Stops the growth and sound, and turns off the collider so no further contacts occur.
	/// </summary>
	void StopBlast()
	{
		stopforce = true;
		if(rigidbody)
		{
			Destroy(rigidbody);
		}
		collider.enabled = false;
		if(audio != null)
		{
			audio.Stop();
		}
	}
}
