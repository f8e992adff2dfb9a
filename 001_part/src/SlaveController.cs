/*
 * Spawns companion units in front of the player, lets the player pick one up, charges a throw and
 * launches it, with the player's animation state driving each step. SlaveAwake must run before
 * anything else, because Update does nothing until it sets scene. A carried unit moves through
 * three stages: SetHoldSlave stores it in holdSlave, Charge frames grow ThrowingDirection and
 * place the landing marker, and a Throwing frame gives it velocity and clears holdSlave.
 * ThrowingDirection is shared by the charge, the throw velocity and the landing marker.
 */
using UnityEngine;
using System;

[Serializable][RequireComponent( typeof(PlatformCharacterMotor))]
public class SlaveController : MonoBehaviour {
    public GameObject slavePrefab;
    /// <summary>
    /// Speed given to a new unit along the facing direction when it spawns.
    /// </summary>
    public int putSpeed=20;
    public PlayerController playerController;
    public PlatformCharacterAnimation playerAnimation;

    //player must have-----------------
    public GameObject holdSlave;
    public GameObject rightHand;
    
    public GameObject landingPoint;
    
    /// <summary>
    /// Horizontal throw vector whose length is the throw power. During a charge it is clamped
    /// between MIN_THROWING_POWER and MAX_THROWING_POWER.
    /// </summary>
    public Vector3 ThrowingDirection=new Vector3(0f,0f,0f);
    /// <summary>
    /// Position of this object when the charge began. It is the base for the landing marker.
    /// </summary>
    public Vector3 landingInitialPoint=new Vector3(0f,0f,1f);
    public float MIN_THROWING_POWER=1f;
    public float MAX_THROWING_POWER=20f;
    /// <summary>
    /// Seconds of charging after which the held unit becomes a bomb.
    /// </summary>
    public float TIME_TO_BE_MAX_THROWING_POWER=2.2f;
    public float LANDING_DIST_SCALE=1f;
    private bool isLandingCursor=false;

    private System.Object scene;

    private GameObject SlaveRoot;

    /// <summary>
    /// Negative means no charge is in progress. The first Charge frame sets it and a throw resets
    /// it to -1.
    /// </summary>
    private float chargeSlaveBeginTime=-1f;
    
    /// <summary>
    /// Player position when the charge began. Movement since then shifts the landing marker.
    /// </summary>
    private Vector3 chargeSlaveBeginPosition = new Vector3(0,0,0);

    private PlatformCharacterMotor motor;

    [HideInInspector]
    public bool inputCreateSlave;

    /// <summary>
    /// Caches references by name and type; "Player" and "SlaveRoot" must exist in the scene.
    /// </summary>
    public virtual void SlaveAwake() {
        scene=this.GetComponent("SceneController") as SceneController;
        playerController=(PlayerController)GameObject.Find("Player").GetComponent("PlayerController");
        playerAnimation=(PlatformCharacterAnimation)GameObject.Find("Player").GetComponent("PlatformCharacterAnimation");
        motor=(this.GetComponent(typeof(PlatformCharacterMotor)) as PlatformCharacterMotor);
        SlaveRoot = GameObject.Find("SlaveRoot");
    }

    public virtual void Update() {
        // Until SlaveAwake has run, or while the scene is paused, no spawning or holding happens.
        if(scene==null) return;
        if(((SceneController)scene).isPause) return;
        
        // Spawning needs the player check, the input flag and the capacity check all true in the
        // same frame.
        if(playerController.CheckCreateSlave() && inputCreateSlave && playerController.CheckAddSlave())  AddSlave(true);
        UpdateHoldSlave();
    }
    
