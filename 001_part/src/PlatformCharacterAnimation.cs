/*
 * Drives a character's legacy Animation component from a small state machine. Other code calls the
 * Did methods to put the character into an action state. Each frame, Update asks CheckState for
 * the current state and then cross-fades the matching clip, setting its wrap mode or speed.
 * CheckState keeps action states as they are, except that Jumping becomes Falling once the
 * character moves downward; otherwise it derives Idle, Walking, Running or SystemRunning from the
 * motor's input. Within this class, action states end only through another Did call, such as
 * DidLand, which resets to Idle. The timeout getters report clip durations so callers can time how
 * long to stay in a state.
 */
using UnityEngine;

/// <summary>
/// Both required components are looked up in Awake, and CheckState and Update read them every
/// frame.
/// </summary>
[System.Serializable] [RequireComponent(typeof(CharacterController))] [RequireComponent(typeof(PlatformCharacterMotor))]
public class PlatformCharacterAnimation : MonoBehaviour {
	/// <summary>
	/// When unassigned, Update still advances the state but plays nothing; the timeout getters
	/// index it directly.
	/// </summary>
	public Animation  _Animation;
	/// <summary>
	/// Each clip is looked up in _Animation by its name, so it must be present there under that
	/// name.
	/// </summary>
	public AnimationClip idleAnimation;
	public AnimationClip piyoAnimation;
	public AnimationClip kickbackAnimation;
	public AnimationClip walkAnimation;
	public AnimationClip runAnimation;
	public AnimationClip jumpPoseAnimation;
	public AnimationClip createSlaveAnimation;
	public AnimationClip catchingAnimation;
	public AnimationClip attackAnimation;
	public AnimationClip fire4Animation;
	public AnimationClip chargeAnimation;
	public AnimationClip throwingAnimation;
	public AnimationClip deadAnimation;
	public AnimationClip vacuumAnimation;
	public AnimationClip spell1Animation;
	public AnimationClip spell2Animation;
	public AnimationClip spell3Animation;
	public AnimationClip spell4Animation;
	public AnimationClip spell5Animation;
	public AnimationClip spell6Animation;
	public AnimationClip spell7Animation;
	public AnimationClip spell8Animation;

	/// <summary>
	/// Walk, run and charge values are upper limits for clip speed taken from velocity. The land
	/// value is applied negated. The spell values take effect only when the matching spell timeout
	/// getter runs.
	/// </summary>
	private	float walkMaxAnimationSpeed = 1.5f;
	private	float runMaxAnimationSpeed = 2.2f;
	private	float jumpAnimationSpeed = 1.15f;
	private	float landAnimationSpeed = 1f;
	private	float chargeAnimationSpeed = 1f;
	private	float vacuumAnimationSpeed = 2f;
	private	float spell1AnimationSpeed = 0.5f;
	private	float spell2AnimationSpeed = 0.5f;
	private	float spell3AnimationSpeed = 0.7f;
	private	float spell4AnimationSpeed = 0.5f;
	private	float spell5AnimationSpeed = 0.5f;
	private	float spell6AnimationSpeed = 0.5f;
	private	float spell7AnimationSpeed = 0.5f;
	private	float spell8AnimationSpeed = 0.5f;
	
	private	PlatformCharacterMotor	characterMotor;
	private	CharacterController	characterController;
	/// <summary>
	/// Starts at the enum's default member. It is written by the Did methods and by Update, which
	/// stores back whatever CheckState returns.
	/// </summary>
	private PlatformCharacterAnimationState state;
	
	public void Awake() {
		characterController = GetComponent(typeof(CharacterController)) as CharacterController;
		characterMotor = GetComponent(typeof(PlatformCharacterMotor)) as PlatformCharacterMotor;
	}

	/// <summary>
	/// Returns the clip's stored length in seconds, regardless of its current playback speed.
	/// </summary>
	public virtual float getCreateSlaveTimeout() {
		return _Animation[createSlaveAnimation.name].length;
	}

	public virtual float getCatchTimeout() {
		return _Animation[catchingAnimation.name].length;
	}

	public virtual float getAttackTimeout() {
		return _Animation[attackAnimation.name].length;
	}

	public virtual float getFire4Timeout() {
		return _Animation[fire4Animation.name].length;	
	}

	public virtual float getThrowingTimeout() {
		return _Animation[throwingAnimation.name].length;
	}

	public virtual float getDeadTimeout() {
		return _Animation[deadAnimation.name].length;
	}

