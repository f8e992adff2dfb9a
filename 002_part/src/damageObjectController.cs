/*
 * Drives a damaging projectile or area effect through a list of timed phases. Each phase sets its
 * own sound, rotation, movement and whether it can deal damage. Update advances the phase timer,
 * starts sound fades, moves the object and clears the hit list. When every phase has run out,
 * Update destroys the object. The trigger callbacks damage units whose team differs from this
 * object's team. The enemys list makes sure each unit is hit at most once until that list is
 * cleared.
 */
using UnityEngine;
using System.Collections;

public class damageObjectController : MonoBehaviour
{
	/// <summary>
	/// Per-phase settings; the phases array is walked in order, and each entry's time is measured
	/// from the moment that phase begins.
	/// </summary>
	[System.Serializable]
	public class PhaseData
	{
		public AudioClip clip;
		public float fadeoutTime = 0f;
		/// <summary>
		/// Set once the fade for this phase has started, so the fade is not restarted on later
		/// frames.
		/// </summary>
		internal bool isDoingFadeout = false;
		public float flyspeed = 10;
		public float time = 10;

		public bool isFieldStop = false;
		public Vector3 direction = new Vector3(0, 0, 1);

		public Vector3 angle = new Vector3(0, 0, 0);
		
		public Vector3 activeRotation = new Vector3(0, 0, 0);
		
		public Vector3 ppDirection = new Vector3(0, 0, 0);
		public float ppSpeed = 1;
		public float ppTime = 2;
		public bool isPpEasing = true;

		public float volumeRate = 1f;
		public bool isDamage = true;
	}

	/// <summary>
	/// When set, Start replaces attack with the attack value of the "Slave(Clone)" unit's health
	/// component.
	/// </summary>
	public bool isSlaveAttack = false;
	
	public ShootType shootType;
	public DamageType damageType;
	public PhaseData[] phases;

    public bool isFieldCancel = true;
    public int hitCount = 3;
	public int attack = 100;
	/// <summary>
	/// Units whose team number equals this value are never damaged.
	/// </summary>
	public int team = -9999;

	float resetTimer = 0.0f;
	public float resetTime = 1.5f;
	float timer = 0.0f;
	int phase = 0;
	float pingpong_timer = 0.0f;
	bool pingpongFlg = true;
	int hitCounter = 0;
	public bool isFirstHitDestroy = false;
	public bool isLimmitHit = false;
    public float hitAudioVolumeRate = 1f;
    public string destroyObjectName = string.Empty;

	/// <summary>
	/// Units already damaged by this object; a unit in this list is skipped until the list is
	/// cleared (only DamageType.Endless clears it).
	/// </summary>
	public ArrayList enemys;
	public AudioClip hitAudio;
	public GameObject creater;
	/// <summary>
	/// Sum of all phase times, computed in Start.
	/// </summary>
	float timelimit;
	/// <summary>
	/// Used only by DestroyEffect.
	/// </summary>
	CustomObjectController coc;

	/// <summary>
	/// Throttle for OnTriggerStay; it is shared by every collider in contact, not kept per unit.
	/// </summary>
	float endlessTimer = 0f;
	float endlessTime = 0.5f;
	
	public bool isShot = true;



	void Start()
	{
		// A non-team-1 shot that spawns inside the sphere collider of
		// "SpellUnsyuMusanChild2(Clone)" is removed at once. The test compares the collider's
		// radius with the distance between the two positions.
		if(team != 1 && isShot)
		{
			GameObject musan = GameObject.Find("SpellUnsyuMusanChild2(Clone)");
			if(musan != null)
			{
				SphereCollider coll = (SphereCollider)musan.GetComponent("SphereCollider");
				if(coll.radius > Vector3.Distance(musan.transform.position,transform.position))
				{
					Destroy(gameObject);
					return;
				}
			}
		}
		
		enemys = new ArrayList();
		if(isSlaveAttack)
		{
			GameObject slaveGo = GameObject.Find("Slave(Clone)");
			if(slaveGo != null)
			{
				health slaveHealth = (health)slaveGo.GetComponent("health");
				if(slaveHealth != null)
				{
					attack = slaveHealth.attack;
				}
			}
		}
		if(phases.Length >= 1 && phases[0] != null && phases[0].clip != null)
		{
			audio.clip = phases[0].clip;
			SoundUtility.PlaySoundByCurrentSEVolume(audio, phases[0].volumeRate);
		}
		
		// Example: phase times 1 and 2 give timelimit 3.
		timelimit = 0;
		for( int i = 0 ; i < phases.Length ; ++ i)
		{
			timelimit += phases[i].time;
		}
		// The first phase's angle is applied here, because PhaseShift only rotates on a
		// transition.
		transform.Rotate(phases[phase].angle);
		coc = (CustomObjectController)GetComponent("CustomObjectController");
	}

