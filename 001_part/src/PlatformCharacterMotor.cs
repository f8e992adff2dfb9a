/*
 * Turns input fields, which other code fills in, into movement for a CharacterController each
 * frame, and runs a prioritised chain of timed actions on the same character. The chain covers
 * death, being stunned, formation spells, knockback, creating, catching, vacuuming, charging and
 * throwing slaves, attack and fire. Each timed action is a PlatformerControllerFire record whose
 * firing flag, lastTime, timeout and repeatTime are driven by ApplyFire or ApplyCatch, which
 * notify other components through SendMessage and send DidLand when an action ends. Awake must run
 * first: it loads action timeouts from PlatformCharacterAnimation and PlayerController and finds
 * scene objects by name. Update then turns the action flags into movement and rotation permissions
 * (MoveCancel, SpinCancel), adds moving-platform displacement recorded by OnControllerColliderHit,
 * and calls CharacterController.Move.
 */
using UnityEngine;
using UnityScript.Lang;
using Boo.Lang.Runtime;

[RequireComponent(typeof (CharacterController))]
[System.Serializable]
public class PlatformCharacterMotor : MonoBehaviour {
    /// <summary>
    /// When false, UpdateSmoothedMovementDirection zeroes inputMove and refuses the run speed, and
    /// ApplyGravity clears inputJump, so the character takes no player input.
    /// </summary>
    public bool canControl = true;

    /// <summary>
    /// Holds speeds, smoothed direction and per-frame physics state; Awake creates a default
    /// instance only if none was assigned.
    /// </summary>
    public PlatformerControllerMovement movement;
    public PlatformerControllerJumping jump;

    /// <summary>
    /// Awake overwrites the timeout of createSlave, catching, attack, fire4, throwing, dead, piyo,
    /// kickback and spell1 to spell8, so timeouts set in the Inspector for those have no effect.
    /// None of these records is null-checked, so each must be assigned.
    /// </summary>
    public PlatformerControllerFire createSlave;
    /// <summary>
    /// Never started as an action; it is only passed to PlaySE as the sound for refused requests
    /// such as spells without enough SP or slave creation at the limit.
    /// </summary>
    public PlatformerControllerFire createSlaveCancel;
    public PlatformerControllerFire catching;
    public PlatformerControllerFire attack;
    public PlatformerControllerFire fire4;
    public PlatformerControllerFire throwing;
    /// <summary>
    /// charge.firing is set and cleared directly by ApplyCharge and the throw logic; vacuum only
    /// supplies audio settings to PlaySE.
    /// </summary>
    public PlatformerControllerLoop charge;
    public PlatformerControllerLoop vacuum;
    public PlatformerControllerFire piyo;
    public PlatformerControllerFire kickback;
    public PlatformerControllerFire dead;
    public PlatformerControllerFire spell1;
    public PlatformerControllerFire spell2;
    public PlatformerControllerFire spell3;
    public PlatformerControllerFire spell4;
    public PlatformerControllerFire spell5;
    public PlatformerControllerFire spell6;
    public PlatformerControllerFire spell7;
    public PlatformerControllerFire spell8;
    CharacterController controller;
    PlayerController player;
    SlaveController slaveController;
    float globalSEVolume = 1.0f;
    /// <summary>
    /// Set by OnControllerColliderHit during controller.Move and cleared in Update before each
    /// Move, so it is non-null only if the previous frame's move landed on it.
    /// </summary>
    Transform activePlatform;
    /// <summary>
    /// Where the character stood after the last move, both in platform-local and world space;
    /// comparing them next frame gives how far the platform carried the character.
    /// </summary>
    Vector3 activeLocalPlatformPoint;
    Vector3 activeGlobalPlatformPoint;
    Vector3 lastPlatformVelocity;
    /// <summary>
    /// Chooses between the catch/vacuum branch and the charge/throw branch in Update; it is
    /// resynced from slaveController.holdSlave after catches and while holding.
    /// </summary>
    bool isSlaveHold = false;
    /// <summary>
    /// Set when a charge starts and cleared when the throw action ends, so Update routes to the
    /// throwing branch only after a charge.
    /// </summary>
    bool isSlaveThrow = false;
    bool isThrowOut = false;
    bool isThrowOutEnd = false;
    /// <summary>
    /// isVacuum is true while the vacuum effect runs; isForceCatch is raised when the vacuum is
    /// released so that Update tries a catch in the same frame.
    /// </summary>
    bool isVacuum = false;
    bool isForceCatch = false;
    /// <summary>
    /// Mirrors the firing flag of the spell slot for the current formation; while true, Update
    /// skips knockback, jumping and all slave, attack and fire actions.
    /// </summary>
    public bool isSpell = false;
    /// <summary>
    /// The catch input must be held this many seconds, accumulated in vacuumTimer, before the
    /// vacuum starts; for example, releasing after 0.3 seconds resets the timer without any vacuum.
    /// </summary>
    float vacuumTime = 0.5f;
    float vacuumTimer = 0.0f;
    GameObject rightHand;
    SceneController scene;
    GameObject persona;
    SlaveExistController personaSlaveExistController;
    FormationController formation;
    /// <summary>
    /// Raised when a catch starts so that the attempt to hold the nearest slave runs once, at the
    /// end of that catch.
    /// </summary>
    bool isCatchAnimation = false;
    /// <summary>
    /// Maximum distance to SlaveExistController.playerNearestSlave for a catch to succeed.
    /// </summary>
    public float catchRange = 1.5f;
    /// <summary>
    /// Tracks whether the run effect was requested, so it is requested and removed only on
    /// transitions and not every frame.
    /// </summary>
    public bool isRunEffectActive = false;