	/// <summary>
	/// Sets the slowed speed and returns the real-time duration: a 2 s clip at 0.5 gives 2 ×
	/// (1/0.5) = 4 s. Update only sets the wrap mode for spell clips, so the slowed speed applies
	/// once this getter has been called.
	/// </summary>
	public virtual float getSpell1Timeout() {
		_Animation[spell1Animation.name].speed = spell1AnimationSpeed;
		return _Animation[spell1Animation.name].length*(1.0f/spell1AnimationSpeed);
	}

	public virtual float getSpell2Timeout() {
		_Animation[spell2Animation.name].speed = spell2AnimationSpeed;
		return _Animation[spell2Animation.name].length*(1.0f/spell2AnimationSpeed);
	}

	/// <summary>
	/// With speed 0.7, a 1 s clip reports about 1.43 s.
	/// </summary>
	public virtual float getSpell3Timeout() {
		_Animation[spell3Animation.name].speed = spell3AnimationSpeed;
		return _Animation[spell3Animation.name].length*(1.0f/spell3AnimationSpeed);
	}

	public virtual float getSpell4Timeout() {
		_Animation[spell4Animation.name].speed = spell4AnimationSpeed;
		return _Animation[spell4Animation.name].length*(1.0f/spell4AnimationSpeed);
	}

	public virtual float getSpell5Timeout() {
		_Animation[spell5Animation.name].speed = spell5AnimationSpeed;
		return _Animation[spell5Animation.name].length*(1.0f/spell5AnimationSpeed);
	}

	public virtual float getSpell6Timeout() {
		_Animation[spell6Animation.name].speed = spell6AnimationSpeed;
		return _Animation[spell6Animation.name].length*(1.0f/spell6AnimationSpeed);
	}

	public virtual float getSpell7Timeout() {
		_Animation[spell7Animation.name].speed = spell7AnimationSpeed;
		return _Animation[spell7Animation.name].length*(1.0f/spell7AnimationSpeed);
	}

	public virtual float getSpell8Timeout() {
		_Animation[spell8Animation.name].speed = spell8AnimationSpeed;
		return _Animation[spell8Animation.name].length*(1.0f/spell8AnimationSpeed);
	}

	/// <summary>
	/// Held action states are checked first. Only when none applies is a locomotion state derived
	/// from input, so input never overrides an action state.
	/// </summary>
	public virtual	PlatformCharacterAnimationState  CheckState() {
		float _sqrMagnitude;

		// Upward or zero vertical velocity keeps Jumping. Any negative value switches to Falling,
		// which is then held until a Did call such as DidLand.
		if (state == PlatformCharacterAnimationState.Jumping) {
			return (characterController.velocity.y >= 0) ? state : PlatformCharacterAnimationState.Falling;
		} else if (state == PlatformCharacterAnimationState.Piyo) {
			return state;
		} else if (state == PlatformCharacterAnimationState.Kickback) {
			return state;
		} else if (state == PlatformCharacterAnimationState.Falling) {
			return state;
		} else if (state == PlatformCharacterAnimationState.CreateSlave) {
			return state;
		} else if (state == PlatformCharacterAnimationState.Catch) {
			return state;
		} else if (state == PlatformCharacterAnimationState.Attack) {
			return state;
		} else if (state == PlatformCharacterAnimationState.Fire4) {
			return state;
		} else if (state == PlatformCharacterAnimationState.Charge) {
			return state;
		} else if (state == PlatformCharacterAnimationState.Vacuum) {
			return state;
		} else if (state == PlatformCharacterAnimationState.Throwing || state == PlatformCharacterAnimationState.ThrowOut) {
			return state;
		} else if (state == PlatformCharacterAnimationState.Spell1) {
			return state;
		} else if (state == PlatformCharacterAnimationState.Spell2) {
			return state;
		} else if (state == PlatformCharacterAnimationState.Spell3) {
			return state;
		} else if (state == PlatformCharacterAnimationState.Spell4) {
			return state;
		} else if (state == PlatformCharacterAnimationState.Spell5) {
			return state;
		} else if (state == PlatformCharacterAnimationState.Spell6) {
			return state;
		} else if (state == PlatformCharacterAnimationState.Spell7) {
			return state;
		} else if (state == PlatformCharacterAnimationState.Spell8) {
			return state;
		} else if (state == PlatformCharacterAnimationState.Dead) {
			return state;
		}

		// The motor's system run flag wins over the player's move input.
		if (characterMotor.systemInputRun) {
			return	PlatformCharacterAnimationState.SystemRunning;
		}

		_sqrMagnitude = characterMotor.inputMove.sqrMagnitude;
		// A squared magnitude under 0.1 means an input length under about 0.316. For example, a
		// stick at (0.2, 0.2) gives 0.08 and counts as Idle.
		if (_sqrMagnitude < 0.1f) {
			return PlatformCharacterAnimationState.Idle;
		}
		// Any nonzero run input picks Running; otherwise the character is Walking.
		return (characterMotor.inputRun != 0) ? PlatformCharacterAnimationState.Running : PlatformCharacterAnimationState.Walking;
	}

