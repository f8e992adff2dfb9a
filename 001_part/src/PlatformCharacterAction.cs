/*
 * Moves a CharacterController-driven character each physics step from the input fields and picks
 * its animation each frame from one shared state value. FixedUpdate runs in a fixed order: record
 * jump presses, turn input into a camera-relative direction and a smoothed speed, apply gravity,
 * start jumps, advance the four timed actions, follow the platform stood on, then move, turn and
 * detect landing. The Did* and Reset* methods write the state and each action's timing record.
 * Update reads the state through CheckState and cross-fades the matching clip. Falling and the
 * action states persist until DidLand sets the state back to Idle.
 */
using System;
using UnityEngine;

/// <summary>
/// Awake fetches the CharacterController with GetComponent, and this attribute makes sure one is
/// present.
/// </summary>
[RequireComponent (typeof (CharacterController))]

[System.Serializable]
public class PlatformCharacterAction : MonoBehaviour {

	/// <summary>
	/// The class reads these fields every step but only ever clears inputMove and inputJump, when
	/// canControl is false; inputMove.x maps to the camera's right and inputMove.z to its forward.
	/// </summary>
	[HideInInspector]public Vector3 inputMove;
    /// <summary>
    /// Any nonzero value means running, both for the target speed and for the animation state.
    /// </summary>
    [HideInInspector]public float inputRun;
    [HideInInspector]public bool inputJump;
    [HideInInspector]public bool inputCreateSlave;
    [HideInInspector]public bool inputCatch;
    [HideInInspector]public bool inputAttack;
    [HideInInspector]public bool inputFire4;

	public Animation _Animation;
	public AnimationClip idleAnimation;
	public AnimationClip walkAnimation;
	public AnimationClip runAnimation;
	public AnimationClip jumpPoseAnimation;
    public AnimationClip createSlaveAnimation;
    public AnimationClip catchingAnimation;
    public AnimationClip attackAnimation;
    public AnimationClip fire4Animation;
    /// <summary>
    /// These cap the clip playback speed, which Update sets from the controller's speed in metres
    /// per second.
    /// </summary>
    public float walkMaxAnimationSpeed = 0.75f;
    public float runMaxAnimationSpeed = 1.0f;
	public float jumpAnimationSpeed = 1.15f;
	public float landAnimationSpeed = 1.0f;

	public bool canControl = true;

	/// <summary>
	/// Awake replaces these objects with new instances, so their values come from the types' own
	/// defaults rather than serialized data.
	/// </summary>
	public PlatformerControllerMovement movement;
	public PlatformerControllerJumping jump;
    public PlatformerControllerFire createSlave;
    public PlatformerControllerFire catching;
    public PlatformerControllerFire attack;
    public PlatformerControllerFire fire4;

	private PlatformCharacterMotor characterMotor;
	private CharacterController characterController;
	private PlatformCharacterAnimationStatus state;

	/// <summary>
	/// Set only by OnControllerColliderHit during Move and cleared every step before moving, so
	/// only a platform touched in the last step is followed.
	/// </summary>
	private Transform activePlatform;
	/// <summary>
	/// The character's position after the last move, stored both in the platform's local space and
	/// in world space; re-transforming the local point and comparing it with the world point gives
	/// how far the platform moved.
	/// </summary>
	private Vector3 activeLocalPlatformPoint;
	private Vector3 activeGlobalPlatformPoint;
	/// <summary>
	/// Copied into the in-air velocity when a jump starts, so the character keeps the platform's
	/// motion.
	/// </summary>
	private Vector3 lastPlatformVelocity;

	/// <summary>
	/// Reads the four clip lengths, so _Animation and all four action clips must be assigned before
	/// this runs, or it throws.
	/// </summary>
	public virtual void Awake () {

    characterController = GetComponent (typeof (CharacterController)) as CharacterController;
    movement			= new PlatformerControllerMovement ();
    jump				= new PlatformerControllerJumping ();
    createSlave			= new PlatformerControllerFire();
    createSlave.SetTimeout(getCreateSlaveTimeout());
    catching 			= new PlatformerControllerFire();
    catching.SetTimeout(getCatchTimeout());
    attack              = new PlatformerControllerFire();
    attack.SetTimeout(getAttackTimeout());
    fire4               = new PlatformerControllerFire();
    fire4.SetTimeout(getFire4Timeout());

	}

