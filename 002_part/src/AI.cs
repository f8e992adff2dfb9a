/*
 * Drives one unit's behaviour. Every aiThinkingSpan seconds MyUpdate picks a target through
 * targetSelect and scales the run speed. Every frame Update handles damage, death, attack timing,
 * movement, animation and sound. Enemies guard a home marker made in Awake and drop targets
 * outside activeRange; slaves follow companionleader and fight foes offered by UnitlistManager.
 * Nothing updates unless isActiveUpdate passes, which depends on the shared static active flag,
 * per-unit flags and the distance flag set by AiActiveDistController. Both paths write the flags
 * idle, runn, attack, kback and dead, and Update reads them to choose one branch per frame.
 */
using UnityEngine;

/*
 * 敵キャラクターのAI
 * （from Help[フレームワーク]敵キャラクターAI接続方法）
 */
[RequireComponent(typeof(CustomObjectController))]
[RequireComponent(typeof(AudioSource))]
public class AI : MonoBehaviour
{
    /// <summary>
    /// Settings for one sound played on this unit's AudioSource by StartSE. delay is in seconds and
    /// is counted down in Update before the clip starts.
    /// </summary>
    [System.Serializable]
    public class SeObject
    {
        public AudioClip ac;
        public bool loop = false;
        public float delay = 0f;
        public float volume = 1f;
        public float pitch = 1f;
    }

    /// <summary>
    /// Static, so SetActive on any unit pauses or resumes every AI at once.
    /// </summary>
    public static bool active = true;          // 起動しているか？
    private bool personalActive = true;
    /// <summary>
    /// Written every frame by AiActiveDistController from the distance to the player.
    /// </summary>
    private bool activeDist = true;              //プレイヤーとの距離による起動制御
    public AiType aiType = AiType.ENEMY;

    public bool disablekickback = true;         //攻撃を受けて仰け反らないようにする
    /// <summary>
    /// reactSlaveTimer adds up steps of aiThinkingSpan and wraps to zero once it passes this value.
    /// </summary>
    public float reactSlaveTime = 2f;           //スレイヴが他の敵へ攻撃する時間

    private float reactSlaveTimer;

    private Transform enemy;                    //攻撃してくる対象
    public Transform companionleader;           //敵へ攻撃時に味方がいる場合は、このターゲット事に敵を攻撃しにいく
    /// <summary>
    /// For slaves with an enemy, the leader may be this far away and the slave still takes on a
    /// nearby foe. SlaveCompaniondistanceManage copies it into companionstartdistance.
    /// </summary>
    public float		companionstartdistanceExistEnemy = 45;               //敵キャラクターがこの距離以上に味方キャラクターのtargetから離れていた
    public float companionstartdistance = 20;               //敵キャラクターがこの距離以上に味方キャラクターのtargetから離れていた
    public float companionstopdistance = 10;                //敵キャラクターがこの距離以下にまで近づいたら移動はストップ
    /// <summary>
    /// Copies of the inspector values taken in Start, so SlaveCompaniondistanceManage can restore
    /// them after shrinking the live values.
    /// </summary>
    private float _companionstartdistance;
    private float _companionstopdistance;


    public AnimationClip run;                   //走るアニメーション
    /// <summary>
    /// Like the other animation speed fields, this is a duration. Update sets clip speed to length
    /// divided by it, so a 2 s clip with value 5 plays at 0.4 and lasts 5 s.
    /// </summary>
    public float idleAnimationSpeed = 5;        //立っているアニメの再生スピード
    public AnimationClip attackfight;           //攻撃アニメーション
    public float attackspeed = 1.0f;            //攻撃アニメの再生スピード
    public AnimationClip death;                 //やられたときのアニメーション
    public float deathanimationspeed = 1.5f;     //やられたときのアニメの再生スピード
    public AnimationClip stand;                 //立ってるアニメーション
    public AnimationClip kickback;              //やられたときの仰け反るアニメーション
    private float targdist;