	/// <summary>
	/// Each Did method only records the state. The animation changes on the next Update.
	/// </summary>
	public virtual void DidPiyo() {
		state = PlatformCharacterAnimationState.Piyo;
	}

	public virtual void DidKickback() {
		state = PlatformCharacterAnimationState.Kickback;
	}

	public virtual void DidJump() {
		state = PlatformCharacterAnimationState.Jumping;
	}
	
	public virtual void DidCreateSlave() {
		state = PlatformCharacterAnimationState.CreateSlave;
	}

	public virtual void DidCatch() {
		state = PlatformCharacterAnimationState.Catch;
	}

	public virtual void DidAttack() {
		state = PlatformCharacterAnimationState.Attack;
	}

	public virtual void DidFire4() {
		state = PlatformCharacterAnimationState.Fire4;
	}

	/// <summary>
	/// Idle is not a held state, so the next CheckState derives Idle, Walking or Running again from
	/// input.
	/// </summary>
	public virtual void DidLand() {
		state = PlatformCharacterAnimationState.Idle;
	}

	public virtual void DidCharge() {
		state = PlatformCharacterAnimationState.Charge;
	}

	public virtual void DidVacuum() {
		state = PlatformCharacterAnimationState.Vacuum;
	}

	public virtual void DidThrowing() {
		state = PlatformCharacterAnimationState.Throwing;
	}

	public virtual void DidThrowOut() {
		state = PlatformCharacterAnimationState.ThrowOut;
	}

	public virtual void DidDead() {
		state = PlatformCharacterAnimationState.Dead;
	}

	public virtual void	DidSpell1() {
		state = PlatformCharacterAnimationState.Spell1;
	}

	public virtual void	DidSpell2() {
		state = PlatformCharacterAnimationState.Spell2;
	}

	public virtual void	DidSpell3() {
		state = PlatformCharacterAnimationState.Spell3;
	}

	public virtual void	DidSpell4() {
		state = PlatformCharacterAnimationState.Spell4;
	}

	public virtual void	DidSpell5() {
		state = PlatformCharacterAnimationState.Spell5;
	}

	public virtual void	DidSpell6() {
		state = PlatformCharacterAnimationState.Spell6;
	}

	public virtual void	DidSpell7() {
		state = PlatformCharacterAnimationState.Spell7;
	}

	public virtual void	DidSpell8() {
		state = PlatformCharacterAnimationState.Spell8;
	}