	/// <summary>
	/// The timeout is the clip length in seconds, so an action lasts about as long as its clip
	/// plays at speed 1.
	/// </summary>
	public virtual float getCreateSlaveTimeout(){
		return _Animation[createSlaveAnimation.name].length;
	}
	public virtual float getCatchTimeout(){
		return _Animation[catchingAnimation.name].length;
	}
	public virtual float getAttackTimeout(){
		return _Animation[attackAnimation.name].length;
	}
	public virtual float getFire4Timeout(){
		return _Animation[fire4Animation.name].length;
	}

	/// <summary>
	/// Jumping can turn into Falling, and Falling and the four action states are kept as they are,
	/// because only DidLand or the Did* methods leave them; every other state is chosen fresh from
	/// the input.
	/// </summary>
	public virtual PlatformCharacterAnimationStatus CheckState() {
		float horizInput;
		PlatformCharacterAnimationStatus result;
	 	if (state == PlatformCharacterAnimationStatus.Jumping) {
        // Once the controller's vertical velocity turns negative, the rising jump becomes a fall.
        result = characterController.velocity.y >= 0 ? state : PlatformCharacterAnimationStatus.Falling; }
      else if (state == PlatformCharacterAnimationStatus.Falling) {
        result = state; }
      else if (state == PlatformCharacterAnimationStatus.CreateSlave) { 
        result = state; }
      else if (state == PlatformCharacterAnimationStatus.Catch) { 
        result = state; }
      else if (state == PlatformCharacterAnimationStatus.Attack) { 
        result = state; }
      else if (state == PlatformCharacterAnimationStatus.Fire4) { 
        result = state; }
      else {
          // The threshold is on the squared length: inputMove (0.2, 0, 0.2) gives 0.08 and stays
          // Idle, while (0.3, 0, 0.3) gives 0.18 and walks.
          horizInput = inputMove.sqrMagnitude;
          result = horizInput >= 0.1f ? (inputRun == 0 ? PlatformCharacterAnimationStatus.Walking : PlatformCharacterAnimationStatus.Running) : PlatformCharacterAnimationStatus.Idle;
      }

      return result;
	}

	/// <summary>
	/// Called on landing and when a timed action ends, which returns control to the input-driven
	/// states.
	/// </summary>
	public virtual void DidLand() {
	  state = PlatformCharacterAnimationStatus.Idle;
	}

	public virtual void Update () {
    // FixedUpdate changes the state through the Did* methods, and this per-frame check only
    // refines it before a clip is chosen.
    state = CheckState();

    if (_Animation) {

      if (state == PlatformCharacterAnimationStatus.Falling) {
         // The negative speed plays the jump pose backwards, and ClampForever holds the end frame
         // instead of looping.
         _Animation[jumpPoseAnimation.name].speed = -landAnimationSpeed;
         _Animation[jumpPoseAnimation.name].wrapMode = WrapMode.ClampForever;
        _Animation.CrossFade(jumpPoseAnimation.name);
      } else if (state == PlatformCharacterAnimationStatus.Jumping) {
         _Animation[jumpPoseAnimation.name].speed = jumpAnimationSpeed;
         _Animation[jumpPoseAnimation.name].wrapMode = WrapMode.ClampForever;
        _Animation.CrossFade(jumpPoseAnimation.name);

      } else if (state == PlatformCharacterAnimationStatus.CreateSlave){
         // Once plays the action clip a single time over a short 0.1 s blend, and the action's
         // timeout ends the state.
         _Animation[createSlaveAnimation.name].wrapMode = WrapMode.Once;
         _Animation.CrossFade(createSlaveAnimation.name,0.1f);
      }else if (state == PlatformCharacterAnimationStatus.Catch){
         _Animation[catchingAnimation.name].wrapMode = WrapMode.Once;
         _Animation.CrossFade(catchingAnimation.name,0.1f);
      }else if (state == PlatformCharacterAnimationStatus.Attack){
         _Animation[attackAnimation.name].wrapMode = WrapMode.Once;
         _Animation.CrossFade(attackAnimation.name,0.1f);
      }else if (state == PlatformCharacterAnimationStatus.Fire4){
         _Animation[fire4Animation.name].wrapMode = WrapMode.Once;
         _Animation.CrossFade(fire4Animation.name,0.1f);
      }else if (state == PlatformCharacterAnimationStatus.Idle) {
        _Animation.CrossFade(idleAnimation.name);
      } else if (state == PlatformCharacterAnimationStatus.Running) {
         // A controller moving at 3 m/s gives 3 clamped to runMaxAnimationSpeed, so the clip plays
         // at 1.0.
         _Animation[runAnimation.name].speed = Mathf.Clamp (characterController.velocity.magnitude, 0.0f, runMaxAnimationSpeed);
        _Animation.CrossFade(runAnimation.name);
      } else if (state == PlatformCharacterAnimationStatus.Walking) {
         _Animation[walkAnimation.name].speed = Mathf.Clamp(characterController.velocity.magnitude, 0.0f, walkMaxAnimationSpeed);
		_Animation.CrossFade(walkAnimation.name);
      }
    }
  }