    public bool doChaseTargetForward; //ターゲットの先を追いかける
    /// <summary>
    /// Random factor from 0.1 to 1.1, chosen in Start. It scales how far ahead of a moving target
    /// the unit aims.
    /// </summary>
    private float chaseForwardRate;

    private PlatformCharacterMotionAccessor characterMotionAccessor = null;

    public float runanimationspeed = 0.8f;        //走るアニメの再生スピード
    public float kickbackspeed = 1.0f;            //仰け反るようアニメの再生スピード
    public float runspeed = 8.0f;               //走る速度
    /// <summary>
    /// In Start, enemies get runspeed jittered by up to this much either way, so 8 becomes a value
    /// from 7.2 to 8.8.
    /// </summary>
    private float enemy_run_rand = 0.8f;
    /// <summary>
    /// Base speed. runspeed is recomputed from it at every think, so the unit slows down near its
    /// target.
    /// </summary>
    private float _runspeed;

    public float viewdistance = 20.0f;          //気づく距離
    private float _viewdistance;
    /// <summary>
    /// Measured from initPosObject, the home marker; only enemy-type units use it.
    /// </summary>
    public float activeRange = 40.0f;           //行動することを中断する距離(initPosObject ＆ Enemy) Player近く範囲上にはActiveDist.csで制御している。
    public float attackrange = 8.0f;            //攻撃できる距離
    public float attacktime = 1.5f;             //攻撃してくるまでの猶予時間
    /// <summary>
    /// Zero means ready to start a new attack. It counts up to attacktime and then resets.
    /// </summary>
    private float attacktimer;
    public float playAttackTime = 0.5f;         //攻撃モーション後でも移動できるようにするためのスイッチ、数値を大きくするほど移動が出来にくくなる
    public bool attackLookLock;                 //攻撃時敵の方を向く場合はON
    public float kickbackTime = 1.5f;           //仰け反った時間
    private float kickbackTimer;
    public int kickbackDamage = 1;              //仰け反り発生量
    /// <summary>
    /// Health seen last frame, compared each frame to find damage taken in between.
    /// </summary>
    private int prevHp;

    /// <summary>
    /// Where the unit walks or turns to: an enemy, the companion leader or the home marker.
    /// </summary>
    private Transform targetlocateto;                    //敵もしくは味方キャラクター

    private bool idle;
    private bool runn;              //動いている
    private bool attackstance;      //攻撃準備（使用しない）
    private bool attack;            //攻撃
    private bool dead;              //死亡
    private bool deadanim;          //死亡演出用
    private bool kback;             //当たった
    private bool playrun;           //走った

    public SeObject attackSE;
    public SeObject standSE;
    public SeObject runSE;
    public SeObject kickbackSE;

    private float deadtime;

    private int team;

    private health hpres;
    private team myteam;
    private health enhealth;
    private team enteam;
    private AI enAI;

    /// <summary>
    /// Holds the random candidate from UnitlistManager in targetSelect. initEnemyState also uses it
    /// to remember which enemy its cached components belong to.
    /// </summary>
    private Transform preEnemy;
    private float preEnDistSqr;

    /// <summary>
    /// Static and shared by all units, so MyUpdate runs at most five times a second.
    /// </summary>
    private static float aiThinkingSpan = 0.2f; //AIの「考える」間隔（秒指定）
    private float restTimeToReThink;

    private Transform forceTarget;

    private UnitlistManager unitsManager;

    private bool isSlaveThrowing;

    private GameObject initPosObject;

    private float seDelayTimer;
    /// <summary>
    /// Only one delayed sound can be pending. A new delayed StartSE replaces it and restarts the
    /// timer.
    /// </summary>
    private SeObject delaySE = null;