    /// <summary>
    /// Costs one SP and counts one more unit. For example, at (0,0,0) facing +z with putSpeed 20,
    /// the unit appears at (0,0,1) moving at (0,0,20), follows this transform as its leader and is
    /// parented under SlaveRoot.
    /// </summary>
    public virtual void AddSlave(bool doWithEffect) {
        playerController.AddSp(-1);
        playerController.AddSlaveNum(1);
        Vector3 vecForwardDown=this.transform.position;
        vecForwardDown+= this.transform.rotation*Vector3.forward;
        GameObject newSlave=(GameObject)GameObject.Instantiate(slavePrefab,vecForwardDown,this.transform.rotation);
        ((AI)newSlave.GetComponent("AI")).companionleader=this.transform;
        newSlave.rigidbody.velocity=this.transform.rotation*Vector3.forward*putSpeed;
        // Sent without DontRequireReceiver, so Unity reports an error if nothing on this object
        // handles SetFxEffect.
        if(doWithEffect) this.SendMessage("SetFxEffect","exp");
        this.SendMessage("AddAllUnits",SendMessageOptions.DontRequireReceiver);
        newSlave.transform.parent = SlaveRoot.transform;
    }
    
    /// <summary>
    /// Succeeds only while the player is in the Catch state, the hands are empty and the target is
    /// not CREATED_WAIT. It then marks the target CATCHED and returns true; in every other case it
    /// changes nothing and returns false.
    /// </summary>
    public virtual bool SetHoldSlave(GameObject target) {
        PlatformCharacterAnimationState stat=playerAnimation.CheckState();
        if(stat==PlatformCharacterAnimationState.Catch) {
            SlaveStatus statS=((SlaveExistController)target.GetComponent("SlaveExistController")).state;
            if(holdSlave==null && statS!=SlaveStatus.CREATED_WAIT) {
                holdSlave=target;
                ((SlaveExistController)holdSlave.GetComponent("SlaveExistController")).state=SlaveStatus.CATCHED;
                return true;
            }
        }
        return false;
    }
    
    public virtual Vector3 GetThrowingDirection() {
        return new Vector3(ThrowingDirection.x,ThrowingDirection.y,ThrowingDirection.z);
    }
    