  /// <summary>
  /// Turns input into a world direction on the ground plane, then smooths speed on the ground or
  /// builds air velocity in the air.
  /// </summary>
  private void UpdateSmoothedMovementDirection () {
    Transform cameraTransform = Camera.main.transform;

    // Forward vector relative to the camera along the x-z plane   
    var forward = cameraTransform.TransformDirection(Vector3.forward);
        // Dropping the camera's pitch keeps the movement flat; a camera looking straight down
        // leaves a zero vector here, and no direction results.
        forward.y = 0;
        forward = forward.normalized;

    // Right vector relative to the camera
    // Always orthogonal to the forward vector
    var right = new Vector3(forward.z, 0, -forward.x);  

	// With control off, the zeroed input still runs the code below, so speed smooths down to zero
	// instead of stopping at once.
	if (!canControl)
		inputMove = Vector3.zero;

      // Set the new direction of the character
      movement.isMoving 	= Mathf.Abs (inputMove.x) > 0.1f || Mathf.Abs (inputMove.z) > 0.1f;  
      // Right is forward turned 90 degrees about y: forward (0,0,1) gives right (1,0,0), so
      // inputMove (1,0,0) moves along world +x.
      movement.direction= inputMove.x * right + inputMove.z * forward;

    // Grounded controls
    if (characterController.isGrounded)
    {
      // Smooth the speed based on the current target direction
      var smoothness = movement.speedSmoothing * Time.deltaTime;

      // Capping at 1 keeps an input longer than one from raising the target speed beyond walkSpeed
      // or runSpeed.
      var targetSpeed = Mathf.Min(movement.direction.magnitude, 1.0f);

      if (inputRun != 0 && canControl)
        targetSpeed *= movement.runSpeed;
      else {
        targetSpeed *= movement.walkSpeed;
      }

      // With speedSmoothing 10 and a 0.02 s step, t is 0.2, so speed closes 20 percent of the gap
      // to the target each step.
      movement.speed = Mathf.Lerp(movement.speed, targetSpeed, smoothness);

      // hangTime counts seconds since the character last touched the ground.
      movement.hangTime = 0.0f;
    }

    // Air control
    else
    {
      movement.hangTime += Time.deltaTime;
      if (movement.isMoving)
      {
        // The push goes along world x in the direction of inputMove.x's sign and adds up over
        // every airborne step until landing zeroes inAirVelocity.
        movement.inAirVelocity += new Vector3(Mathf.Sign(inputMove.x), 0, 0) * Time.deltaTime * movement.inAirControlAcceleration;
      }
    }
  }

  /// <summary>
  /// Each step, once repeatTime has passed since lastTime, an idle action starts on its input and a
  /// running one ends when its timeout has passed. For example, with a 0.8 s clip started at t =
  /// 10, it ends at the first step after t = 10.8, or later if repeatTime is longer.
  /// </summary>
  private void ApplyCreateSlave(){

    // While the action runs, lastTime is its start time, so this gate also delays the timeout
    // check.
    if (createSlave.lastTime + createSlave.repeatTime <= Time.time) { 

      if (createSlave.enabled) {  

			if (createSlave.firing ){ 
			  // If I am firing and my fire time is greater then firingtime I should end the firing mode
			  if (!(Time.time <= createSlave.lastTime + createSlave.timeout)) {
				  // The reset sets lastTime to -1, so the gate opens at once and the next press
				  // can start the action in the following step.
				  ResetCreateSlave();
				  DidLand();
			  }

			} else if (!createSlave.firing && inputCreateSlave)
			{
			   DidCreateSlave();
			}
      }
    }
  }

  /// <summary>
  /// Same start and end cycle as ApplyCreateSlave, for the catch action.
  /// </summary>
  private void ApplyCatch(){
      if (catching.lastTime + catching.repeatTime <= Time.time) { 
      if (catching.enabled) {  

      if (catching.firing ){ 
          // If I am firing and my fire time is greater then firingtime I should end the firing mode
          if (!(Time.time <= catching.lastTime + catching.timeout)) {
              ResetCatch();
              DidLand();
          }

      } else if (!catching.firing && inputCatch)
      {
        DidCatch();
      }
      }

  }
}