    void Awake()
    {
        if (audio != null)
        {
            audio.rolloffMode = AudioRolloffMode.Linear;
        }

        hpres = GetComponent("health") as health;
        myteam = GetComponent("team") as team;

        slaveLayer = LayerMask.NameToLayer("Slave");
        slaveFlyingLayer = LayerMask.NameToLayer("SlaveFlying");

        // Enemies get a home marker at their spawn point under EnemyRoot; targetSelect sends them
        // back to it and measures activeRange from it. The random yaw gives each enemy a different
        // starting facing.
        if (aiType == AiType.ENEMY)
        {
            initPosObject = new GameObject("initAiPosObject");
            initPosObject.transform.parent = GameObject.Find("EnemyRoot").transform;
            initPosObject.transform.position = this.transform.position;

            this.transform.rotation = Quaternion.AngleAxis(Random.Range(0, 360), Vector3.up);
        }
    }

    public void SetPersonalActive(bool flag)
    {
        this.personalActive = flag;
    }

    public bool isPersonalActive()
    {
        return this.personalActive;
    }

    public void setActiveDist(bool flag)
    {
        this.activeDist = flag;
    }

    public void SetSlaveThrowing(bool flag)
    {
        this.isSlaveThrowing = flag;
    }

    public void SetDead(bool flag)
    {
        this.dead = flag;
    }

    void Start()
    {
        if (aiType != AiType.NONE)
        {
            unitsManager = GameObject.Find("StageCommon").GetComponent("UnitlistManager") as UnitlistManager;
        }

        // isNoneUpdateTypeAI returns false for every aiType, so this setup always runs.
        if (!isNoneUpdateTypeAI())
        {
            if (aiType == AiType.ENEMY)
            {
                // Skipped when runspeed is 0, so stationary units stay still.
                if (runspeed != 0)
                {
                    runspeed += Random.Range(-enemy_run_rand, enemy_run_rand);
                }

                if (doChaseTargetForward)
                {
                    chaseForwardRate = Random.Range(0.1f, 1.1f);
                }
            }
            this._runspeed = this.runspeed;
            this._viewdistance = this.viewdistance;
            this._companionstartdistance = this.companionstartdistance;
            this._companionstopdistance = this.companionstopdistance;

            // deadanim lets the death clip start only once. Seeding prevHp means the first frame
            // sees no damage.
            deadanim = true;
            prevHp = hpres.GetCurrenthealth();
            idle = true;
            restTimeToReThink = aiThinkingSpan;
        }
    }

    public void SetActive(bool _active)
    {
        active = _active;
    }

    public bool isActive()
    {
        return active;
    }

    /// <summary>
    /// Also sets the leader-follow start distance, so a unit notices enemies and starts following
    /// at the same range.
    /// </summary>
    public void SetViewDistance(float viewdist)
    {
        this.viewdistance = viewdist;
        this._viewdistance = viewdist;
        this.companionstartdistance = viewdist;
        this._companionstartdistance = viewdist;
    }

    /// <summary>
    /// Changes only the base speed; runspeed picks it up at the next think.
    /// </summary>
    public void SetRunSpeed(float runspd)
    {
        this._runspeed = runspd;
    }

    public void SetRange(float range)
    {
        attackrange = range;
    }

    public void SetEnemy(Transform en)
    {
        enemy = en;
    }

    public bool isNoneUpdateTypeAI()
    {
        if (aiType == AiType.NONE)
        {
            return false;
        }
        if (aiType == AiType.BOSS)
        {
            return false;
        }
        if (aiType == AiType.GIMMICK)
        {
            return false;
        }
        return false;
    }

    /// <summary>
    /// Every condition must hold. NONE, BOSS and GIMMICK units never run Update or MyUpdate here. A
    /// thrown slave stays frozen until OnCollisionEnter clears isSlaveThrowing.
    /// </summary>
    public bool isActiveUpdate()
    {
        if (aiType == AiType.NONE)
        {
            return false;
        }
        if (!active)
        {
            return false;
        }

        if (!activeDist)
        {
            return false;
        }
        //Enemyの場合 EnemyRoot(initPosObject)からの距離によるActiveControlは MyUpdate()で制御
        //まずはPlayer近くによるUpdate制御
        if (aiType == AiType.BOSS)
        {
            return false;
        }
        if (aiType == AiType.GIMMICK)
        {
            return false;
        }

        if (!personalActive)
        {
            return false;
        }

        if (isSlaveThrowing)
        {
            return false;
        }

        return true;
    }