	void Update()
	{
		timer += Time.deltaTime;
		CheckAndDoFadeout();
		// Phase transition comes first, so the hit-list reset and the movement both use the phase
		// that is current after this frame's shift.
		if(PhaseShift())
		{
			DamageReset();
			ShootTypeMove();
		}
		else
		{
			// Once the last phase has ended, timer is not reset, so it keeps counting from the
			// start of the last phase. With phase times 1 and 2, the object is removed 3 s after
			// the last phase began.
			if(timer > timelimit)
			{
				DestroyEffect();
				Destroy(gameObject);
				return;
			}
		}
	}

	void CheckAndDoFadeout()
	{
		if (phase >= phases.Length) return;
		if (phases[phase].fadeoutTime == 0f || phases[phase].isDoingFadeout) return;

		// The fade starts when the time left in the phase is no more than fadeoutTime, and it
		// lasts for exactly that remaining time. With time 10 and fadeoutTime 2, a fade of about 2
		// s starts at timer 8.
		if (timer + phases[phase].fadeoutTime >= phases[phase].time)
		{
			SoundUtility.StartFadeoutFromCurrentVolume(audio, phases[phase].time - timer);
			phases[phase].isDoingFadeout = true;
		}
	}
	
	/// <summary>
	/// Returns false once the phases are exhausted. That tells Update to stop moving the object and
	/// to check timelimit instead.
	/// </summary>
	bool PhaseShift()
	{
		if(phase >= phases.Length) return false;
		if(timer > phases[phase].time)
		{
			phase++;
			// When stepping past the last phase, timer is deliberately not zeroed (see Update).
			if(phase >= phases.Length) return false;
			timer = 0;
			if(phases.Length > phase && phases[phase] != null && phases[phase].clip != null) 
			{
				audio.clip = phases[phase].clip;
				SoundUtility.PlaySoundByCurrentSEVolume(audio, phases[phase].volumeRate);
			}
			// Each phase's angle is added to the current rotation once, on entry, so rotations
			// accumulate across phases.
			transform.Rotate(phases[phase].angle);
		}
		return true;
	}
	
	void DamageReset()
	{
		switch(damageType)
		{
			case DamageType.Endless:
				if(enemys.Count > 0)
				{
					// The reset clock only runs while someone is in the list. With resetTime 1.5,
					// a unit can be hit again roughly every 1.5 s.
					resetTimer += Time.deltaTime;
					if(resetTimer > resetTime)
					{
						resetTimer = 0.0f;
						enemys.Clear();
					}
				}
			break;
		}
	}
	