  /// <summary>
  /// Same start and end cycle as ApplyCreateSlave, for the attack action.
  /// </summary>
  private void ApplyAttack(){

      if (attack.lastTime + attack.repeatTime <= Time.time) { 
    if (attack.enabled) {  

      if (attack.firing ){ 
          // If I am firing and my fire time is greater then firingtime I should end the firing mode
          if (!(Time.time <= attack.lastTime + attack.timeout)) {
              ResetAttack();
              DidLand();
          }

      } else if (!attack.firing && inputAttack)
      {
        DidAttack();
      }
    }
  }
}
  /// <summary>
  /// Same start and end cycle as ApplyCreateSlave, for the fourth action.
  /// </summary>
  private void ApplyFire4(){

      if (fire4.lastTime + fire4.repeatTime <= Time.time) { 
    if (fire4.enabled) {  

      if (fire4.firing ){ 
          // If I am firing and my fire time is greater then firingtime I should end the firing mode
          if (!(Time.time <= fire4.lastTime + fire4.timeout)) {
              ResetFire4();
              DidLand();
          }

      } else if (!fire4.firing && inputFire4)
      {
        DidFire4();
      }
    }
  }
}

  /// <summary>
  /// Jumps only when grounded and a jump press is still recent, which buffers presses made just
  /// before landing.
  /// </summary>
  private void ApplyJumping () {
    // Prevent jumping too fast after each other
    if (jump.lastTime + jump.repeatTime > Time.time)
      return;

      // Jump
      if (characterController.isGrounded && jump.enabled && (!(Time.time >= jump.lastButtonTime + jump.timeout))) {
        // With a jump.timeout of 0.15 s, a press at t = 5.00 still jumps on a landing at t = 5.10
        // but not at t = 5.20.
        movement.verticalSpeed = CalculateJumpVerticalSpeed (jump.height);

        // Carry over the velocity of the platform the character stood on
        movement.inAirVelocity = lastPlatformVelocity;

        DidJump();
      }    
  }

  /// <summary>
  /// Runs before ApplyJumping, so a jump's starting speed is not overwritten by the grounded
  /// gravity value in the same step.
  /// </summary>
  private void ApplyGravity () {
    if (!canControl)
      inputJump = false;

    // reachedApex makes the message go out once per jump; DontRequireReceiver avoids an error when
    // no component handles it.
    if ((jump.jumping) && (!jump.reachedApex) && (movement.verticalSpeed <= 0.0f)) {
      jump.reachedApex = true;
      SendMessage("DidJumpReachApex", SendMessageOptions.DontRequireReceiver);
    }

    // Apply gravity
    if (characterController.isGrounded)
      movement.verticalSpeed = -movement.gravity * Time.deltaTime;
    else
      movement.verticalSpeed -= movement.gravity * Time.deltaTime;

    // Make sure we don't fall any faster than maxFallSpeed. This gives our character a terminal velocity.
    movement.verticalSpeed = Mathf.Max (movement.verticalSpeed, -movement.maxFallSpeed);
  }

  /// <summary>
  /// From v² = 2gh: a 1 m jump with gravity 20 gives sqrt(40), about 6.32 m/s.
  /// </summary>
  private float CalculateJumpVerticalSpeed (float targetJumpHeight) {
    // From the jump height and gravity we deduce the upwards speed 
    // for the character to reach at the apex.
    return Mathf.Sqrt(2 * targetJumpHeight * movement.gravity);
  }

  /// <summary>
  /// These set the state at once and record the start time that the matching Apply method later
  /// tests against its timeout.
  /// </summary>
  public virtual void DidCreateSlave() {
   state = PlatformCharacterAnimationStatus.CreateSlave;
    createSlave.firing = true;
    createSlave.lastTime = Time.time;
  }
  public virtual void DidCatch() {
   state = PlatformCharacterAnimationStatus.Catch;
    catching.firing = true;
    catching.lastTime = Time.time;
  }
  public virtual void DidAttack() {
   state = PlatformCharacterAnimationStatus.Attack;
    attack.firing = true;
    attack.lastTime = Time.time;
  }
  public virtual void DidFire4() {
   state = PlatformCharacterAnimationStatus.Fire4;
    fire4.firing = true;
    fire4.lastTime = Time.time;
  }

  /// <summary>
  /// The -1 start time makes the repeatTime gate pass on the next check.
  /// </summary>
  public virtual void ResetCreateSlave(){    
    createSlave.firing = false; 
    createSlave.lastTime = -1;
  }
  public virtual void ResetCatch(){    
    catching.firing = false; 
    catching.lastTime = -1;
  }
  public virtual void ResetAttack(){    
    attack.firing = false; 
    attack.lastTime = -1;
  }
  public virtual void ResetFire4(){    
    fire4.firing = false; 
    fire4.lastTime = -1;
  }