    /// <summary>
    /// These input fields are written from outside and read here each frame; this class only
    /// overwrites inputMove and inputJump, and only when canControl is false.
    /// </summary>
    [HideInInspector] public Vector3 inputMove;
    [HideInInspector] public float inputRun;
    [HideInInspector] public bool inputJump;
    [HideInInspector] public bool inputCreateSlave;
    [HideInInspector] public bool inputFireDown2; // キャッチ
    [HideInInspector] public bool inputAttack;
    [HideInInspector] public bool inputFire4;
    [HideInInspector] public bool inputFireUp2; // 投げ
    [HideInInspector] public bool inputCatch; // 吸引
    [HideInInspector] public bool inputSpell; // スペル
    /// <summary>
    /// When true, the end of Update walks the character toward scene.eventTargetPos without using
    /// CharacterController.Move.
    /// </summary>
    [HideInInspector] public bool systemInputRun;

    /// <summary>
    /// Every timeout lookup needs a PlatformCharacterAnimation on the same GameObject, the piyo and
    /// kickback timeouts need PlayerController, and the objects named Persona and FormationRoot
    /// must exist when this runs, because they are dereferenced with no check.
    /// </summary>
    public virtual void Awake () {
        controller = GetComponent(typeof(CharacterController)) as CharacterController;
        player = GetComponent(typeof(PlayerController)) as PlayerController;
        slaveController = GetComponent("SlaveController") as SlaveController;
        scene = GetComponent(typeof(SceneController)) as SceneController;

        if (movement == null) movement = new PlatformerControllerMovement();
        if (jump == null) jump = new PlatformerControllerJumping();

        var getCreateSlaveTimeout = (GetComponent("PlatformCharacterAnimation") as PlatformCharacterAnimation).getCreateSlaveTimeout();
        createSlave.SetTimeout(getCreateSlaveTimeout);
        var getCatchTimeout = (GetComponent("PlatformCharacterAnimation") as PlatformCharacterAnimation).getCatchTimeout();
        catching.SetTimeout(getCatchTimeout);
        var getAttackTimeout = (GetComponent("PlatformCharacterAnimation") as PlatformCharacterAnimation).getAttackTimeout();
        attack.SetTimeout(getAttackTimeout);
        var getFire4Timeout = (GetComponent("PlatformCharacterAnimation") as PlatformCharacterAnimation).getFire4Timeout();
        fire4.SetTimeout(getFire4Timeout);
        var getThrowingTimeout = (GetComponent("PlatformCharacterAnimation") as PlatformCharacterAnimation).getThrowingTimeout();
        throwing.SetTimeout(getThrowingTimeout);
        var getDeadTimeout = (GetComponent("PlatformCharacterAnimation") as PlatformCharacterAnimation).getDeadTimeout();
        dead.SetTimeout(getDeadTimeout);
        // Stun and knockback durations come from PlayerController fields rather than from
        // animation lengths.
        var getPiyoTimeout = player.piyoTime;
        piyo.SetTimeout(getPiyoTimeout);
        var getKickbackTimeout = player.kickbackTime;
        kickback.SetTimeout(getKickbackTimeout);

        var spellTimeout = (GetComponent("PlatformCharacterAnimation") as PlatformCharacterAnimation).getSpell1Timeout();
        spell1.SetTimeout(spellTimeout);
        spellTimeout = (GetComponent("PlatformCharacterAnimation") as PlatformCharacterAnimation).getSpell2Timeout();
        spell2.SetTimeout(spellTimeout);
        spellTimeout = (GetComponent("PlatformCharacterAnimation") as PlatformCharacterAnimation).getSpell3Timeout();
        spell3.SetTimeout(spellTimeout);
        spellTimeout = (GetComponent("PlatformCharacterAnimation") as PlatformCharacterAnimation).getSpell4Timeout();
        spell4.SetTimeout(spellTimeout);
        spellTimeout = (GetComponent("PlatformCharacterAnimation") as PlatformCharacterAnimation).getSpell5Timeout();
        spell5.SetTimeout(spellTimeout);
        spellTimeout = (GetComponent("PlatformCharacterAnimation") as PlatformCharacterAnimation).getSpell6Timeout();
        spell6.SetTimeout(spellTimeout);
        spellTimeout = (GetComponent("PlatformCharacterAnimation") as PlatformCharacterAnimation).getSpell7Timeout();
        spell7.SetTimeout(spellTimeout);
        spellTimeout = (GetComponent("PlatformCharacterAnimation") as PlatformCharacterAnimation).getSpell8Timeout();
        spell8.SetTimeout(spellTimeout);

        globalSEVolume = ConfigUnity.getCurrentSEVolume();

        // Found once by name and cached; rightHand and persona are later sent messages with no
        // null check.
        rightHand = GameObject.Find("RightHandCollider");
        persona = GameObject.Find("Persona");
        personaSlaveExistController = (SlaveExistController)persona.GetComponent("SlaveExistController");
        formation = GameObject.Find("FormationRoot").GetComponent(typeof(FormationController)) as FormationController;
    }

