//Health.cs
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class health : MonoBehaviour
{
	/// <summary>
	/// Describes one object to show when the unit dies: the prefab, an optional message sent to it
	/// with the dead unit as argument, and an optional frame delay before a pre-made copy is
	/// hidden.
	/// </summary>
	[System.Serializable]
	public class EndObjectInformation
	{
		public GameObject endObject;
		public string callMethodAfterInstantiate;
		
		internal GameObject instantiatedObject;
		public int delayFrameToDeactivate;
		/// <summary>
		/// Frames left before the pre-made copy is deactivated. It is -1 when the copy was hidden
		/// immediately, and it keeps decreasing after reaching zero.
		/// </summary>
		internal int restFrameToDeactivate;
	}

	/// <summary>
	/// Clamped to the range 0..maxhealth in Update.
	/// </summary>
	private int currenthealth;
	public int maxhealth = 50;
	public int attack = 5;
	public int defense = 5;
	float viewdistance = 20f;
	float runspeed = 0.5f;
	float range = 1f;
    public bool isTarget = true;
	public bool invincible = false;
	bool dead = false;
    public GameObject DeadEffect;
	bool isPlayer = false;
	bool isDroped = false;
	/// <summary>
	/// Drop chance in percent, compared against Random.Range(0, 100).
	/// </summary>
	public int dropRaido = 50;
	public GameObject DropItem;
	public bool addToUnit = true;
	public int xptogive = 10;
	public GameObject EndObject;
	public List<EndObjectInformation> EndObjects = new List<EndObjectInformation>();
	/// <summary>
	/// When true and end objects exist, experience is not sent directly on death.
	/// </summary>
	public bool giveXpByEndObject = true;
	public string CallMethodForEndObjectAfterInstantiate;
	public AudioClip EndSound;
	public float EndSoundVolume = 1f;
	
	public bool InstantiateEndObjectsInAdvance = false;
	public bool destroySelfWhenDead = false;
	
	AI ai;

	public bool isDamageInterval = false;
	/// <summary>
	/// True during the short invulnerability after a hit, when isDamageInterval is on.
	/// </summary>
	bool dInvincible = false;
	public float damageInterval = 1f;
	float damageIntervalTimer = 0f;
	float renderIntervalTimer = 0f;
	float renderInterval = 0.1f;
	bool isRenderInterval = false;

	/// <summary>
	/// Static, so the player lookup is shared by all health instances and found only once.
	/// </summary>
	static GameObject player;
	Renderer renderers;
	private PlayerStatusBridge playerStatusBridge;
	
	private static int plusDropRatioWhenEasyMode = 35;
	
	void Awake()
	{
		currenthealth = maxhealth;
		// The single EndObject field is folded into the EndObjects list and then cleared, so it is
		// added only once.
		if (EndObject != null)
		{
			EndObjectInformation endObjInfo = new EndObjectInformation();
			endObjInfo.endObject = EndObject;
			endObjInfo.callMethodAfterInstantiate = CallMethodForEndObjectAfterInstantiate;
			EndObjects.Add(endObjInfo);
			EndObject = null;
		}
	}

	IEnumerator Start()
	{
		renderers = GetComponentInChildren<Renderer>();
		ai = (AI)GetComponent("AI");
		currenthealth = maxhealth;
		if( InstantiateEndObjectsInAdvance && EndObjects != null && EndObjects.Count > 0)
		{
			foreach(EndObjectInformation endObj in EndObjects)
			{
				// Pre-made copies are placed far away so they are not seen before being hidden.
				GameObject go = (GameObject)Instantiate(endObj.endObject, new Vector3(-999999, -999999, -999999), gameObject.transform.rotation);
				endObj.instantiatedObject = go;
				// A delay of 0 or less hides the copy immediately and sets its counter to -1, so
				// Update's zero check never fires for it.
				if(endObj.delayFrameToDeactivate <= 0)
				{
					go.SetActiveRecursively(false);
					endObj.restFrameToDeactivate = -1;
				}
				else
				{
					endObj.restFrameToDeactivate = endObj.delayFrameToDeactivate;
				}
			}
		}
		if(GetComponent("PlayerController") != null) isPlayer = true;
		
		if( player == null)
		{
			player = GameObject.Find("Player");
		}
		if( player != null )
		{
			playerStatusBridge = player.GetComponent<PlayerStatusBridge>();
		}
		
		// Registration is retried once per second until AddUnit succeeds.
		while(addToUnit && !AddUnit())
		{
			yield return new WaitForSeconds(1);
		}
	}
	
	public bool AddUnit()
	{
		// An object named "Persona" is never registered, so with addToUnit set, Start retries
		// forever.
		if(gameObject.name == "Persona") return false;
		GameObject stageCommon = GameObject.Find("StageCommon");
		UnitlistManager unitlist = stageCommon == null ? null : (UnitlistManager)stageCommon.GetComponent("UnitlistManager");
		if(unitlist != null)
		{
			unitlist.AddUnit(transform);
			return true;
		}
		return false;
	}

	public void SetDamage(int damage)
	{
		if(!invincible && !dInvincible && damage > 0)
		{
			// On easy level, the player takes 80% damage rounded half up. For example, 7 becomes
			// 5.6 + 0.5 = 6.1, which truncates to 6.
			if(gameObject.name == "Player" && playerStatusBridge.GetPlayLevel() == PlayerStatusBridge.LEVEL_EASY)
			{
				damage = (int)(damage * 0.8f + 0.5f);
			}
			currenthealth -= damage;
			if(currenthealth < 0)
			{
				currenthealth = 0;
			}
			// Starts the invulnerability window that Update counts down and shows by blinking.
			if(isDamageInterval)
			{
				dInvincible = true;
				damageIntervalTimer = 0;
			}
		}
	}

	public int GetMaxhealth()
	{
		return maxhealth;
	}
	
	public int GetCurrenthealth()
	{
		return currenthealth;
	}

	public void initHealth(int chp)
	{
		currenthealth = chp;
		maxhealth = chp;
	}

	public void SetCurrenthealth(int chp)
	{
		currenthealth = chp;
	}

	/// <summary>
	/// Current health as a fraction of maximum, for example 25 of 50 gives 0.5.
	/// </summary>
	public float GetHpRate()
	{
		return currenthealth/(maxhealth*1.0f);
	}

	public void SetInvincible(bool flag)
	{
		invincible = flag;
	}

	/// <summary>
	/// Sets maximum and current hp together. Each value is read as text and parsed, so a
	/// non-numeric entry throws.
	/// </summary>
	public void InitParams(Hashtable param)
	{
		if(param["hp"] != null)
		{
			maxhealth  = int.Parse(param["hp"].ToString());
			currenthealth  = int.Parse(param["hp"].ToString());
		}

		if(param["attack"] != null)
		{
			attack = int.Parse(param["attack"].ToString());
		}

		if(param["defense"] != null)
		{
			defense = int.Parse(param["defense"].ToString());
		}

		if(param["viewdistance"] != null)
		{
			viewdistance = float.Parse(param["viewdistance"].ToString());
			if(ai)
			{
				ai.SetViewDistance(viewdistance);
			}
		}

		if(param["runspeed"] != null)
		{
			runspeed = float.Parse(param["runspeed"].ToString());
			if(ai)
			{
				ai.SetRunSpeed(runspeed);
			}
		}

		if(param["range"] != null)
		{
			range = float.Parse(param["range"].ToString());
			if(ai)
			{
				ai.SetRange(range);
			}
		}
	}

	/// <summary>
	/// Same keys as InitParams, except that "hp" changes only current health and leaves maxhealth
	/// alone.
	/// </summary>
	public void SetParams(Hashtable param)
	{
		if(param["hp"] != null)
		{
			currenthealth  = int.Parse(param["hp"].ToString());
		}

		if(param["attack"] != null)
		{
			attack = int.Parse(param["attack"].ToString());
		}

		if(param["defense"] != null)
		{
			defense = int.Parse(param["defense"].ToString());
		}

		if(param["viewdistance"] != null)
		{
			viewdistance = float.Parse(param["viewdistance"].ToString());
			if(ai)
			{
				ai.SetViewDistance(viewdistance);
			}
		}

		if(param["runspeed"] != null)
		{
			runspeed = float.Parse(param["runspeed"].ToString());
			if(ai)
			{
				ai.SetRunSpeed(runspeed);
			}
		}

		if(param["range"] != null)
		{
			range = float.Parse(param["range"].ToString());
			if(ai)
			{
				ai.SetRange(range);
			}
		}
	}

	public void Test()
	{
		Debug.Log("ktkr");
	}

	public bool isDead()
	{
		return currenthealth == 0;
	}

	void Update()
	{

		// dead is set further down in this method, so the AI and self-destroy react on the frame
		// after health reaches zero.
		if(dead)
		{
			if(ai)
			{
				ai.SetDead(true);
			}
			if(destroySelfWhenDead)
			{
				Destroy(gameObject);
			}
		}
		
		if(InstantiateEndObjectsInAdvance && EndObjects != null && EndObjects.Count > 0)
		{
			foreach(EndObjectInformation endObj in EndObjects)
			{
				// With delayFrameToDeactivate 3, the counter reads 3, 2 and 1 on the first three
				// Updates, and the copy is hidden on the fourth.
				if(endObj.restFrameToDeactivate == 0)
				{
					endObj.instantiatedObject.SetActiveRecursively(false);
				}
				endObj.restFrameToDeactivate--;
			}
		}


		if(dInvincible)
		{
			damageIntervalTimer += Time.deltaTime;
			renderIntervalTimer += Time.deltaTime;
			// The renderer toggles every 0.1 s while invulnerable and is forced back on when the
			// window ends.
			if(renderIntervalTimer > renderInterval)
			{
				isRenderInterval = !isRenderInterval;
				renderIntervalTimer = 0;
				renderers.enabled = !renderers.enabled;
			}
			if(damageIntervalTimer > damageInterval)
			{
				dInvincible = false;
				renderers.enabled = true;
			}
		}

		if(currenthealth >= maxhealth)
		{
			currenthealth = maxhealth;
		}

		if(currenthealth <= 0)
		{
			// An invincible unit at zero health is not marked dead.
			if(invincible)
			{
				dead = false;
			}
			else
			{
				dead = true;
			}
			currenthealth = 0;
		}

		if(isPlayer)
		{
			// The player's hp is pushed to its own components every frame via the "SetHp" message.
			Hashtable ht = new Hashtable();
			ht["currenthealth"] = currenthealth;
			ht["maxhealth"] = maxhealth;
			SendMessage("SetHp", ht);

		}
	}

	void OnDestroy()
	{
		// Death rewards run only when the unit is destroyed at zero health and the player exists.
		if(currenthealth <= 0 && player != null)
		{
			// With no end objects, experience is always given directly.
			if( EndObjects == null || EndObjects.Count == 0 )
			{
				if(giveXpByEndObject)
				{
					giveXpByEndObject = false;
				}
			}
			if(xptogive > 0 && !giveXpByEndObject)
			{
				player.SendMessage("AddExp", (float)xptogive);
				
				xptogive = 0;
			}
			if(!isDroped)
			{
				isDroped = true;
				// Easy level adds 35 points to the drop chance: dropRaido 50 becomes 85, so the
				// values 0..84 out of 0..99 give an 85% drop chance.
				int currentRatio = playerStatusBridge.GetPlayLevel() == PlayerStatusBridge.LEVEL_EASY ? dropRaido + plusDropRatioWhenEasyMode : dropRaido;
				if ( UnityEngine.Random.Range( 0, 100 ) < currentRatio && DropItem != null )
				{
					GameObject item = (GameObject)Instantiate(DropItem, gameObject.transform.position, gameObject.transform.rotation);
				}
				
				if(DeadEffect != null)
				{
					GameObject eff = (GameObject)Instantiate(DeadEffect, gameObject.transform.position, gameObject.transform.rotation);
					eff.name = "death";
				}
			}
			
			if(EndObjects != null && EndObjects.Count > 0)
			{
				foreach(EndObjectInformation endObj in EndObjects)
				{
					if(endObj.instantiatedObject == null)
					{
						GameObject go = (GameObject)Instantiate(endObj.endObject, gameObject.transform.position, gameObject.transform.rotation);
						endObj.instantiatedObject = go;
					}
					else
					{
						endObj.instantiatedObject.transform.position = gameObject.transform.position;
						endObj.instantiatedObject.transform.rotation = gameObject.transform.rotation;
						endObj.instantiatedObject.SetActiveRecursively(true);
					}
					
					if(!string.IsNullOrEmpty(endObj.callMethodAfterInstantiate) )
					{
						// The dead unit is passed along, so a receiver can copy its experience
						// through SetXPtoGiveFromOtherGameObject.
						endObj.instantiatedObject.SendMessage(endObj.callMethodAfterInstantiate, gameObject);
					}
					
				}
			}
			else
			{
				giveXpByEndObject = false;
			}
			
			if(EndSound != null)
			{
				SoundUtility.PlaySoundAtPositionByCurrentSEVolume(EndSound, transform.position, EndSoundVolume);
			}
		}
		if(addToUnit)
		{
			RemoveUnit();
		}
	}
	
	public void RemoveUnit()
	{
		GameObject sc = GameObject.Find("StageCommon");
		if(sc != null)
		{
			UnitlistManager unitlist = (UnitlistManager)sc.GetComponent("UnitlistManager");
			if(unitlist != null)
			{
				unitlist.RemoveUnit(transform);
			}
		}
	}
	
	/// <summary>
	/// Copies the experience reward of another unit's health. It does nothing when the object or
	/// its health is missing.
	/// </summary>
	public void SetXPtoGiveFromOtherGameObject(GameObject obj)
	{
		if(obj == null)
		{
			return;
		}
		health owner_health = obj.GetComponent<health>();
		if(owner_health == null)
		{
			return;
		}
		xptogive = owner_health.xptogive;
	}
}