  /// <summary>
  /// Clearing reachedApex lets ApplyGravity send the apex message again for this jump.
  /// </summary>
  public virtual void DidJump() {
    state = PlatformCharacterAnimationStatus.Jumping;
    jump.jumping = true;
    jump.reachedApex = false;
    jump.lastTime = Time.time;
    jump.lastStartHeight = transform.position.y;
  }

  public virtual void FixedUpdate() {
    if (inputJump && canControl) {
      // Recording the press time lets ApplyJumping act on a press from a few steps earlier.
      jump.lastButtonTime = Time.time;
    }

    UpdateSmoothedMovementDirection ();

    // Apply gravity
    ApplyGravity ();

    // Apply jumping logic
    ApplyJumping ();

    // Every action runs each step, and one action ending calls DidLand, which sets Idle whatever
    // other action is running.
    ApplyCreateSlave();
    ApplyCatch();
    ApplyAttack();
    ApplyFire4();
    // Moving platform support
    if (activePlatform != null) {
      // The platform shift is applied before lastPosition is saved, so movement.velocity counts
      // only the character's own motion.
      var newGlobalPlatformPoint = activePlatform.TransformPoint (activeLocalPlatformPoint);
      var moveDistance = (newGlobalPlatformPoint - activeGlobalPlatformPoint);
      if (moveDistance != Vector3.zero) {
        transform.position = transform.position + moveDistance;
      }
      // A platform point that moved 0.1 m in a 0.02 s step gives 5 m/s.
      lastPlatformVelocity = (newGlobalPlatformPoint - activeGlobalPlatformPoint) / Time.deltaTime;

    } else {
      lastPlatformVelocity = Vector3.zero;
    }
    // Cleared before Move, because Move calls OnControllerColliderHit, which sets it again only if
    // the character still stands on a platform.
    activePlatform = null;


    // Save lastPosition for velocity calculation.
    var lastPosition = transform.position;

    // We always want the movement to be framerate independent.  Multiplying by Time.deltaTime does this.
    var currentMovementOffset = movement.direction * movement.speed + new Vector3 (0, movement.verticalSpeed, 0) + movement.inAirVelocity;
    // The sum is a velocity in m/s, so multiplying by the step time turns it into this step's
    // displacement.
    currentMovementOffset *= Time.deltaTime; 

    // Finally move the character
    movement.collisionFlags = characterController.Move (currentMovementOffset);

    // Calculate the velocity based on the current and previous position.  
    // This means our velocity will only be the amount the character actually moved as a result of collisions.
    movement.velocity = (transform.position - lastPosition) / Time.deltaTime;

    // Moving platforms support
    if (activePlatform != null) {
      // Saved after the move so that the next step can measure how far the platform carried this
      // point.
      activeGlobalPlatformPoint = transform.position;
      activeLocalPlatformPoint = activePlatform.InverseTransformPoint (transform.position);
    }

    // The threshold keeps LookRotation from getting a near-zero vector when there is no input.
    if (movement.direction.sqrMagnitude > 0.01f)
      transform.rotation = Quaternion.Slerp (transform.rotation, Quaternion.LookRotation (movement.direction), Time.deltaTime * movement.rotationSmoothing);

    // We are in jump mode but just became grounded
    if (characterController.isGrounded) {
      // Reset the in-air velocity of the last jump
      movement.inAirVelocity = Vector3.zero;

      if (jump.jumping) {
        jump.jumping = false;
        DidLand();
        // For simplicity force the character to capture its movement transform
        var temp = movement.direction * movement.speed;
        // On landing the direction takes the length of the current motion as a unit vector;
        // near-zero motion keeps the old direction.
        if (temp.sqrMagnitude>0.01f)
        movement.direction = temp.normalized;
      }
    }

  }  

  /// <summary>
  /// Called by the CharacterController during Move for each collider hit; upward hits are ignored.
  /// </summary>
  public virtual void OnControllerColliderHit (ControllerColliderHit hit)
  {
    if (hit.moveDirection.y > 0.01f)
      return;

    // Remember the platform we landed on top of
    if (hit.moveDirection.y < -0.9f && hit.normal.y > 0.9f) {
      // Moving mostly downward onto a surface whose normal has y above 0.9, a slope under about 26
      // degrees, marks it as the platform to follow.
      activePlatform = hit.collider.transform;
    }
  }
}