    /// <summary>
    /// Runs every frame while a unit is held. Charge builds the throw, Throwing releases it, and
    /// any other state keeps the unit in the right hand.
    /// </summary>
    public virtual void UpdateHoldSlave() {
        if(holdSlave!= null) {
            PlatformCharacterAnimationState stat=playerAnimation.CheckState();
            if(stat==PlatformCharacterAnimationState.Charge) {
                // First Charge frame: records the start time and position and makes sure a
                // LandingController exists. The initial power is the midpoint (1+20)/2 = 10.5
                // along the facing direction, with y flattened afterwards.
                if(chargeSlaveBeginTime<0) {
                    chargeSlaveBeginTime=Time.time;
                    chargeSlaveBeginPosition = playerController.transform.position;
                    Component existLandingCheck = holdSlave.GetComponent("LandingController");
                    if(existLandingCheck == null) holdSlave.AddComponent("LandingController");
                    float throwingPowerInitialValue = (MAX_THROWING_POWER+MIN_THROWING_POWER)/2f;
                    ThrowingDirection = this.transform.forward * throwingPowerInitialValue;
                    ThrowingDirection.y = 0f;
                    landingInitialPoint = this.transform.position;
                }

                // The landing cursor effect is sent once per charge and removed on the throw.
                if(!isLandingCursor) {
                    this.SendMessage("SetFxEffect","throwPoint");
                    isLandingCursor = true;
                }

                // Movement input steers the vector: at speed 5 for one second it adds 45 units in
                // the move direction before clamping.
                ThrowingDirection+= motor.movement.direction * motor.movement.speed * 9f * Time.deltaTime;
                
                float sqrMagnitude = ThrowingDirection.sqrMagnitude;
                // Both clamps use the length measured before scaling. A length of 25 becomes
                // 25*(20/25) = 20; a length of 0.5 becomes 1.
                if(sqrMagnitude > MAX_THROWING_POWER*MAX_THROWING_POWER) ThrowingDirection *= MAX_THROWING_POWER / Mathf.Sqrt(sqrMagnitude);
                if(sqrMagnitude < MIN_THROWING_POWER*MIN_THROWING_POWER) ThrowingDirection *= MIN_THROWING_POWER / Mathf.Sqrt(sqrMagnitude);

                // Once the charge reaches the time limit, the isBomb guard makes this happen only
                // once: it adds BombController and spawns the PreBomb effect as a child so it
                // follows the unit.
                if(Time.time - chargeSlaveBeginTime >= TIME_TO_BE_MAX_THROWING_POWER) {
                    if(!((SlaveExistController)holdSlave.GetComponent("SlaveExistController")).isBomb) {
                        ((SlaveExistController)holdSlave.GetComponent("SlaveExistController")).isBomb = true;
                        holdSlave.AddComponent("BombController");
                        UnityEngine.Object addBomb = ((SlaveExistController)holdSlave.GetComponent("SlaveExistController")).PreBomb;
                        GameObject TarSmokeEffect = GameObject.Instantiate(addBomb,holdSlave.transform.position,this.transform.rotation) as GameObject;
                        TarSmokeEffect.transform.parent = holdSlave.transform;
                    }
                }
            }

            // Release: the unit is marked THROWING, moved to the object named ThrowPoint and
            // handed to physics.
            if(stat==PlatformCharacterAnimationState.Throwing) {
                this.SendMessage("ResetFxEffect","throwPoint");
                isLandingCursor = false;
                ((SlaveExistController)holdSlave.GetComponent("SlaveExistController")).state=SlaveStatus.THROWING;

                holdSlave.transform.position=GameObject.Find("ThrowPoint").transform.position;

                holdSlave.rigidbody.isKinematic = false;
                holdSlave.SendMessage("SetSlaveThrowing",true);

                float throwingPowerValue = ThrowingDirection.magnitude;
                Vector3 unitDirection = ThrowingDirection / throwingPowerValue;

                float duration = 0.25f;
                // Speed factor is sqrt(18*P). At P = 10.5 it is about 13.75, giving horizontal
                // speed 13.75 and upward speed 0.25*13.75 ≈ 3.44.
                float verticalAccel = (Mathf.Sqrt(9f * throwingPowerValue / (2 * duration)));
                Vector3 initialVelocity = new Vector3(unitDirection.x, duration,unitDirection.z) * verticalAccel;

                int slaaveLayer = LayerMask.NameToLayer("Slave");
                int notCollisionLayer = LayerMask.NameToLayer("nonCollision");
                int flyingLayer = LayerMask.NameToLayer("SlaveFlying");

                // Only a unit on the nonCollision layer is moved to SlaveFlying; other layers stay
                // as they are.
                if(holdSlave.layer == notCollisionLayer) holdSlave.layer = flyingLayer;
                holdSlave.rigidbody.velocity = initialVelocity;

                // Clears hold and charge state so the next catch starts a fresh charge.
                // ThrowingDirection itself keeps its value.
                holdSlave = null;
                chargeSlaveBeginTime = -1f;
                chargeSlaveBeginPosition = new Vector3(0,0,0);
            }
            else {
                // Outside Throwing, including Catch and Charge, the unit is pinned to the right
                // hand every frame.
                holdSlave.transform.position = rightHand.transform.position;
            }
            //hold状態の待ち受けにする。

            float landingZPosition = ThrowingDirection.z + landingInitialPoint.z - (chargeSlaveBeginPosition.z - playerController.transform.position.z);
            // Marker z is landingInitialPoint.z + ThrowingDirection.z + (current.z − begin.z). For
            // example, 0 + 10.5 + (2 − 0) = 12.5. The marker's y is left unchanged.
            Vector3 tempLandingPoint = landingPoint.transform.position;
            tempLandingPoint.z = landingZPosition;
            landingPoint.transform.position = tempLandingPoint;

            // Same calculation for x, written back separately from z.
            float landingXPosition = ThrowingDirection.x + landingInitialPoint.x - (chargeSlaveBeginPosition.x - playerController.transform.position.x);
            Vector3 tLP = landingPoint.transform.position;
            tLP.x = landingXPosition;
            landingPoint.transform.position = tLP;
        }
    }
}