	void ShootTypeMove()
	{
		switch(shootType)
		{
			case ShootType.Straight:
			bool isForward = true;
			// Direction is given in local axes (x right, y up, z forward) and scaled by flyspeed
			// per second. For example, direction (0,0,1) with flyspeed 10 moves 10 units per
			// second forward.
			Vector3 vec = ((transform.forward * phases[phase].direction.z) + (transform.up * phases[phase].direction.y) + (transform.right * phases[phase].direction.x)) * phases[phase].flyspeed * Time.deltaTime;
			RaycastHit hit;
			// With isFieldStop, the object halts when the first thing along its path is tagged
			// "Field" and is closer than 5 units. A halted object also stops its activeRotation.
			if(phases[phase].isFieldStop && (Physics.Raycast(transform.position, vec.normalized, out hit) && hit.transform.gameObject.tag == "Field" && hit.distance < 5f))
			{
				isForward = false;
			}
			if(isForward)
			{
				transform.position += vec;
				transform.Rotate(phases[phase].activeRotation * Time.deltaTime);
			}
			break;			
			
			case ShootType.PingPong:
			// PingPong always moves along the base direction, then adds a sideways offset along
			// ppDirection whose sign flips every ppTime seconds.
			transform.position += ((transform.forward * phases[phase].direction.z) + (transform.up * phases[phase].direction.y) + (transform.right * phases[phase].direction.x)) * phases[phase].flyspeed * Time.deltaTime;
			pingpong_timer += Time.deltaTime;
			if(pingpong_timer > phases[phase].ppTime)
			{
				pingpongFlg = !pingpongFlg;
				pingpong_timer = 0.0f;
			}
			// Easing is a triangle that peaks at 0.5 in the middle of each ppTime. With ppTime 2:
			// 0.25 at 0.5 s, 0.5 at 1 s, and 0.25 again at 1.5 s.
			float easing = 1f;
			if (phases[phase].isPpEasing)
			{
				if (pingpong_timer < phases[phase].ppTime / 2f)
				{ 
					easing = pingpong_timer / phases[phase].ppTime;
				}
				else
				{
					easing = (phases[phase].ppTime - pingpong_timer) / phases[phase].ppTime;
				}
			}
			if(pingpongFlg)
			{
				transform.position += easing * ((transform.forward * phases[phase].ppDirection.z) + (transform.up * phases[phase].ppDirection.y) + (transform.right * phases[phase].ppDirection.x)) * phases[phase].ppSpeed * Time.deltaTime;
			}
			else
			{
				transform.position -= easing * ((transform.forward * phases[phase].ppDirection.z) + (transform.up * phases[phase].ppDirection.y) + (transform.right * phases[phase].ppDirection.x)) * phases[phase].ppSpeed * Time.deltaTime;
			}
			transform.Rotate(phases[phase].activeRotation * Time.deltaTime);
			break;
		}
	}

