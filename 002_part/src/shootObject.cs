/*
 * Moves a spawned projectile through timed phases, each with its own local direction, speed and
 * optional sound, and destroys it once the last phase time has passed. Start may cancel the shot
 * at once, may take its attack from a unit found by name, and plays the phase-0 sound. Update then
 * advances the phase, runs the Endless hit reset and moves the shot. OnTriggerEnter removes the
 * shot on barrier tags, or damages each unit of another non-negative team once, recording it in
 * enemys so repeat contacts are ignored until the list is cleared.
 */
using UnityEngine;
using System.Collections;

public class shootObject : MonoBehaviour
{
	public bool isSlaveAttack = false;
	public ShootType shootType = ShootType.Linear;
	public DamageType damageType = DamageType.Default;
	/// <summary>
	/// Indexed by phase modulo length, so a single entry applies to every phase.
	/// </summary>
	public float[] flyspeed = new float[]{10.0f};
	/// <summary>
	/// Cumulative seconds since spawn at which each phase ends, so values must rise; with {1,3}
	/// phase 0 runs to 1 s, phase 1 to 3 s, then the shot is destroyed.
	/// </summary>
	public float[] phaseTime = new float[]{10.0f};
	/// <summary>
	/// Local axes: x is right, y is up, z is forward, scaled by the phase's flyspeed per second.
	/// </summary>
	public Vector3[] direction = new Vector3[]{new Vector3(0,0,1)};
    public float resetTime = 1.5f;
    public bool isFieldCancel = true;
    public int hitCount = 3;
    public int attack = 100;
    public int team = -9999;
    public float hitAudioVolumeRate = 1.0f;
    public PhaseSoundData[] phaseSounds = null;
    public bool isShot = true;

    private float resetTimer = 0.0f;
    private float timer = 0.0f;
    private int phase = 0;
    public bool isLimmitHit = false;
    private int hitCounter = 0;
    public ArrayList enemys;
    public AudioClip hitAudio;
    public GameObject creater;

    [System.SerializableAttribute]
    public class PhaseSoundData
    {
        public AudioClip clip;
        public float volumeRate = 1.0f;
    }
    
    // Use this for initialization
    void Start ()
    {
        
        // A shot from a team other than 1 that spawns within the named object's sphere radius is
        // destroyed before anything else runs.
        if(team != 1 && isShot == true)
        {
            GameObject parent = GameObject.Find("SpellUnsyuMusanChild2(Clone)");
            if (parent != null)
            {
                SphereCollider co = (SphereCollider)parent.GetComponent("SphereCollider");
                if (co.radius > Vector3.Distance(parent.transform.position, transform.position))
                {
                    Destroy(this.gameObject);
                    return;
                }
            }
        }
        
        enemys = new ArrayList();
        
        if(isSlaveAttack)
        {
            // This runs after a spawner has set attack following Instantiate, so the named unit's
            // attack overrides it.
            GameObject g = GameObject.Find("Slave(Clone)");
            if(g != null)
            {
                health h = (health)g.GetComponent("health");
                if(h != null)
                {
                    attack = h.attack;
                }
            }
        }
        
        if(phaseSounds.Length >= 1 && phaseSounds[0] != null && phaseSounds[0].clip != null)
        {
            audio.clip = phaseSounds[0].clip;
            SoundUtility.PlaySoundByCurrentSEVolume(audio, phaseSounds[0].volumeRate);
        }
    }
	
	// Update is called once per frame
	void Update ()
	{
		timer += Time.deltaTime;
		PhaseShift ();
		if(timer > phaseTime[phaseTime.Length-1])
		{
			Destroy(this.gameObject);
			return;
		}
        DamageReset();
		ShootTypeMove ();
    }
	
	//////////////////
	//フェイズ制御
	private void PhaseShift()
	{
		// Advances at most one phase per frame and plays the new phase's sound if one is set.
		if(timer > phaseTime[phase])
		{
			phase++;
            if (phaseSounds.Length > phase && phaseSounds[phase] != null && phaseSounds[phase].clip != null)
            {
                audio.clip = phaseSounds[phase].clip;
                SoundUtility.PlaySoundByCurrentSEVolume(audio, phaseSounds[phase].volumeRate);
            }
        }
    }
    