    /// <summary>
    /// Rebuilds movement.direction from inputMove relative to the main camera each frame. On the
    /// ground it eases movement.speed toward the walk or run target; in the air it accumulates
    /// inAirVelocity instead. With no main camera it returns early, and the previous direction and
    /// speed stay as they were.
    /// </summary>
    void UpdateSmoothedMovementDirection () {
        if (Camera.main == null) return;
        var trans = Camera.main.transform;

        // カメラから見て上方向から水平に変換して正規化
        var cameraForward = trans.TransformDirection(Vector3.forward);
        cameraForward.y = 0;
        cameraForward = cameraForward.normalized;
        // 水平面ベクトルの垂直方向ベクトル
        var cameraRight = new Vector3(cameraForward.z, 0, -cameraForward.x);

        if (!canControl) inputMove = Vector3.zero;

        // 入力中かどうかフラグ
        movement.isMoving = Mathf.Abs(inputMove.x) > 0.1f || Mathf.Abs(inputMove.z) > 0.1f;

        // Not normalised: input (1,0,1) gives a length of about 1.41. Speed clamps this to 1, but
        // Update multiplies the unclamped direction by speed.
        movement.direction = inputMove.x * cameraRight + inputMove.z * cameraForward;

        if (controller.isGrounded) {
            // Used as the Lerp factor, which Lerp clamps to 0..1; with speedSmoothing 10 and a
            // 0.016 second frame, speed moves 16% of the way to its target per frame.
            var smoothness = movement.speedSmoothing * Time.deltaTime;
            var normalizedSpeed = Mathf.Min(movement.direction.magnitude, 1.0f);
            // When canControl is false, inputMove was zeroed, so normalizedSpeed is already 0;
            // this also keeps the run effect below from being requested.
            if (inputRun != 0 && canControl)
                normalizedSpeed *= movement.runSpeed;
            else
                normalizedSpeed *= movement.walkSpeed;

            movement.speed = Mathf.Lerp(movement.speed, normalizedSpeed, smoothness);

            if (inputRun != 0 && normalizedSpeed > 0) {
                if (!isRunEffectActive) {
                    // Removal below looks up a global object named RunEffect(Clone), so it relies
                    // on the object made for this message having that name; if none is found, only
                    // the flag is cleared.
                    this.SendMessage("SetCustomObject", "RunEffect");
                    isRunEffectActive = true;
                }
            } else {
                if (isRunEffectActive) {
                    var runEffectObj = GameObject.Find("RunEffect(Clone)");
                    if (runEffectObj != null) Object.Destroy(runEffectObj);
                    isRunEffectActive = false;
                }
            }

            // hangTime counts seconds since the character last stood on the ground.
            movement.hangTime = 0.0f;
        }
        else {
            movement.hangTime += Time.deltaTime;

            if (movement.isMoving) {
                // Air control uses only the sign of inputMove.x along world X, ignoring the camera
                // and z; input x = -0.3 pushes along (-1,0,0). Update zeroes inputAirVelocity
                // again on landing.
                Vector3 forward = new Vector3(Mathf.Sign(inputMove.x), 0, 0);
                movement.inAirVelocity += forward * Time.deltaTime * movement.inAirControlAcceleration;
            }
        }
    }

    /// <summary>
    /// Same as the full overload, without stopping the current sound first.
    /// </summary>
    bool ApplyFire(PlatformerControllerFire fire, object send_msg_func_name, object inputFire) {
        return this.ApplyFire(fire, send_msg_func_name, inputFire, false);
    }

    /// <summary>
    /// Runs one timed action and returns true only on the frame it ends. With the action enabled
    /// and lastTime + repeatTime reached, a running action ends once timeout has passed. An idle
    /// action starts when inputFire converts to true: it plays its sound and sends
    /// send_msg_func_name. Ending sets lastTime to -1, so repeatTime stretches only a running
    /// action and never delays the next start. For example, with timeout 0.5 and repeatTime 1, an
    /// action started at t = 10 ends on the first frame at or after t = 11.
    /// </summary>
    bool ApplyFire(PlatformerControllerFire fire, object send_msg_func_name, object inputFire, object stopSEbeforePlay) {
        if (fire.enabled
        &&  fire.lastTime + fire.repeatTime <= Time.time)
        {
            if (fire.firing == true && Time.time > fire.lastTime + fire.timeout) {
                fire.firing = false;
                fire.lastTime = -1f;
                this.SendMessage("DidLand", SendMessageOptions.DontRequireReceiver);
                return true;
            }
            if (!fire.firing && RuntimeServices.ToBool(inputFire)) {
                fire.firing = true;
                fire.lastTime = Time.time;
                // object.Equals with a boxed true; only a passed true stops the current sound, and
                // the two-argument call passes false.
                if (Equals(stopSEbeforePlay, true)) StopSE(this.gameObject);
                PlaySE(fire, fire.speaker);
                this.SendMessage((string)send_msg_func_name, SendMessageOptions.DontRequireReceiver);
            }
        }
        return false;
    }

    /// <summary>
    /// Uses the same timing as ApplyFire but plays no sound when starting. At the end of a catch it
    /// started, it tries to hold the nearest slave. The conditions short-circuit in order, so
    /// SetHoldSlave is called only when no slave is held and the nearest slave exists within
    /// catchRange. The sound plays only when the hold succeeds.
    /// </summary>
    bool ApplyCatch(PlatformerControllerFire fire, object send_msg_func_name, object inputFire) {
        if (fire.enabled
        &&  fire.lastTime + fire.repeatTime <= Time.time)
        {
            if ( fire.firing == true && Time.time > fire.lastTime + fire.timeout) {
                if (isCatchAnimation == true) {
                    isCatchAnimation = false;
                    if (slaveController.holdSlave == null
                    && SlaveExistController.playerNearestSlave != null
                    && Vector3.Distance(gameObject.transform.position, SlaveExistController.playerNearestSlave.gameObject.transform.position) < catchRange
                    && slaveController.SetHoldSlave(SlaveExistController.playerNearestSlave.gameObject)
                    ) {
                        // playerNearestSlave is a static shared field; clearing it stops the same
                        // slave from being taken again by a later catch.
                        SlaveExistController.playerNearestSlave = null;
                        isSlaveHold = true;
                        PlaySE(fire, fire.speaker);
                    }
                }
                fire.firing = false;
                fire.lastTime = -1f;
                this.SendMessage("DidLand", SendMessageOptions.DontRequireReceiver);
                return true;
            }
            if (!fire.firing && RuntimeServices.ToBool(inputFire)) {
                isCatchAnimation = true;
                fire.firing = true;
                fire.lastTime = Time.time;
                this.SendMessage((string)send_msg_func_name, SendMessageOptions.DontRequireReceiver);
            }
        }
        return false;
    }

