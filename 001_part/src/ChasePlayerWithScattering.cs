/*
 * Moves an object in three timed phases. First it flies along one fixed scatter direction while
 * its speed decays linearly to zero, then it waits in place, then it homes in on the player or a
 * chosen target while a fresh copy of the scatter motion fades out. Start picks the target, the
 * direction, a random speed and a decay rate, and Update advances the phases after an optional
 * delay in whole frames. On arrival the object is destroyed or told its health is zero, and
 * alreadyDead stops all further updates.
 */
using System;
using UnityScript.Lang;

[Serializable]
public class ChasePlayerWithScattering : UnityEngine.MonoBehaviour
{
    private UnityEngine.GameObject targetObject;

    /// <summary>
    /// Unit vector built in Start from scatterTheta, the angle from straight up, and scatterPhi,
    /// the angle around the vertical axis.
    /// </summary>
    private UnityEngine.Vector3 scatterDir;

    private float scatterSpeed;

    private float scatterSpeedOrig;

    /// <summary>
    /// Speed lost per second, chosen so the scatter speed reaches zero after a random time between
    /// scatterMinTime and scatterMaxTime.
    /// </summary>
    private float scatterDecreaseAccel;

    private UnityEngine.Vector3 startPos;

    private float pastTime;

    private float waitingTime;

    private bool alreadyDead;

    /// <summary>
    /// 0 is scattering, 1 is waiting and 2 is homing; it starts at 0 by default.
    /// </summary>
    private int phase;

    public float easingTime;

    public UnityEngine.GameObject customTargetObject_insteadOfPlayer;

    public UnityEngine.Vector3 targetPositionOffset;

    public END_TYPE endType;

    public int delayFrames;

    /// <summary>
    /// Frames still to skip before any phase runs; a negative delayFrames counts as zero.
    /// </summary>
    private int restDelays;

    public float scatterMaxTime;

    public float scatterMinTime;

    public float scatterTheta;

    public float scatterPhi;

    public float scatterInitialMaxSpeed;

    public float scatterInitialMinSpeed;

    public bool restrictToUpDirectionForScattering;

    public float waitAfterScatter;

    public float alpha;

    public float minSpeedSize_without_alpha;

    public float dieSqrDistance;

    public ChasePlayerWithScattering()
    {
        this.startPos = new UnityEngine.Vector3((float)0, (float)0, (float)0);
        this.easingTime = 1f;
        this.targetPositionOffset = new UnityEngine.Vector3((float)0, (float)0, (float)0);
        this.endType = END_TYPE.DESTROY;
        this.scatterMaxTime = 2f;
        this.scatterMinTime = 1f;
        this.scatterInitialMaxSpeed = 2f;
        this.scatterInitialMinSpeed = 1f;
        this.restrictToUpDirectionForScattering = true;
        this.waitAfterScatter = 1f;
        this.alpha = 0.5f;
        this.minSpeedSize_without_alpha = 15f;
        this.dieSqrDistance = 1f;
    }

    public virtual void Start()
    {
        this.pastTime = 0;
        if (this.customTargetObject_insteadOfPlayer == null)
        {
            this.targetObject = UnityEngine.GameObject.Find("Player");
        }
        else
        {
            this.targetObject = this.customTargetObject_insteadOfPlayer;
        }
        UnityEngine.Vector3 orig = this.gameObject.transform.position;
        this.startPos = new UnityEngine.Vector3(orig.x, orig.y, orig.z);
        float scatterPhiRad = this.scatterPhi * UnityEngine.Mathf.PI / 180;
        float scatterThetaRad = this.scatterTheta * UnityEngine.Mathf.PI / 180;
        float initialSpeed = UnityEngine.Random.Range(this.scatterInitialMinSpeed, this.scatterInitialMaxSpeed);
        this.scatterSpeedOrig = this.scatterSpeed = initialSpeed;
        // Spherical coordinates with y as the pole: theta 0 gives (0, 1, 0), straight up, and
        // theta 90 with phi 0 gives (1, 0, 0).
        float y = UnityEngine.Mathf.Cos(scatterThetaRad);
        float xz = UnityEngine.Mathf.Sin(scatterThetaRad);
        float x = xz * UnityEngine.Mathf.Cos(scatterPhiRad);
        float z = xz * UnityEngine.Mathf.Sin(scatterPhiRad);
        this.scatterDir = new UnityEngine.Vector3(x, y, z);
        float t = UnityEngine.Random.Range(this.scatterMinTime, this.scatterMaxTime);
        // Example: an initial speed of 2 and t = 1 give a decay of 2 per second, so the scatter
        // lasts about one second.
        this.scatterDecreaseAccel = initialSpeed / t;
        if (!(this.dieSqrDistance >= 0.1f))
        {
            this.dieSqrDistance = 0.1f;
        }
        this.restDelays = this.delayFrames;
        if (this.restDelays < 0)
        {
            this.restDelays = 0;
        }
    }