    private void DamageReset()
    {
        switch (damageType)
        {
            case DamageType.Default:
                
                break;
            case DamageType.Endless:
                // Forgetting hit units every resetTime seconds lets the same unit be damaged
                // again; the timer only runs while something has been hit.
                if (enemys.Count > 0)
                {
                    resetTimer += Time.deltaTime;
                    if (resetTimer > resetTime)
                    {
                        resetTimer = 0.0f;
                        enemys.Clear();
                    }
                }
                break;
        }
    }
	
	//////////////////
	//弾道処理
	private void ShootTypeMove()
	{
		switch (shootType)	
		{
		case ShootType.Linear:
			transform.position += (transform.forward * direction[phase % direction.Length].z
                + transform.up * direction[phase % direction.Length].y
                + transform.right * direction[phase % direction.Length].x) * flyspeed[phase % flyspeed.Length] * Time.deltaTime;
			break;
		}
	}
	
	//////////////////
	//何かに当たった時
	private void OnTriggerEnter(Collider other)
	{
        //バリア削除判定
        if (isFieldCancel && other.gameObject.CompareTag("Field"))
        {
            Destroy(gameObject);
            return;
        }
        else if(other.gameObject.CompareTag("MagicCancel") && this.team != 1 && isShot == true)
        {
            Destroy(gameObject);
            return;
        }

		health hp = (health)other.gameObject.GetComponent("health");
		team tm = (team)other.gameObject.GetComponent("team");

		// Only objects with both health and team components can be damaged, and negative team
		// numbers are never hit.
		if(hp && tm)
		{
			if(tm.teamnumber != team && tm.teamnumber >= 0)
			{
				if (enemys == null)
				{
					enemys = new ArrayList();
				}
				else
				{
					if (enemys.Count > 0)
					{
						// A unit already in enemys is skipped, so one shot damages it once until
						// the list is cleared.
						foreach (health h in enemys)
						{
							if (h == hp)
								return;
						}
					}
				}
				enemys.Add(hp);

                int damage = DamageLogic.GetDamage(this.attack, hp.defense);
                SetDamage(hp, damage);
                
                if(creater != null)
                {
                    // The creator's AudioSource is stopped and restarted with the hit clip, so
                    // rapid hits cut off the previous sound.
                    if (creater.audio != null && hitAudio != null)
                    {
                        creater.audio.clip = hitAudio;
                        creater.audio.Stop();
                        SoundUtility.PlaySoundByCurrentSEVolume(creater.audio, hitAudioVolumeRate);
                    }
                }
                else
                {
                    // Without a creator, a new standalone object with the added components plays
                    // the hit clip.
                    GameObject se_obj = new GameObject("se_obj");
                    se_obj.AddComponent("AudioSource");
                    se_obj.AddComponent("SelfDestroyController");
                    se_obj.AddComponent("PlaySEOnAwake");
                    se_obj.audio.rolloffMode = AudioRolloffMode.Linear;
                    se_obj.audio.clip = hitAudio;
                    SoundUtility.PlaySoundByCurrentSEVolume(se_obj.audio, hitAudioVolumeRate);
                }
            }
		}
    }

    public void SetDamage(health hl, int damage)
    {
        hl.SetDamage(damage);
        // With isLimmitHit the shot is destroyed once it has damaged hitCount units; with 3, on
        // the third hit.
        if (isLimmitHit)
        {
            hitCounter++;
            if (hitCounter >= hitCount)
            {
                Destroy(gameObject);
            }
        }
    }

    public void SetCreater(GameObject go)
    {
        creater = go;
        // The creator is also handed to a PositionOverwriteController when one is attached.
        PositionOverwriteController po = (PositionOverwriteController)GetComponent("PositionOverwriteController");
        if(po != null)
        {
            po.SetTarget(go);
        }
    }
}