    //AIがレイヤー制御分岐が上手〜〜くいかなかったので、ルーチンで対応
    private void SlaveCompaniondistanceManage()
    {
        // A forced target leaves the distances untouched.
        if (forceTarget)
        {
            return;
        }

        if (enemy || enemy != null)
        {
            if (aiType == AiType.SLAVE)
            {
                this.companionstartdistance = this.companionstartdistanceExistEnemy;
            }
            else
            {
                this.companionstartdistance = this._companionstartdistance;
            }
            this.companionstopdistance = this._companionstopdistance;
        }
        else
        {
            // Without an enemy, both distances drop to 1, so the follow check in Update makes the
            // slave run back whenever it is more than 1 unit from its leader.
            this.viewdistance = this._viewdistance;
            this.companionstartdistance = 1.0f;
            this.companionstopdistance = 1.0f;
        }
    }

    public void SetForceTarget(Transform target)
    {
        forceTarget = target;
    }

    private void targetSelect()
    {
        // Territory rule for enemies: once the unit is beyond activeRange from home, it keeps a
        // target only while that target is also inside the range. For example, with activeRange
        // 40, a unit 45 from home chasing a player 50 from home drops the player and heads home.
        if (aiType == AiType.ENEMY)
        {
            float dist_sqr = (this.transform.position - initPosObject.transform.position).sqrMagnitude;
            if (dist_sqr > this.activeRange * this.activeRange) //テリトリーから出たらアクティブ行動根拠のターゲットを捨てる
            {
                if (enemy != null)
                {
                    float distEnm_sqr = (enemy.transform.position - initPosObject.transform.position).sqrMagnitude;
                    if (distEnm_sqr > this.activeRange * this.activeRange) //ターゲットがテリトリーから出たら捨てる
                    {
                        enemy = null;
                        targetlocateto = initPosObject.transform;
                        return;
                    }
                }
                else //テリトリーから出てターゲットがない場合はターゲット対象を行動根拠のテリトリータイプに変える
                {
                    targetlocateto = initPosObject.transform;
                    return;
                }
            }
        }

        // A forced target wins over everything but the territory return above; inactive objects
        // are ignored.
        if (forceTarget && forceTarget.gameObject.active)
        {
            enemy = forceTarget;
            targetlocateto = forceTarget;
            return;
        }

        viewdistance = _viewdistance;

        // One random opponent is drawn per think. Distances use only x and z, so height
        // differences never count.
        this.preEnemy = unitsManager.GetEnemyRandom(myteam.teamnumber);
        if (this.preEnemy)
        {
            float diffX = preEnemy.position.x - this.transform.position.x;
            float diffZ = preEnemy.position.z - this.transform.position.z;
            this.preEnDistSqr = (diffX * diffX) + (diffZ * diffZ);
        }

        if (this.companionleader)
        {
            //もし近くに別PtのEnemyがいたらそちらへターゲットを変更する

            float diffX = companionleader.position.x - this.transform.position.x;
            float diffZ = companionleader.position.z - this.transform.position.z;
            float distanceLeader_sqr = (diffX * diffX) + (diffZ * diffZ);

            // A slave with no enemy takes the candidate when its leader is within
            // companionstartdistanceExistEnemy and the candidate is within viewdistance. Failing
            // that, if the leader is farther than companionstartdistance, the enemy is dropped and
            // the leader becomes the target.
            if (enemy == null &&
                this.preEnemy != null && this.preEnemy.gameObject.active &&
                aiType == AiType.SLAVE &&
                distanceLeader_sqr < this.companionstartdistanceExistEnemy * this.companionstartdistanceExistEnemy &&
                this.preEnDistSqr < this.viewdistance * this.viewdistance
                )
            {
                enemy = this.preEnemy;
                targetlocateto = enemy;
                return;
            }
            else if (this.companionstartdistance * this.companionstartdistance < distanceLeader_sqr)
            {
                enemy = null;
                targetlocateto = companionleader;
                return;
            }
        }

        if (this.preEnemy)
        {
            if (enemy && enemy.gameObject.active)
            {
                float diffX = enemy.position.x - this.transform.position.x;
                float diffZ = enemy.position.z - this.transform.position.z;
                float distanceEnemy_sqr = (diffX * diffX) + (diffZ * diffZ);

                //新しく見つけた方が近かったら変更する
                if (this.preEnDistSqr < distanceEnemy_sqr && this.preEnDistSqr < this.viewdistance * this.viewdistance)
                {
                    enemy = this.preEnemy;
                    targetlocateto = enemy;
                    return;
                }
                else if (distanceEnemy_sqr < this.viewdistance * this.viewdistance)
                {
                    targetlocateto = enemy;
                    return;
                }
            }
            else if (this.preEnDistSqr < this.viewdistance * this.viewdistance && this.preEnemy.gameObject.active)
            {
                enemy = this.preEnemy;
                targetlocateto = enemy;
                return;
            }
        }

        // The leader only fills an empty target, so an older target set at an earlier think is not
        // replaced here.
        if (targetlocateto == null && this.companionleader)
        {
            targetlocateto = this.companionleader;
        }
    }