    public virtual void Update()
    {
        if (this.alreadyDead)
        {
            return;
        }
        // Without a target nothing moves and the frame delay does not count down.
        if (this.targetObject == null)
        {
            return;
        }
        if (this.restDelays > 0)
        {
            this.restDelays--;
        }
        else
        {
            int currentPhase = this.phase;
            if (currentPhase == 0)
            {
                // Phase 0 ends on the frame the decaying speed drops below zero.
                if (!this.Update_position_test())
                {
                    this.phase = 1;
                    this.scatterSpeed = 0;
                    this.waitingTime = 0;
                    // Restoring the initial speed makes the homing phase start with the same
                    // scatter push again, which then decays.
                    this.scatterSpeed = this.scatterSpeedOrig;
                }
            }
            else if (currentPhase == 1)
            {
                // Checked before this frame's time is added, so the switch to phase 2 happens the
                // frame after waitAfterScatter is reached.
                if (this.waitingTime >= this.waitAfterScatter)
                {
                    this.phase = 2;
                }
                this.waitingTime += UnityEngine.Time.deltaTime;
            }
            else if (currentPhase == 2)
            {
                if (!this.Update_position())
                {
                    END_TYPE type = this.endType;
                    if (type == END_TYPE.DESTROY)
                    {
                        UnityEngine.Object.Destroy(this.gameObject);
                    }
                    else if (type == END_TYPE.SEND_HEALTH_0)
                    {
                        this.gameObject.SendMessage("SetCurrenthealth", (object)0);
                    }
                    // Set for every end type, so the end action runs only once.
                    this.alreadyDead = true;
                    return;
                }
            }
            this.pastTime += UnityEngine.Time.deltaTime;
        }
    }

    private bool Update_position_test()
    {
        this.gameObject.transform.position = this.gameObject.transform.position + this.scatterDir * this.scatterSpeed * UnityEngine.Time.deltaTime;
        this.scatterSpeed = this.scatterSpeed - this.scatterDecreaseAccel * UnityEngine.Time.deltaTime;
        return this.scatterSpeed >= 0;
    }

    private bool Update_position()
    {
        // The leftover scatter motion still applies during homing, clamped at zero speed once it
        // has decayed.
        this.gameObject.transform.position = this.gameObject.transform.position + this.scatterDir * this.scatterSpeed * UnityEngine.Time.deltaTime;
        this.scatterSpeed = this.scatterSpeed - this.scatterDecreaseAccel * UnityEngine.Time.deltaTime;
        if (this.scatterSpeed < 0)
        {
            this.scatterSpeed = 0;
        }
        UnityEngine.Vector3 rest = this.targetObject.transform.position + this.targetPositionOffset - this.gameObject.transform.position;
        // Arrival means a squared distance to the target point below dieSqrDistance.
        if (rest.sqrMagnitude < this.dieSqrDistance)
        {
            return false;
        }
        float restLength = rest.magnitude;
        // Short distances are stretched to minSpeedSize_without_alpha so the approach does not
        // slow to a crawl: at distance 5 with the default 15 the vector is tripled, and alpha 0.5
        // then gives 7.5 units per second.
        if (restLength < this.minSpeedSize_without_alpha)
        {
            rest *= this.minSpeedSize_without_alpha / restLength;
        }
        this.gameObject.transform.position = this.gameObject.transform.position + rest * this.alpha * UnityEngine.Time.deltaTime;
        return true;
    }
}