    /// <summary>
    /// One-way: dead.firing is set once CheckDead reports true and is not reset in this class, so
    /// from then on Update skips every action branch.
    /// </summary>
    void ApplyDead() {
        if (dead.enabled )
        {
            if ( player.CheckDead() && !dead.firing) {
                dead.firing = true;
                this.SendMessage("DidDead", SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    /// <summary>
    /// Picks a spell slot and SP cost from formation.state: ALLOW 8, FISHSKIN 2, CRANEWING 3,
    /// ECHELON 4, CRESCENTMOON 5, SINGLE_LINE 6, DOUBLE_LINE 7, CIRCLE 1; any other state casts
    /// nothing. For example, in ECHELON with 5 SP, spell input starts spell4, takes 4 SP leaving 1,
    /// and sends the effect messages once.
    /// </summary>
    void ApplySpell() {
        switch(formation.state) {
            case FormationStatus.ALLOW : 
                var allowSpellSp = 8; // 2 * 4
                // isSpell is tested first so that a running spell keeps being updated and can
                // reach its timeout even after the deduction leaves SP below the cost.
                if (isSpell || player.CheckSpellSp(allowSpellSp)) {
                    this.ApplyFire(spell1, "DidSpell1", inputSpell);
                    // isSpell still holds last frame's value here, so this is true only on the
                    // frame the spell starts; SP is deducted once per cast.
                    if (!isSpell && spell1.firing) {
                        player.ExpendSpellSp(allowSpellSp);
                        this.SendMessage("SetFxEffect", "spell_circle");
                        this.SendMessage("SetCustomObject", "AmanoIwato");
                    }
                    isSpell = spell1.firing;
                }
                else {
                    // Plays the refusal sound only for a new spell request that SP cannot pay for.
                    if (isSpell == false && player.CheckSpellSp(allowSpellSp) == false && inputSpell) {
                        StopSE(this.gameObject);
                        PlaySE(createSlaveCancel, this.gameObject);
                    }
                }
                break;
            case FormationStatus.FISHSKIN : 
                var fishskinSpellSp = 2;  // 0.5 * 4
                if (isSpell || player.CheckSpellSp(fishskinSpellSp)) {
                    this.ApplyFire(spell2, "DidSpell2", inputSpell);
                    if (!isSpell && spell2.firing) {
                        player.ExpendSpellSp(fishskinSpellSp);
                        this.SendMessage("SetFxEffect", "spell_circle");
                        this.SendMessage("SetCustomObject", "SlaveMove");
                    }
                    isSpell = spell2.firing;
                }
                else {
                    if (isSpell == false && player.CheckSpellSp(fishskinSpellSp) == false && inputSpell) {
                        StopSE(this.gameObject);
                        PlaySE(createSlaveCancel, this.gameObject);
                    }
                }
                break;
            case FormationStatus.CRANEWING : 
                var craneWingSpellSp = 3; // 0.75 * 4
                if (isSpell || player.CheckSpellSp(craneWingSpellSp)) {
                    this.ApplyFire(spell3, "DidSpell3", inputSpell);
                    if (!isSpell && spell3.firing) {
                        player.ExpendSpellSp(craneWingSpellSp);
                        this.SendMessage("SetFxEffect", "spell_circle");
                        this.SendMessage("SetCustomObject", "GenkiDama");
                    }
                    isSpell = spell3.firing;
                }
                else {
                    if (isSpell == false && player.CheckSpellSp(craneWingSpellSp) == false && inputSpell) {
                        StopSE(this.gameObject);
                        PlaySE(createSlaveCancel, this.gameObject);
                    }
                }
                break;
            case FormationStatus.ECHELON : 
                var echelonSpellSp = 4; // 1 * 4
                if (isSpell || player.CheckSpellSp(echelonSpellSp)) {
                    this.ApplyFire(spell4, "DidSpell4", inputSpell);
                    if (!isSpell && spell4.firing) {
                        player.ExpendSpellSp(echelonSpellSp);
                        this.SendMessage("SetFxEffect", "spell_circle");
                        this.SendMessage("SetCustomObject", "UnsyuMusan");
                    }
                    isSpell = spell4.firing;
                }
                else {
                    if (isSpell == false && player.CheckSpellSp(echelonSpellSp) == false && inputSpell) {
                        StopSE(this.gameObject);
                        PlaySE(createSlaveCancel, this.gameObject);
                    }
                }
                break;
            case FormationStatus.CRESCENTMOON : 
                var crescentMoonSpellSp = 5; // 1.25 * 4
                if (isSpell || player.CheckSpellSp(crescentMoonSpellSp)) {
                    this.ApplyFire(spell5, "DidSpell5", inputSpell);
                    if (!isSpell && spell5.firing) {
                        player.ExpendSpellSp(crescentMoonSpellSp);
                        this.SendMessage("SetFxEffect", "spell_circle");
                        this.SendMessage("SetCustomObject", "Tatara");
                    }
                    isSpell = spell5.firing;
                }
                else {
                    if (isSpell == false && player.CheckSpellSp(crescentMoonSpellSp) == false && inputSpell) {
                        StopSE(this.gameObject);
                        PlaySE(createSlaveCancel, this.gameObject);
                    }
                }
                break;
            case FormationStatus.SINGLE_LINE : 
                var singleLineSpellSp = 6; // 1.5 * 4
                if (isSpell || player.CheckSpellSp(singleLineSpellSp)) {
                    this.ApplyFire(spell6, "DidSpell6", inputSpell);
                    if (!isSpell && spell6.firing) {
                        player.ExpendSpellSp(singleLineSpellSp);
                        this.SendMessage("SetFxEffect", "spell_circle");
                        this.SendMessage("SetCustomObject", "Enmu");
                    }
                    isSpell = spell6.firing;
                }
                else {
                    if (isSpell == false && player.CheckSpellSp(singleLineSpellSp) == false && inputSpell) {
                        StopSE(this.gameObject);
                        PlaySE(createSlaveCancel, this.gameObject);
                    }
                }
                break;
            case FormationStatus.DOUBLE_LINE : 
                var doubleLineSpellSp = 7; // 1.75 * 4
                if (isSpell || player.CheckSpellSp(doubleLineSpellSp)) {
                    this.ApplyFire(spell7, "DidSpell7", inputSpell);
                    if (!isSpell && spell7.firing) {
                        player.ExpendSpellSp(doubleLineSpellSp);
                        this.SendMessage("SetFxEffect", "spell_circle");
                        this.SendMessage("SetCustomObject", "TakeInSlave");
                    }
                    isSpell = spell7.firing;
                }
                else {
                    if (isSpell == false && player.CheckSpellSp(doubleLineSpellSp) == false && inputSpell) {
                        StopSE(this.gameObject);
                        PlaySE(createSlaveCancel, this.gameObject);
                    }
                }
                break;
            case FormationStatus.CIRCLE : 
                var circleSpellSp = 1; // 0.25 * 4
                if (isSpell || player.CheckSpellSp(circleSpellSp)) {
                    this.ApplyFire(spell8, "DidSpell8", inputSpell);
                    if (!isSpell && spell8.firing) {
                        player.ExpendSpellSp(circleSpellSp);
                        this.SendMessage("SetFxEffect", "spell_circle");
                        this.SendMessage("SetCustomObject", "Meteor");
                    }
                    isSpell = spell8.firing;
                }
                else {
                    if (isSpell == false && player.CheckSpellSp(circleSpellSp) == false && inputSpell) {
                        StopSE(this.gameObject);
                        PlaySE(createSlaveCancel, this.gameObject);
                    }
                }
                break;
        }
        // Raised on any spell input, whether or not a spell was cast; this method never clears it.
        if (formation.isStayInputCancel == false && inputSpell) {
            formation.isStayInputCancel = true;
        }
        return;
    }

    /// <summary>
    /// Stops the sound, ends the charge and vacuum flags, and turns off the vacuum on Persona.
    /// vacuumTimer is left as it is, so if catch input is still held, ApplyVacuum starts the vacuum
    /// again on the next frame.
    /// </summary>
    public virtual void ResetApplayRoopAction() {
        StopSE(this.gameObject);
        charge.firing = false;
        isVacuum = false;
        this.SendMessage("DidLand", SendMessageOptions.DontRequireReceiver);
        persona.SendMessage("SetVacuumActive", false);
    }

    /// <summary>
    /// Called each frame only while a slave is held and no throw is pending. Either catch or
    /// release input starts the charge and sets isSlaveThrow, after which Update takes the throwing
    /// branch instead of calling this again.
    /// </summary>
    void ApplyCharge() {
        if (inputCatch == true || inputFireUp2 == true) {
            this.SendMessage("DidCharge", SendMessageOptions.DontRequireReceiver);
            isSlaveThrow = true;
            charge.firing = true;
            PlaySE(charge, this.gameObject);
        }
        else {
            if (charge.firing == true) {
                StopSE(this.gameObject);
                charge.firing = false;
            }
        }
    }

    /// <summary>
    /// While catch input is held and no slave is held, the timer counts up. After vacuumTime, the
    /// first frame starts the effect, sound, Persona vacuum and slave-target reset once, guarded by
    /// isVacuum. Every later held frame re-centres the formation on the player. On release, an
    /// active vacuum is reset and a forced catch is requested.
    /// </summary>
    void ApplyVacuum() {
        if (inputCatch && !isSlaveHold) {
            vacuumTimer += Time.deltaTime;
            if (vacuumTimer >= vacuumTime) {
                if (!isVacuum) {
                    this.SendMessage("SetFxEffect", "vacuum");
                    this.SendMessage("DidVacuum", SendMessageOptions.DontRequireReceiver);
                    PlaySE(vacuum, this.gameObject);
                    persona.SendMessage("SetVacuumActive", true);
                    // Motion blur is toggled only at the Beautiful and Fantastic quality levels,
                    // on an object looked up by the name Main Camera at each toggle.
                    if (QualitySettings.currentLevel == QualityLevel.Beautiful || QualitySettings.currentLevel == QualityLevel.Fantastic) 
                        GameObject.Find("Main Camera").SendMessage("SetPostEffectEnabled", typeof(MotionBlur));
                    this.ResetTargetAndStay();
                }
                isVacuum = true;
                if (formation != null) formation.SendMessage("SetFormationCenterPositionToPlayerPosition", SendMessageOptions.DontRequireReceiver);
            }
        }
        else {
            if (isVacuum == true) {
                this.ResetVacuum();
                isForceCatch = true;
                if (QualitySettings.currentLevel == QualityLevel.Beautiful || QualitySettings.currentLevel == QualityLevel.Fantastic) 
                    GameObject.Find("Main Camera").SendMessage("SetPostEffectDisabled", typeof(MotionBlur));
            }
            vacuumTimer = 0.0f;
        }
    }

    /// <summary>
    /// Does nothing unless the vacuum is active, so it can run every frame from the slave-holding
    /// branch of Update.
    /// </summary>
    void ResetVacuum() {
        if (isVacuum == true) {
            persona.SendMessage("SetVacuumActive", false);
            isVacuum = false;
            this.SendMessage("ResetFxEffect", "vacuum");
            this.SendMessage("DidLand", SendMessageOptions.DontRequireReceiver);
            StopSE(this.gameObject);
            vacuumTimer = 0.0f;
            this.ResetTargetAndStay();
        }
    }

    /// <summary>
    /// The object named StageCommon must exist, because it is sent a message with no null check;
    /// FormationRoot is checked.
    /// </summary>
    void ResetTargetAndStay() {
        var stageCommon = GameObject.Find("StageCommon");
        stageCommon.SendMessage("ResetSlaveTarget", SendMessageOptions.DontRequireReceiver);
        var formationRoot = GameObject.Find("FormationRoot");
        if (formationRoot != null) formationRoot.SendMessage("ResetStayFromStageShift", SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Jump buffering: a press stored in lastButtonTime still triggers a jump if the character is
    /// grounded within jump.timeout seconds. For example, with timeout 0.15, a press at t = 5.0 in
    /// the air followed by landing at t = 5.1 jumps. DidJump sets lastTime, so the repeatTime check
    /// above blocks re-triggering.
    /// </summary>
    void ApplyJumping() {
        // (これによるジャンプの中断)
        if(jump.lastTime + jump.repeatTime > Time.time)
            return;

        // 着地から1回ジャンプ
        if(controller.isGrounded
            && jump.enabled
            && Time.time < jump.lastButtonTime + jump.timeout) {
            movement.verticalSpeed = CalculateJumpVerticalSpeed (jump.height);
            // Carries the moving platform's velocity into the jump so the character keeps the
            // platform's motion in the air.
            movement.inAirVelocity = lastPlatformVelocity;
            this.SendMessage("DidJump", SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// Update calls this before ApplyJumping, so a jump's upward speed set later in the same frame
    /// is not replaced by the grounded reset.
    /// </summary>
    void ApplyGravity () {
        if (!canControl) inputJump = false;

        // 最大に上昇した情報をプレーヤーに伝えるのに使われます (ジャンプの軌跡をスムーズにするのに役立ちます).
        if (jump.jumping && !jump.reachedApex && movement.verticalSpeed <= 0.0f) {
            jump.reachedApex = true;
            this.SendMessage("DidJumpReachApex", SendMessageOptions.DontRequireReceiver);
        }

        // 地面にいるか? 地面にいる場合、加速度は着地している地面を修正するために使用されている
        if(controller.isGrounded)
            movement.verticalSpeed = -movement.gravity * Time.deltaTime;
        else
            movement.verticalSpeed -= movement.gravity * Time.deltaTime;

        // 落下速度を超えないように
        movement.verticalSpeed = Mathf.Max (movement.verticalSpeed, -movement.maxFallSpeed);
    }
    
    /// <summary>
    /// For example, height 1 and gravity 20 give sqrt(40), about 6.32 units per second, which
    /// constant gravity reduces to zero at that height.
    /// </summary>
    float CalculateJumpVerticalSpeed (float targetJumpHeight) {
        // 与えられたジャンプの高さに着さするために、垂直速度がどれだけ必要かを計算する
        return Mathf.Sqrt(2 * targetJumpHeight * movement.gravity);
    }
    
    /// <summary>
    /// Receives the DidJump message that ApplyJumping sends to this GameObject; lastTime feeds
    /// ApplyJumping's repeatTime check.
    /// </summary>
    public virtual void DidJump () {
        jump.jumping = true;
        jump.reachedApex = false;
        jump.lastTime = Time.time;
        jump.lastStartHeight = transform.position.y;
    }
    
    /// <summary>
    /// Runs input buffering, movement and gravity first, then actions in strict priority: death,
    /// stun, spell, knockback, and only then jumping, slave actions, attack and fire, each level
    /// skipped while a higher one is firing. Platform following, the actual move, rotation, landing
    /// and event walking always run afterwards.
    /// </summary>
    public virtual void Update () {
        if (inputJump && canControl)
        {
            // ジャンプボタンが押されたら記録
            // ボタンのタイムアウトをイベントに発生させるためのタイムスタンプ
            jump.lastButtonTime = Time.time;
        }

        UpdateSmoothedMovementDirection();

        // 重力を作り出す
        // 前に加速度をゆるめる。
        ApplyGravity();

        ApplyDead();
        if (!dead.firing) {
            // player.isPiyo serves as the input, so the stun action restarts as soon as it ends if
            // the flag is still set.
            ApplyFire(piyo, "DidPiyo", player.isPiyo);
            if (!piyo.firing) {
                ApplySpell();
                if (!isSpell) {
                    // 吹っ飛び動作の数値番
                    if (charge.firing == false)
                        ApplyFire(kickback, "DidKickback", player.isKickback);
                    else if (player.isKickback && scene.isBattle()) {
                        // While charging, knockback is not started as an action: in battle the
                        // request flag is consumed and only its sound plays, leaving charge.firing
                        // untouched.
                        player.isKickback=false;
                        PlaySE(kickback, kickback.speaker);
                    }
                    if (!kickback.firing) {
                        ApplyJumping();

                        if (controller.isGrounded) {
                            // 奴隷を作る

                            createSlave.audioOn = false;
                            // audioOn is cleared first so that ApplyFire's PlaySE is silent; the
                            // sound is then chosen from input, SP and slave count. ApplyFire
                            // starts the action on input whatever the SP; for example, with SP 3
                            // at MAX_SLAVE_NUM slaves, DidCreateSlave is still sent and the
                            // refusal sound plays.
                            ApplyFire(createSlave, "DidCreateSlave", inputCreateSlave, true);
                            if (inputCreateSlave && player.sp > 0 && player.slave_num == player.MAX_SLAVE_NUM) {
                                // 奴隷の数が最大のとき
                                    StopSE(this.gameObject);
                                    PlaySE(createSlaveCancel, this.gameObject);
                            }
                            else if (inputCreateSlave && player.sp > 0) {
                                // Re-enabling audioOn lets PlaySE play the creation clip; the next
                                // frame clears it again before ApplyFire.
                                createSlave.audioOn = true;
                                StopSE(this.gameObject);
                                PlaySE(createSlave, this.gameObject);
                            }
                            else if (inputCreateSlave && player.sp == 0) {
                                StopSE(this.gameObject);
                                PlaySE(createSlaveCancel, this.gameObject);
                            }

                            // キャッチ動作
                            if (!isSlaveHold) {
                                // ApplyCatch returns true only on the frame a catch ends, and
                                // isSlaveHold then follows whether a slave was actually taken. On
                                // every other frame, including while a catch runs, the vacuum
                                // logic is updated.
                                if (ApplyCatch(catching, "DidCatch", inputFireDown2)) {
                                    if (slaveController.holdSlave != null)
                                        isSlaveHold = true;
                                    else
                                        isSlaveHold = false;
                                }
                                else {
                                    // 吸引動作
                                    ApplyVacuum();
                                    if (isForceCatch) {
                                        isForceCatch = false;
                                        // Passing true starts a catch this frame if none is
                                        // running; the hold attempt then happens at that catch's
                                        // timeout through isCatchAnimation.
                                        if (ApplyCatch(catching, "DidCatch", true)) {
                                            if (slaveController.holdSlave != null)
                                                isSlaveHold = true;
                                            else
                                                isSlaveHold = false;
                                        }
                                    }
                                }

                            }
                            else {
                                // Holding a slave shuts down any active vacuum.
                                ResetVacuum();
                                // 投げ判定
                                if (isSlaveThrow == true) {
                                    // The throw starts on release input and returns true when its
                                    // timeout ends, which clears the hold, throw and charge state
                                    // together.
                                    if (ApplyFire(throwing, "DidThrowing", inputFireUp2)) {
                                        isSlaveHold = false;
                                        isSlaveThrow = false;
                                        charge.firing = false;
                                    }
                                }
                                else {
                                    // チャージ開始判定
                                    ApplyCharge();
                                    // Keeps isSlaveHold in step with SlaveController; if the held
                                    // slave is gone, the charge is cancelled too.
                                    if (slaveController.holdSlave != null)
                                        isSlaveHold = true;
                                    else {
                                        isSlaveHold = false;
                                        charge.firing = false;
                                    }
                                }
                            }
                        }

                        // 攻撃
                        ApplyFire(attack, "DidAttack", inputAttack);
                        // The fire effect and the right hand's AttackActive are sent on every
                        // frame attack input is set, whether or not ApplyFire started a new
                        // attack.
                        if (inputAttack) {
                            this.SendMessage("SetFxEffect", "fire");
                            rightHand.SendMessage("AttackActive", SendMessageOptions.DontRequireReceiver);
                        }
                        // 炎1発
                        ApplyFire(fire4, "DidFire4", inputFire4);
                    }
                }
            }
        }

        // Evaluated after the actions so that flags raised this frame already stop horizontal
        // movement.
        var isMove = MoveCancel();

        // 乗っている土台の移動に追従する
        if (activePlatform != null) {
            // The stored local point, moved by the platform, minus its old world position is the
            // platform's displacement; for example, 0.1 units in x over a 0.02 second frame gives
            // lastPlatformVelocity (5,0,0).
            var newGlobalPlatformPoint = activePlatform.TransformPoint(activeLocalPlatformPoint);
            var moveDistance = newGlobalPlatformPoint - activeGlobalPlatformPoint;
            transform.position = transform.position + moveDistance;
            lastPlatformVelocity = moveDistance / Time.deltaTime;
        }
        else {
            lastPlatformVelocity = Vector3.zero;
        }
        // Cleared before Move so that only a platform hit during this frame's move stays
        // registered.
        activePlatform = null;

        var lastPosition = transform.position;
        Vector3 currentMovementOffset;
        // When movement is cancelled, horizontal input is dropped, but gravity and in-air velocity
        // still apply, so the character keeps falling.
        if (isMove)
            currentMovementOffset = movement.direction * movement.speed + new Vector3(0, movement.verticalSpeed, 0) + movement.inAirVelocity;
        else
            currentMovementOffset = new Vector3(0, movement.verticalSpeed, 0) + movement.inAirVelocity;
        currentMovementOffset *= Time.deltaTime;

        // Move can call OnControllerColliderHit, which sets activePlatform; velocity comes from
        // the actual displacement, so collisions reduce it.
        movement.collisionFlags = controller.Move(currentMovementOffset);
        movement.velocity = (transform.position - lastPosition) / Time.deltaTime;

        // Stores where the character stands after moving, so the next frame can measure the
        // platform's displacement.
        if (activePlatform != null) {
            activeGlobalPlatformPoint = transform.position;
            activeLocalPlatformPoint = activePlatform.InverseTransformPoint(transform.position);
        }

        var isSpin = SpinCancel();
        // Rotation needs a direction of length above 0.1; it still turns during catch, throw and
        // vacuum, which block movement but not spinning. While charging, it faces
        // SlaveController's throwing direction instead.
        if (isSpin && movement.direction.sqrMagnitude > 0.01f) {
            if (!charge.firing) {
                transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(movement.direction), Time.deltaTime * movement.rotationSmoothing);
            }
            else {
                var holdSlaveController = (SlaveController)GetComponent(typeof(SlaveController));
                var throwingDirection = holdSlaveController.GetThrowingDirection();
                transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(throwingDirection), Time.deltaTime * movement.rotationSmoothing);
            }
        }

        if (controller.isGrounded) {
            // Landing removes in-air and platform-carried velocity.
            movement.inAirVelocity = Vector3.zero;
            // DidLand is sent once per landing after a jump, because jumping is cleared here.
            if (jump.jumping) {
                jump.jumping = false;
                this.SendMessage("DidLand", SendMessageOptions.DontRequireReceiver);
                var jumpMoveDirection = movement.direction * movement.speed;
                if (jumpMoveDirection.sqrMagnitude > 0.01f)
                    movement.direction = jumpMoveDirection.normalized;
            }
        }

        // イベント中の自動移動
        if (systemInputRun) {
            // Moves the transform directly at walkSpeed, so CharacterController collisions are not
            // applied. The target transform is pushed forward by timer × 10 units to aim at, then
            // moved back the same amount; with timer 0.5, the character faces a point 5 units
            // ahead of it at its own height.
            gameObject.transform.LookAt(scene.eventTargetPos);
            transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);
            transform.position = transform.position + transform.forward * movement.walkSpeed * Time.deltaTime;
            scene.eventTargetLastPos.y = transform.position.y;
            scene.eventTargetTimer += Time.deltaTime;
            scene.eventTargetLastTrns.position = scene.eventTargetLastTrns.position + scene.eventTargetLastTrns.forward * scene.eventTargetTimer * 10;
            gameObject.transform.LookAt(new Vector3(scene.eventTargetLastTrns.position.x, transform.position.y, scene.eventTargetLastTrns.position.z));
            scene.eventTargetLastTrns.position = scene.eventTargetLastTrns.position - scene.eventTargetLastTrns.forward * scene.eventTargetTimer * 10;
        }
    }

    /// <summary>
    /// Hits while moving upward are ignored. A surface counts as a platform only when the move is
    /// almost straight down (y below -0.9) onto a nearly flat face (normal y above 0.9, a slope
    /// under about 26 degrees).
    /// </summary>
    public virtual void OnControllerColliderHit (ControllerColliderHit hit) {
        if(hit.moveDirection.y > 0.01f) 
            return;
        
        // ムービングプラットフォームにぶつかりそうか調べます
        // 乗っかた時の土台を調べて処理する
        if (hit.moveDirection.y < -0.9f && hit.normal.y > 0.9f) {
            activePlatform = hit.collider.transform;
        }
    }

    /// <summary>
    /// Returns false while any of catching, throwing, charge, stun, knockback, death, vacuum or
    /// spell is active; Update then drops horizontal movement but keeps vertical motion.
    /// </summary>
    public virtual bool MoveCancel () {
        var isMove = true;
        if (catching.firing == true) isMove = false;
        if (throwing.firing == true) isMove = false;
        if (charge.firing == true) isMove = false;
        if (piyo.firing == true) isMove = false;
        if (kickback.firing == true) isMove = false;
        if (dead.firing == true) isMove = false;
        if (isVacuum == true) isMove = false;
        if (isSpell == true) isMove = false;
        return isMove;
    }

    /// <summary>
    /// A smaller set than MoveCancel: only stun, knockback, death and spell stop the character from
    /// turning.
    /// </summary>
    public virtual bool SpinCancel () {
        var isSpin = true;
        if (piyo.firing == true) isSpin = false;
        if (kickback.firing == true) isSpin = false;
        if (dead.firing == true) isSpin = false;
        if (isSpell == true) isSpin = false;
        return isSpin;
    }

    /// <summary>
    /// Reads audioOn, audio, loop and volume by name at runtime, so it accepts both
    /// PlatformerControllerFire and PlatformerControllerLoop. A null audioObj falls back to this
    /// GameObject; otherwise the audio source of the given speaker object is used.
    /// </summary>
    public virtual void PlaySE (object action, object audioObj) {
        if (RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(action, "audioOn"))) {
            if (audioObj == null) audioObj = this.gameObject;
            var audioSource = UnityRuntimeServices.GetProperty(audioObj, "audio") as AudioSource;
            audioSource.clip = UnityRuntimeServices.GetProperty(action, "audio") as AudioClip;
            audioSource.loop = RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(action, "loop"));
            SoundUtility.PlaySoundByCurrentSEVolume(audioSource, RuntimeServices.UnboxSingle(UnityRuntimeServices.GetProperty(action, "volume")));
        }
    }

    /// <summary>
    /// Clearing the clip after stopping also keeps ResumeAllSE from restarting it.
    /// </summary>
    public virtual void StopSE (object audioObj) {
        var audioSource = UnityRuntimeServices.GetProperty(audioObj, "audio") as AudioSource;
        audioSource.Stop();
        audioSource.clip = null;
    }

    public virtual void StopSEbyGameOver () {
        StopSE(this.gameObject);
    }

    public virtual void PauseAllSE () {
        this.gameObject.audio.Pause();
    }

    /// <summary>
    /// Resumes only a paused clip: a looping one, or a one-shot whose position lies strictly
    /// between the start and the last sample. A stopped source at timeSamples 0 stays silent.
    /// </summary>
    public virtual void ResumeAllSE () {
        if (this.gameObject.audio.clip != null && !this.gameObject.audio.isPlaying) {
            if (this.gameObject.audio.loop || (this.gameObject.audio.timeSamples > 0 && this.gameObject.audio.timeSamples < this.gameObject.audio.clip.samples))
                this.gameObject.audio.Play();
        }
    }

    /// <summary>
    /// Sends the current smoothed ground speed to the given object's SetSpeed; a null object is
    /// ignored.
    /// </summary>
    public virtual void SetSpeedBySendingMessage(MonoBehaviour obj){
        if (obj != null){
            obj.SendMessage("SetSpeed", movement.speed);
        }
    }
}