    //AI「考える」事を隔てて更新する用
    private void MyUpdate()
    {
        if (!isActiveUpdate())
        {
            return;
        }

        if (aiType == AiType.SLAVE)
        {
            SlaveCompaniondistanceManage();
        }

        targetSelect();

        if (targetlocateto)
        {
            Vector2 aim = new Vector2(targetlocateto.position.x - this.transform.position.x,
                                          targetlocateto.position.z - this.transform.position.z);
            float distTarget_sqr = aim.sqrMagnitude;

            // Inside RUN_SPEED_DECREASE_RADIUS R, speed falls off as sin(d/R·π/2)^0.2. With R 12
            // and base 8, at d 6 the factor is sin(π/4)^0.2 ≈ 0.93, about 7.46; at d 0 it is 0,
            // and at d 12 it is the full 8.
            if (distTarget_sqr < RUN_SPEED_DECREASE_RADIUS * RUN_SPEED_DECREASE_RADIUS)
            {
                runspeed = _runspeed * Mathf.Pow(Mathf.Sin(Mathf.Sqrt(distTarget_sqr) / RUN_SPEED_DECREASE_RADIUS * 0.5f * Mathf.PI), 0.2f);
            }
            else
            {
                runspeed = _runspeed;
                if (aiType == AiType.SLAVE)
                {
                    // Counts think intervals spent away from the target and wraps once the sum
                    // exceeds reactSlaveTime.
                    reactSlaveTimer += aiThinkingSpan;
                    if (reactSlaveTimer > reactSlaveTime)
                    {
                        reactSlaveTimer = 0.0f;
                    }
                }
            }
        }
        else
        {
            // With no target at all, the unit stands.
            attack = false;
            runn = false;
            idle = true;
        }
    }