    void OnTriggerEnter(Collider other)
    {
	    // Damage is suppressed only during phases with isDamage off. After all phases have ended,
	    // hits still count until the object is destroyed.
	    if(phase < phases.Length && !phases[phase].isDamage)
    	{
    		return;
    	}
    	
    	//障害物に当たるとさよなら
    	if(isFieldCancel && other.gameObject.CompareTag("Field"))
    	{
			DestroyEffect();
    		Destroy(gameObject);
    		return;
    	}
    	
    	//魔法キャンセルに当たるとさよなら
    	if(other.gameObject.CompareTag("MagicCancel") && team != 1 && isShot)
    	{
			DestroyEffect();
			Destroy(gameObject);
    		return;
    	}
    	
    	GameObject go = other.gameObject;
    	health hl = (health)go.GetComponent("health");
    	team tm = (team)go.GetComponent("team");
    	// Only objects carrying both a health and a team component can be damaged. Team numbers
    	// below 0 are never damaged.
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
			// The unit is recorded before damage is applied, so a second trigger in the same
			// contact is ignored.
			enemys.Add(hl);
			
			//コリジョンから敵パラメーターを受け取り
			int dmg = DamageLogic.GetDamage(attack, hl.defense);
			SetDamage(hl, dmg);
			

            if (creater != null)
            {
                // The hit sound reuses the creator's AudioSource, replacing its clip and
                // restarting it.
                if (creater.audio != null && hitAudio != null)
                {
                    creater.audio.clip = hitAudio;
                    creater.audio.Stop();
                    SoundUtility.PlaySoundByCurrentSEVolume(creater.audio, hitAudioVolumeRate);
                }
            }
            else
            {
                // Without a creator, a temporary object is built just to play the hit sound.
                GameObject seObject = new GameObject("se_obj");
                seObject.AddComponent("AudioSource");
                seObject.AddComponent("SelfDestroyController");
                seObject.AddComponent("PlaySEOnAwake");
                seObject.audio.rolloffMode = AudioRolloffMode.Linear;
                seObject.audio.clip = hitAudio;
                SoundUtility.PlaySoundByCurrentSEVolume(seObject.audio, hitAudioVolumeRate);
            }
			// With isFirstHitDestroy, the object is destroyed after its first successful hit,
			// while SetDamage's hit limit can also destroy it.
			if(isFirstHitDestroy)
			{
				DestroyEffect();
				Destroy(gameObject);
			}
		}
	}

	void OnTriggerStay(Collider other)
	{
		if(phase < phases.Length && !phases[phase].isDamage)
    	{
    		return;
    	}
		
		// Only Endless damage re-hits units that stay inside the trigger. It runs its checks at
		// most once per 0.5 s across all contacts, and it relies on DamageReset clearing enemys so
		// units can be hit again.
		if(damageType == DamageType.Endless)
		{
			endlessTimer += Time.deltaTime;
			if(endlessTimer < endlessTime) return;
			endlessTimer = 0;
			
			 //障害物に当たるとさよなら
	    	if(isFieldCancel && other.gameObject.CompareTag("Field"))
	    	{
				DestroyEffect();
	    		Destroy(gameObject);
	    		return;
	    	}
	    	
	    	//魔法キャンセルに当たるとさよなら
	    	if(other.gameObject.CompareTag("MagicCancel") && team != 1 && isShot)
	    	{
				DestroyEffect();
				Destroy(gameObject);
	    		return;
	    	}
	    	
	    	GameObject go = other.gameObject;
	    	health hl = (health)go.GetComponent("health");
	    	team tm = (team)go.GetComponent("team");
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
				
				//コリジョンから敵パラメーターを受け取り
				int dmg = DamageLogic.GetDamage(attack, hl.defense);
				SetDamage(hl, dmg);
				
	            // Unlike OnTriggerEnter, no fallback sound object is created here when creater is
	            // null.
	            if (creater != null)
	            {
	                if (creater.audio != null && hitAudio != null)
	                {
	                    creater.audio.clip = hitAudio;
	                    creater.audio.Stop();
	                    SoundUtility.PlaySoundByCurrentSEVolume(creater.audio, hitAudioVolumeRate);
	                }
	            }
				if(isFirstHitDestroy)
				{
					DestroyEffect();
					Destroy(gameObject);
				}
			}
		}
	}

	public void SetDamage(health hl, int damage)
	{
		hl.SetDamage(damage);
		// With isLimmitHit, hitCount hits destroy the object. With hitCount 3, the third hit
		// removes it, and no DestroyEffect runs on this path.
		if(isLimmitHit)
		{
			hitCounter++;
			if(hitCounter >= hitCount)
			{
				Destroy(gameObject);
			}			
		}
	}
	
	public void SetCreater(GameObject go)
	{
        creater = go;
		// If the object has a PositionOverwriteController, the creator also becomes that
		// controller's target.
		PositionOverwriteController posOverwrite = (PositionOverwriteController)GetComponent("PositionOverwriteController");
	    if(posOverwrite != null)
		{
			posOverwrite.SetTarget(go);
		}
    }
	
	private void DestroyEffect()
	{
		// No effect is spawned when destroyObjectName is empty.
		if(destroyObjectName != string.Empty)
		{
			// The spawned holder copies this object's pose and removes itself via
			// SelfDestroyController with destroyTime 1. The named object is attached to it through
			// the CustomObjectController found in Start.
			GameObject go = new GameObject();
			go.AddComponent("SelfDestroyController");
			SelfDestroyController sdc = (SelfDestroyController)go.GetComponent("SelfDestroyController");
			sdc.destroyTime = 1;
			go.transform.position = gameObject.transform.position;
			go.transform.rotation = gameObject.transform.rotation;
			
			coc.SetCustomObjectWithParent(destroyObjectName, go);
		}
	}
}