	public virtual void Update() {
		// Writing the result back is what makes the Jumping-to-Falling switch persist across
		// frames.
		state = CheckState();

		if (_Animation) {
			switch (state) {
			case		PlatformCharacterAnimationState.Falling:
				// Falling reuses the jump pose clip at negative speed, so it plays in reverse.
				// ClampForever holds the pose instead of letting the clip stop.
				_Animation[jumpPoseAnimation.name].speed = -landAnimationSpeed;
				_Animation[jumpPoseAnimation.name].wrapMode = WrapMode.ClampForever;
				_Animation.CrossFade(jumpPoseAnimation.name);
				break;
			
			case		PlatformCharacterAnimationState.Jumping:
				_Animation[jumpPoseAnimation.name].speed = jumpAnimationSpeed;
				_Animation[jumpPoseAnimation.name].wrapMode = WrapMode.ClampForever;
				_Animation.CrossFade(jumpPoseAnimation.name);
				break;
			
			case		PlatformCharacterAnimationState.CreateSlave:
				// The state stays after this Once clip ends, so CrossFade is issued every frame
				// until another Did call.
				_Animation[createSlaveAnimation.name].wrapMode = WrapMode.Once;
				_Animation.CrossFade(createSlaveAnimation.name, 0.1f);
				break;
			
			case		PlatformCharacterAnimationState.Catch:
				_Animation[catchingAnimation.name].wrapMode = WrapMode.Once;
				_Animation.CrossFade(catchingAnimation.name, 0.1f);
				break;
			
			case		PlatformCharacterAnimationState.Charge:
				// Speed follows velocity magnitude, capped at 1: a velocity of 0.4 plays at 0.4,
				// and a velocity of 3 plays at 1.
				_Animation[chargeAnimation.name].speed = Mathf.Clamp(characterController.velocity.magnitude, 0, chargeAnimationSpeed);
				_Animation.CrossFade(chargeAnimation.name, 0.1f);
				break;
		
			case		PlatformCharacterAnimationState.Vacuum:
				// Vacuum loops and uses a longer 0.3 s fade than the other action clips.
				_Animation[vacuumAnimation.name].wrapMode = WrapMode.Loop;
				_Animation.CrossFade(vacuumAnimation.name, 0.3f);
				break;
			
			case		PlatformCharacterAnimationState.Throwing:
			// Throwing and ThrowOut share one clip and play identically here.
			case		PlatformCharacterAnimationState.ThrowOut:
				_Animation[throwingAnimation.name].wrapMode = WrapMode.Once;
				_Animation.CrossFade(throwingAnimation.name, 0.1f);
				break;
			
			case		PlatformCharacterAnimationState.Attack:
				_Animation[attackAnimation.name].wrapMode = WrapMode.Once;
				_Animation.CrossFade(attackAnimation.name, 0.1f);
				break;
			
			case		PlatformCharacterAnimationState.Fire4:
				_Animation[fire4Animation.name].wrapMode = WrapMode.Once;
				_Animation.CrossFade(fire4Animation.name, 0.1f);
				break;
			
			case		PlatformCharacterAnimationState.Idle:
				_Animation.CrossFade(idleAnimation.name);
				break;
			
			case		PlatformCharacterAnimationState.Kickback:
				// ClampForever keeps the kickback pose at its end while the state is held.
				_Animation[kickbackAnimation.name].wrapMode = WrapMode.ClampForever;
				_Animation.CrossFade(kickbackAnimation.name, 0.1f);
				break;
			
			case		PlatformCharacterAnimationState.Piyo:
				_Animation.CrossFade(piyoAnimation.name);
				break;
			
			case		PlatformCharacterAnimationState.Running:
				// Running is chosen from input, not velocity. When blocked at zero velocity, the
				// clip speed is 0 and the run pose freezes. A velocity of 5 is capped at 2.2.
				_Animation[runAnimation.name].speed = Mathf.Clamp(characterController.velocity.magnitude, 0, runMaxAnimationSpeed);
				_Animation.CrossFade(runAnimation.name);
				break;
			
			case		PlatformCharacterAnimationState.SystemRunning:
				// No speed is set here, so the run clip keeps the speed it last had, for example
				// from the Running case.
				_Animation.CrossFade(runAnimation.name);
				break;
				
			case		PlatformCharacterAnimationState.Walking:
				// Same clamp as running, with a cap of 1.5: a velocity of 0.9 plays at 0.9, and a
				// velocity of 4 plays at 1.5.
				_Animation[walkAnimation.name].speed = Mathf.Clamp(characterController.velocity.magnitude, 0, walkMaxAnimationSpeed);
				_Animation.CrossFade(walkAnimation.name);
				break;
			
			case		PlatformCharacterAnimationState.Spell1:
				// Only the wrap mode is set for spells. Their playback speed comes from the
				// matching spell timeout getter.
				_Animation[spell1Animation.name].wrapMode = WrapMode.Once;
				_Animation.CrossFade(spell1Animation.name, 0.1f);
				break;

			case		PlatformCharacterAnimationState.Spell2:
				_Animation[spell2Animation.name].wrapMode = WrapMode.Once;
				_Animation.CrossFade(spell2Animation.name, 0.1f);
				break;

			case		PlatformCharacterAnimationState.Spell3:
				_Animation[spell3Animation.name].wrapMode = WrapMode.Once;
				_Animation.CrossFade(spell3Animation.name, 0.1f);
				break;

			case		PlatformCharacterAnimationState.Spell4:
				_Animation[spell4Animation.name].wrapMode = WrapMode.Once;
				_Animation.CrossFade(spell4Animation.name, 0.1f);
				break;

			case		PlatformCharacterAnimationState.Spell5:
				_Animation[spell5Animation.name].wrapMode = WrapMode.Once;
				_Animation.CrossFade(spell5Animation.name, 0.1f);
				break;

			case		PlatformCharacterAnimationState.Spell6:
				_Animation[spell6Animation.name].wrapMode = WrapMode.Once;
				_Animation.CrossFade(spell6Animation.name, 0.1f);
				break;

			case		PlatformCharacterAnimationState.Spell7:
				_Animation[spell7Animation.name].wrapMode = WrapMode.Once;
				_Animation.CrossFade(spell7Animation.name, 0.1f);
				break;

			case		PlatformCharacterAnimationState.Spell8:
				_Animation[spell8Animation.name].wrapMode = WrapMode.Once;
				_Animation.CrossFade(spell8Animation.name, 0.1f);
				break;

			case		PlatformCharacterAnimationState.Dead:
				// The dead clip holds its final pose for as long as the state stays Dead.
				_Animation[deadAnimation.name].wrapMode = WrapMode.ClampForever;
				_Animation.CrossFade(deadAnimation.name, 0.1f);
				break;
			}
		}
	}

	public	virtual	void	Main() {}
}