    void Update()
    {
        if (!isActiveUpdate())
        {
            return;
        }

        // Thinking is throttled: the countdown is refilled with aiThinkingSpan, so target choice
        // lags the world by at most that span.
        restTimeToReThink -= Time.deltaTime;
        if (restTimeToReThink <= 0.0f)
        {
            restTimeToReThink = aiThinkingSpan;
            MyUpdate();
        }

        if (delaySE != null)
        {
            seDelayTimer += Time.deltaTime;
            if (seDelayTimer > delaySE.delay)
            {
                // The delay is zeroed so StartSE plays now instead of queuing again. It is then
                // restored so the SeObject keeps its setting for later calls.
                float originalDelay = delaySE.delay;
                delaySE.delay = 0;
                StartSE(delaySE);
                delaySE.delay = originalDelay;
                delaySE = null;
            }
        }

        // Positive when health dropped since last frame. Healing gives a negative value and no
        // sound.
        int diffDamage = prevHp - hpres.GetCurrenthealth();

        if (diffDamage > 0)
        {
            StartSE(kickbackSE);
        }
        prevHp = hpres.GetCurrenthealth();

        // With disablekickback set, damage only plays kickbackSE. Otherwise, losing more than
        // kickbackDamage in one frame (for example 2 when it is 1) starts the recoil.
        if (disablekickback)
        {
            //何もしないで
        }
        else if (diffDamage > kickbackDamage)
        {
            kback = true;
        }

        // Clearing playrun whenever the unit stops lets the run clip and sound start again on the
        // next run.
        if (!runn)
        {
            playrun = false;
        }

        if (dead)
        {
            attack = false;
            runn = false;

            // Destroy takes effect after this frame, so the rigidbody still exists below.
            // Meanwhile it is made kinematic and the collider is disabled.
            Destroy(rigidbody);
            if (rigidbody)
            {
                collider.enabled = false;
                rigidbody.isKinematic = true;
            }
            deadtime += Time.deltaTime;

            if (death && deadanim)
            {
                // For example, a 3 s death clip with deathanimationspeed 1.5 gets speed 2 and
                // finishes in 1.5 s.
                animation[death.name].speed = animation[death.name].length / deathanimationspeed;
                animation.CrossFade(death.name);//ここで死亡アニメ
                deadanim = false;
            }
        }
        else if (kback && !disablekickback)
        {
            // Recoil plays for kickbackTime seconds; then kback clears and normal behaviour
            // resumes.
            if (kickbackTimer < kickbackTime)
            {
                if (kickback)
                {
                    animation[kickback.name].speed = animation[kickback.name].length / kickbackspeed;
                    animation.CrossFade(kickback.name, 0.2f);//ここで仰け反りアニメ
                }
                kickbackTimer += Time.deltaTime;
                if (kickbackTimer >= kickbackTime)
                {
                    kickbackTimer = 0.0f;
                    kback = false;
                }

            }
        }
        else
        {
            // Refreshes the cached components of the current enemy before acting.
            initEnemyState();

            // A missing or deactivated enemy is dropped, but only by slaves.
            if (enemy == null || enemy != null && !enemy.gameObject.active)
            {
                ResetSlaveTarget();
            }

            if (targetlocateto)
            {
                Vector2 aim = new Vector2(this.transform.position.x - targetlocateto.position.x,
                                          this.transform.position.z - targetlocateto.position.z);
                float distTarget_sqr = aim.sqrMagnitude;

                if (attack)
                {
                    idle = false;
                    //攻撃モード
                    if (enemy && enemy.gameObject.active)
                    {
                        // Without attackLookLock, the unit turns toward the enemy on every attack
                        // frame. With it, the unit turns only at the strike and after
                        // playAttackTime.
                        if (!attackLookLock)
                        {
                            transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(enemy.transform.position - transform.position), 8.0f * Time.deltaTime);//敵の方向を向く//
                        }

                        // At timer zero the clip, effects and attackSE fire once. The timer then
                        // runs to attacktime, and the unit goes idle after playAttackTime. With
                        // 1.5 and 0.5, the unit strikes, stands from 0.5 s, and re-checks range at
                        // 1.5 s.
                        if (attacktimer == 0.0f)
                        {
                            attacktimer += Time.deltaTime;
                            if (attackLookLock)
                            {
                                transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(enemy.transform.position - transform.position), 8.0f * Time.deltaTime);//敵の方向を向く//
                            }
                            if (attackfight)
                            {
                                animation[attackfight.name].speed = animation[attackfight.name].length / attackspeed;
                                animation.CrossFade(attackfight.name);//ここで攻撃アニメ
                                if (aiType == AiType.SLAVE)
                                {
                                    // Effect names go by SendMessage to this object's components.
                                    // Slaves pass their leader's tag, so their effect depends on
                                    // which leader they follow.
                                    this.SendMessage("SetCustomObject", companionleader.tag);//攻撃エフェクト
                                    this.SendMessage("SetCustomObject", "ImpactEffect");
                                }
                                else
                                {
                                    this.SendMessage("SetCustomObject", "Attack");//攻撃エフェクト
                                    this.SendMessage("SetCustomObject", "ImpactEffect");
                                }
                                StartSE(attackSE);
                            }
                        }
                        else if (attacktimer < attacktime)
                        {
                            if (attacktimer > playAttackTime)
                            {
                                if (attackLookLock)
                                {
                                    transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(enemy.transform.position - transform.position), 8.0f * Time.deltaTime);//敵の方向を向く//
                                }
                                idle = true;
                            }
                            attacktimer += Time.deltaTime;
                        }
                        else
                        {
                            attacktimer = 0.0f;
                            attack = false;
                            runn = false;
                            idle = true;
                        }

                    }
                    else
                    {
                        // If the enemy vanished mid-attack, cancel the attack and stand.
                        attack = false;
                        runn = false;
                        idle = true;
                    }

                }
                else
                {
                    //非攻撃時
                    if (initPosObject != null && targetlocateto == initPosObject.transform)
                    {
                        // Returning home ends once within about 3.16 units (squared distance 10).
                        // Clearing targetlocateto lets targetSelect choose again, and the return
                        // skips this frame's idle animation and upright fix.
                        if (distTarget_sqr > 10.0f)
                        {
                            runn = true;
                        }
                        else
                        {
                            targetlocateto = null;
                            runn = false;
                            return;
                        }
                    }
                    else if (enemy && targetlocateto.Equals(enemy))
                    {
                        // Inside attackrange the unit stops, and the next frame enters the attack
                        // cycle.
                        if (distTarget_sqr > attackrange * attackrange)
                        {
                            runn = true;
                            attack = false;
                        }
                        else
                        {
                            runn = false;
                            attack = true;
                        }
                    }
                    else if (companionleader)
                    {
                        attack = false;

                        // Following a leader uses only companionstartdistance here: run while
                        // farther, otherwise stand.
                        if (distTarget_sqr > companionstartdistance * companionstartdistance)
                        {
                            runn = true;
                        }
                        else
                        {
                            runn = false;
                        }
                    }
                    else
                    {
                        // A target that is neither home, the enemy nor the leader gets no
                        // movement.
                        return;
                    }

                    Vector3 targetPos = targetlocateto.position;
                    if (doChaseTargetForward)
                    {
                        // Predicts where a moving target will be. An AI on the target reports its
                        // runspeed; otherwise speed is read through a
                        // PlatformCharacterMotionAccessor added once to this object. The aim point
                        // moves speed × chaseForwardRate × 0.5 along the target's forward, e.g. 8
                        // × 0.5 × 0.5 = 2 units ahead.
                        Component enemyAIComponent = targetlocateto.GetComponent("AI");
                        float speed = 0;
                        if (enemyAIComponent == null)
                        {
                            if (characterMotionAccessor == null)
                            {
                                Component motorComponent = targetlocateto.GetComponent("PlatformCharacterMotor");
                                if (motorComponent != null)
                                {
                                    characterMotionAccessor = gameObject.AddComponent("PlatformCharacterMotionAccessor") as PlatformCharacterMotionAccessor;
                                    characterMotionAccessor.SetTarget(motorComponent);
                                }
                            }

                            if (characterMotionAccessor != null)
                            {
                                characterMotionAccessor.UpdateSpeed();
                                speed = characterMotionAccessor.GetSpeed();
                            }
                        }
                        else
                        {
                            speed = (enemyAIComponent as AI).runspeed;
                        }
                        targetPos += speed * targetlocateto.forward * chaseForwardRate * 0.5f;
                    }

                    transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(targetPos - transform.position), 8.0f * Time.deltaTime);//対象のキャラクターの方向を向く//
                    if (runn)
                    {
                        if (rigidbody)
                        {
                            rigidbody.isKinematic = false;
                        }

                        // Removes the pitch and roll that LookRotation adds toward a higher or
                        // lower target, so the unit moves horizontally.
                        transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);//キャラクターを直立に補正をかける//
                        transform.position += transform.forward * runspeed * Time.deltaTime;//対象キャラクターのほうへ進む//
                        // playrun makes the run clip and sound start once per stretch of running,
                        // not every frame.
                        if (run && !playrun)
                        {
                            playrun = true;
                            animation[run.name].speed = animation[run.name].length / runanimationspeed;
                            animation.CrossFade(run.name);//走るアニメ						

                            if (audio != null)
                            {
                                // Starts the run sound unless the attack clip is still playing, so
                                // footsteps do not cut off an attack sound.
                                if (!audio.isPlaying || audio.clip == null || attackSE.ac == null || audio.clip != attackSE.ac)
                                {
                                    StartSE(runSE);
                                }
                            }
                        }
                        idle = false;
                    }
                }
            }

            // The stand clip is issued again on every idle frame; standSE starts unless it or the
            // attack clip is still playing.
            if (idle)
            {
                if (stand)
                {
                    animation[stand.name].speed = animation[stand.name].length / idleAnimationSpeed;
                    animation.CrossFade(stand.name);//立ってるアニメ
                    if (audio != null && (!audio.isPlaying || (audio.clip != standSE.ac && audio.clip != attackSE.ac)))
                        StartSE(standSE);
                }
            }
            transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);//キャラクターを立たせる//
        }

    }

    private void initEnemyState()
    {
        // Looks up health, AI and team only when the enemy differs from preEnemy or nothing is
        // cached yet, rather than calling GetComponent every frame.
        if (enemy)
        {
            if (this.preEnemy && enemy == this.preEnemy)
            {
                if (this.enhealth)
                {
                }
                else
                {
                    enhealth = enemy.GetComponent("health") as health;
                    enAI = enemy.GetComponent("AI") as AI;
                    enteam = enemy.GetComponent("team") as team;
                }
            }
            else
            {
                preEnemy = enemy;
                enhealth = enemy.GetComponent("health") as health;
                enAI = enemy.GetComponent("AI") as AI;
                enteam = enemy.GetComponent("team") as team;
            }
        }
        else
        {
            enhealth = null;
            enAI = null;
            enteam = null;
        }
    }

    public bool isSlave()
    {
        return aiType == AiType.SLAVE;
    }

    public void ResetSlaveTarget()
    {
        // Only slaves forget their enemy; enemy units keep theirs until targetSelect drops it.
        if (aiType == AiType.SLAVE)
        {
            enemy = null;
        }
    }

    private static int slaveLayer;
    private static int slaveFlyingLayer;
    void OnCollisionEnter(Collision other)
    {
        // Landing on a Field-tagged collider ends a throw, so isActiveUpdate lets the unit act
        // again, and moves it from the flying layer back to the slave layer.
        if (other.gameObject.CompareTag("Field"))
        {
            this.isSlaveThrowing = false;
            if (this.gameObject.layer == slaveFlyingLayer)
            {
                this.gameObject.layer = slaveLayer;
            }

            if (aiType == AiType.SLAVE)
            {
                animation.CrossFade(stand.name);
            }
        }
    }
    public void StartSE(SeObject se)
    {
        if (se.ac != null && audio != null)
        {
            // Delays over 1 ms are queued for Update. Shorter ones play now, overwriting pitch,
            // loop and clip on the single AudioSource.
            if (se.delay > 0.001f)
            {
                this.delaySE = se;
                this.seDelayTimer = 0;
            }
            else
            {
                audio.pitch = se.pitch;
                audio.loop = se.loop;
                audio.clip = se.ac;
                SoundUtility.PlaySoundByCurrentSEVolume(audio, se.volume);
            }
        }
    }

    /// <summary>
    /// Radius inside which MyUpdate slows a unit near its target. It is static and public, so a
    /// change affects every unit.
    /// </summary>
    static public float RUN_SPEED_DECREASE_RADIUS = 12.0f;
}
