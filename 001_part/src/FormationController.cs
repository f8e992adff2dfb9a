/*
 * Moves the player's allied units into one of nine formations and keeps the formation UI, stat
 * pop-ups and hold-position toggle in step with them. FormationAwake must run first: it finds the
 * player and the scene, builds the stat table for the starting formation, and indexes the tagged
 * node objects by name. Each frame, Update toggles hold position and keeps the formation centre on
 * the player while not holding. It then either previews a formation chosen by stick direction or
 * cycle order, or tells the player to enter formation change. SetFormation or SetFormationByIndex
 * then gives each unit a node and the chosen formation's stats through ChangeFormation.
 */
using Boo.Lang.Runtime;
using System;
using System.Reflection;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class FormationController : MonoBehaviour
{
    /// <summary>
    /// Number of formations, the same as the nine entries in each stat array and the nine tags
    /// Formation0 to Formation8.
    /// </summary>
    [NonSerialized]
    private static int FORMATION_MAX_COUNT = 9;

    /// <summary>
    /// Stats currently applied to units, keyed attack, defense, viewdistance, runspeed and range;
    /// ChangeFormation passes this one table to every unit through SetParams.
    /// </summary>
    public System.Collections.Hashtable param;

    /// <summary>
    /// Formation applied by the previous ChangeFormation; if it differs from state there, targets
    /// and hold position are reset.
    /// </summary>
    public FormationStatus prev_state;

    /// <summary>
    /// Selected formation. Its integer value indexes the five stat arrays, so it must be 0 to 8
    /// whenever stats are read.
    /// </summary>
    public FormationStatus state;

    public FormationStatus next_state;

    private SlaveController slaveController;

    public PlayerController playerController;

    private GameObject player;

    /// <summary>
    /// Radius, in world units, of the circle formation's ring.
    /// </summary>
    private int scale;

    /// <summary>
    /// Count of matched units from the last ChangeFormation; ChangeFormationCircle splits the ring
    /// by it.
    /// </summary>
    private int slave_num;

    public string targetName;

    private string formationStayUIPartName;

    /// <summary>
    /// Stay indicator UI object, reached through late-bound SendMessage calls for its fade tweens.
    /// </summary>
    private object formationStayUIPart;

    private System.Collections.Hashtable formation;

    /// <summary>
    /// Node tables for each formation, filled in FormationAwake from objects tagged Formation0 to
    /// Formation8 and keyed by object name, so ChangeFormation can look nodes up as Node0, Node1
    /// and so on; when names repeat, only the last object found is kept.
    /// </summary>
    private System.Collections.Hashtable formation0;

    private System.Collections.Hashtable formation1;

    private System.Collections.Hashtable formation2;

    private System.Collections.Hashtable formation3;

    private System.Collections.Hashtable formation4;

    private System.Collections.Hashtable formation5;

    private System.Collections.Hashtable formation6;

    private System.Collections.Hashtable formation7;

    private System.Collections.Hashtable formation8;

    /// <summary>
    /// Ring slot objects tagged Cluster0, keyed by name and looked up as ClusterPos0, ClusterPos1
    /// and so on.
    /// </summary>
    private System.Collections.Hashtable cluster0;

    /// <summary>
    /// Most ring slots the circle formation lays out; with more units than this, the ring still has
    /// 33 slots.
    /// </summary>
    private int cluster0_num;

    /// <summary>
    /// SceneController held as object, so its isPause and isChangingFormation flags are read by
    /// late-bound property lookups; null until FormationAwake.
    /// </summary>
    private object scene;

    /// <summary>
    /// True while units hold position; Update then stops moving the formation centre with the
    /// player.
    /// </summary>
    public bool isStay;

    /// <summary>
    /// True until the first ChangeFormation completes, which keeps stat pop-ups from showing for
    /// the initial placement.
    /// </summary>
    private bool isInitForm;

    public GameObject lightObj;

    /// <summary>
    /// Attack and defense last applied; ChangeFormation compares the new formation's values with
    /// these to choose up or down pop-ups.
    /// </summary>
    private int prevAttack;

    private int prevDefense;

    /// <summary>
    /// When set, the next stay press is swallowed and the flag cleared instead of toggling hold
    /// position.
    /// </summary>
    public bool isStayInputCancel;

    /// <summary>
    /// Input flags and stick vector read by Update and GetAxisFormationStatus; nothing in this
    /// class sets them.
    /// </summary>
    [HideInInspector]
    public bool inputFormation;

    [HideInInspector]
    public bool inputFormationWait;

    [HideInInspector]
    public bool inputStay;

    [HideInInspector]
    public Vector3 inputVector;

    public AudioClip staySE;

    public AudioClip stayOffSE;

    public AudioClip changeSE;

    /// <summary>
    /// Per-formation stats, one entry per index 0 to 8; for example, index 2 gives attack 50,
    /// defense 5, view distance 16, run speed 11 and range 1.
    /// </summary>
    public UnityScript.Lang.Array attacks = new UnityScript.Lang.Array(new object[] { 30, 35, 50, 35, 40, 30, 32, 40, 40 });

    public UnityScript.Lang.Array defenses = new UnityScript.Lang.Array(new object[] { 25, 15, 5, 10, 15, 15, 10, 15, 10 });

    public UnityScript.Lang.Array viewdistances = new UnityScript.Lang.Array(new object[] { 8, 12, 16, 16, 12, 8, 16, 12, 18 });

    public UnityScript.Lang.Array runspeeds = new UnityScript.Lang.Array(new object[] { 9, 10, 11, 11, 10, 14, 12, 11, 18 });

    public UnityScript.Lang.Array ranges = new UnityScript.Lang.Array(new object[] { 1, 1, 1, 2, 1, 2, 8, 4, 1 });

    public int attackBase = 10;

    public int defenseBase = 10;

    public FormationController()
    {
        this.scale = 10;
        // Must stay "Slave(Clone)" for ChangeFormation to match any unit, since it also tests that
        // literal name.
        this.targetName = "Slave(Clone)";
        this.formationStayUIPartName = "stage_ui_fromation_stay";
        this.cluster0_num = 33;
        this.isInitForm = true;
    }

    /// <summary>
    /// Maps indexes 0 to 8 to formations in stat-array order; any other index gives NONE, which the
    /// SetFormation and UI methods ignore.
    /// </summary>
    public static FormationStatus FormationIndexToStatus(int index)
    {
        switch (index)
        {
            case 0:
            {
                return FormationStatus.CIRCLE;
            }
            case 1:
            {
                return FormationStatus.FISHSKIN;
            }
            case 2:
            {
                return FormationStatus.CRANEWING;
            }
            case 3:
            {
                return FormationStatus.ECHELON;
            }
            case 4:
            {
                return FormationStatus.CRESCENTMOON;
            }
            case 5:
            {
                return FormationStatus.SINGLE_LINE;
            }
            case 6:
            {
                return FormationStatus.DOUBLE_LINE;
            }
            case 7:
            {
                return FormationStatus.ALLOW;
            }
            case 8:
            {
                return FormationStatus.DRAGONSWIRL;
            }
            default:
            {
                return FormationStatus.NONE;
            }
        }
    }

    /// <summary>
    /// Inverse of FormationIndexToStatus; NONE or any unlisted status gives -1.
    /// </summary>
    public static int FormationStatusToIndex(FormationStatus st)
    {
        if (st == FormationStatus.CIRCLE)
        {
            return 0;
        }
        if (st == FormationStatus.FISHSKIN)
        {
            return 1;
        }
        if (st == FormationStatus.CRANEWING)
        {
            return 2;
        }
        if (st == FormationStatus.ECHELON)
        {
            return 3;
        }
        if (st == FormationStatus.CRESCENTMOON)
        {
            return 4;
        }
        if (st == FormationStatus.SINGLE_LINE)
        {
            return 5;
        }
        if (st == FormationStatus.DOUBLE_LINE)
        {
            return 6;
        }
        if (st == FormationStatus.ALLOW)
        {
            return 7;
        }
        if (st == FormationStatus.DRAGONSWIRL)
        {
            return 8;
        }
        return -1;
    }

    public static int GetFormationMaxCount()
    {
        return FormationController.FORMATION_MAX_COUNT;
    }

    /// <summary>
    /// Must run before Update does anything, since scene stays null until here and Update returns
    /// early while it is null.
    /// </summary>
    public virtual void FormationAwake(FormationStatus initFormation)
    {
        this.isInitForm = true;
        this.isStay = false;
        this.player = GameObject.Find("Player");
        this.scene = GameObject.Find("Player").GetComponent("SceneController") as SceneController;
        this.state = initFormation;
        // Stats for the starting formation. param is non-null from here on, so ChangeFormation
        // never takes its build-from-null branch afterwards.
        this.param = new System.Collections.Hashtable();
        this.param["attack"] = this.attacks[(int)this.state];
        this.param["defense"] = this.defenses[(int)this.state];
        this.param["viewdistance"] = this.viewdistances[(int)this.state];
        this.param["runspeed"] = this.runspeeds[(int)this.state];
        this.param["range"] = this.ranges[(int)this.state];

        this.ChangeUIFormation(this.state);

        // Seeding these with the starting values means the first change's pop-ups compare against
        // this formation.
        this.prevAttack = RuntimeServices.UnboxInt32(this.attacks[(int)this.state]);
        this.prevDefense = RuntimeServices.UnboxInt32(this.defenses[(int)this.state]);
        // SlaveController and PlayerController must be on the object named Player; Update reads
        // playerController for its dead check.
        this.slaveController = (SlaveController)this.player.GetComponent("SlaveController");
        this.playerController = (PlayerController)this.player.GetComponent("PlayerController");
        // Found by name once; Update and ResetStayFromStageShift send fade messages to it.
        this.formationStayUIPart = GameObject.Find(this.formationStayUIPartName);
        this.audio.volume = ConfigUnity.getCurrentSEVolume();
        this.lightObj.SetActive(false);

        GameObject formationNode;

        GameObject[] Formation0Obj = null;
        Formation0Obj = GameObject.FindGameObjectsWithTag("Formation0");

        this.formation0 = new System.Collections.Hashtable();

        for (int i = 0; i < Formation0Obj.Length; i++)
        {
            formationNode = Formation0Obj[i];
            this.formation0[formationNode.name] = formationNode;
        }

        GameObject[] Cluster0Obj = null;
        Cluster0Obj = GameObject.FindGameObjectsWithTag("Cluster0");
        this.cluster0 = new System.Collections.Hashtable();

        for (int i = 0; i < Cluster0Obj.Length; i++)
        {
            formationNode = Cluster0Obj[i];
            this.cluster0[formationNode.name] = formationNode;
        }

        GameObject[] Formation1Obj = null;
        Formation1Obj = GameObject.FindGameObjectsWithTag("Formation1");
        this.formation1 = new System.Collections.Hashtable();

        for (int i = 0; i < Formation1Obj.Length; i++)
        {
            formationNode = Formation1Obj[i];
            this.formation1[formationNode.name] = formationNode;
        }

        GameObject[] Formation2Obj = null;
        Formation2Obj = GameObject.FindGameObjectsWithTag("Formation2");
        this.formation2 = new System.Collections.Hashtable();

        for (int i = 0; i < Formation2Obj.Length; i++)
        {
            formationNode = Formation2Obj[i];
            this.formation2[formationNode.name] = formationNode;
        }

        GameObject[] Formation3Obj = null;
        Formation3Obj = GameObject.FindGameObjectsWithTag("Formation3");
        this.formation3 = new System.Collections.Hashtable();

        for (int i = 0; i < Formation3Obj.Length; i++)
        {
            formationNode = Formation3Obj[i];
            this.formation3[formationNode.name] = formationNode;
        }

        GameObject[] Formation4Obj = null;
        Formation4Obj = GameObject.FindGameObjectsWithTag("Formation4");
        this.formation4 = new System.Collections.Hashtable();
        for (int i = 0; i < Formation4Obj.Length; i++)
        {
            formationNode = Formation4Obj[i];
            this.formation4[formationNode.name] = formationNode;
        }

        GameObject[] Formation5Obj = null;
        Formation5Obj = GameObject.FindGameObjectsWithTag("Formation5");
        this.formation5 = new System.Collections.Hashtable();
        for (int i = 0; i < Formation5Obj.Length; i++)
        {
            formationNode = Formation5Obj[i];
            this.formation5[formationNode.name] = formationNode;
        }

        GameObject[] Formation6Obj = null;
        Formation6Obj = GameObject.FindGameObjectsWithTag("Formation6");
        this.formation6 = new System.Collections.Hashtable();
        for (int i = 0; i < Formation6Obj.Length; i++)
        {
            formationNode = Formation6Obj[i];
            this.formation6[formationNode.name] = formationNode;
        }

        GameObject[] Formation7Obj = null;
        Formation7Obj = GameObject.FindGameObjectsWithTag("Formation7");
        this.formation7 = new System.Collections.Hashtable();
        for (int i = 0; i < Formation7Obj.Length; i++)
        {
            formationNode = Formation7Obj[i];
            this.formation7[formationNode.name] = formationNode;
        }

        GameObject[] Formation8Obj = null;
        Formation8Obj = GameObject.FindGameObjectsWithTag("Formation8");
        this.formation8 = new System.Collections.Hashtable();

        for (int i = 0; i < Formation8Obj.Length; i++)
        {
            formationNode = Formation8Obj[i];
            this.formation8[formationNode.name] = formationNode;
        }
        // Clears any pop-ups still showing before the first formation is applied.
        GameObject.Find("PopUp").SendMessage("ResetAllPopUp", SendMessageOptions.DontRequireReceiver);
        // prev_state equals state here, so applying the starting formation does not trigger
        // ResetTargetAndStay.
        this.prev_state = this.state;

    }

    public virtual void Update()
    {
        // Nothing happens before FormationAwake has set scene.
        if (RuntimeServices.EqualityOperator(this.scene, null))
        {
            return;
        }
        // Together with the next check, the body runs only when the scene is neither paused nor
        // changing formation.
        if (RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(this.scene, "isPause")) && !RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(this.scene, "isChangingFormation")))
        {
            return;
        }
        if (!RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(this.scene, "isChangingFormation")))
        {
            if (this.inputStay)
            {
                // A pending cancel consumes this press and ends the frame, so the toggle, centring
                // and formation input wait until the next frame.
                if (this.isStayInputCancel)
                {
                    this.isStayInputCancel = false;
                    return;
                }

                // stay
                if (!this.isStay)
                {
                    // Turning hold position on plays staySE and fades the stay indicator in;
                    // turning it off below plays stayOffSE and fades it out.
                    audio.clip = this.staySE;
                    SoundUtility.PlaySoundByCurrentSEVolume(audio);
                    this.isStay = true;
                    UnityRuntimeServices.Invoke(this.formationStayUIPart, "SendMessage", new object[2]
					{
						"TweenColorFadeIn",
						SendMessageOptions.DontRequireReceiver
					}, typeof(MonoBehaviour));
                }
                else
                {
                    audio.clip = this.stayOffSE;
                    SoundUtility.PlaySoundByCurrentSEVolume(audio);
                    this.isStay = false;
                    UnityRuntimeServices.Invoke(this.formationStayUIPart, "SendMessage", new object[2]
					{
						"TweenColorFadeOut",
						SendMessageOptions.DontRequireReceiver
					}, typeof(MonoBehaviour));
                }
            }
            // While not holding, the formation centre copies the player's position and rotation
            // every frame; with hold on, it stays where it was left.
            if (!this.isStay)
            {
                this.SetFormationCenterPositionToPlayerPosition();
            }
            // While waiting for a formation choice, the stick direction picks the preview, or else
            // the next formation after state in the cycle; only the UI preview changes, not state.
            if (this.inputFormationWait && !this.inputFormation)
            {
                FormationStatus fST;
                fST = this.GetAxisFormationStatus();
                if (fST == FormationStatus.NONE)
                {
                    fST = this.GetNextFormationStatus(this.state);
                }
                this.PreChangeUIFormation(fST);
            }
            else
            {
                // A dead player cannot start a formation change.
                if (this.playerController.CheckDead())
                {
                    return;
                }
                // Confirming plays changeSE and tells the player to enter its formation-change
                // status; state itself is not changed here.
                if (this.inputFormation)
                {
                    audio.clip = this.changeSE;
                    SoundUtility.PlaySoundByCurrentSEVolume(audio);
                    this.player.SendMessage("ChangeStatusToFormationChange", SendMessageOptions.DontRequireReceiver);
                }
            }
        }
    }

    /// <summary>
    /// Does nothing until FormationAwake has found the player.
    /// </summary>
    public virtual void SetFormationCenterPositionToPlayerPosition()
    {
        if (this.player != null)
        {
            base.gameObject.transform.position = this.player.transform.position;
            base.gameObject.transform.rotation = this.player.transform.rotation;
        }
    }

    /// <summary>
    /// Preview only: updates the UI highlight. An index outside 0 to 8 gives NONE and sends
    /// nothing.
    /// </summary>
    public virtual void SetPreFormationByIndex(int index)
    {
        FormationStatus fST;
        fST = FormationController.FormationIndexToStatus(index);
        this.PreChangeUIFormation(fST);
    }

    /// <summary>
    /// Sets state before SetFormation, so ChangeFormation reads the new formation's stats and
    /// compares it against prev_state.
    /// </summary>
    public virtual void SetFormationByIndex(int index)
    {
        FormationStatus fST;
        fST = FormationController.FormationIndexToStatus(index);
        this.state = fST;
        this.SetFormation(fST);
    }

    /// <summary>
    /// Circle is the only formation that also moves ring slots. It does so after ChangeFormation
    /// because it needs the unit count ChangeFormation has just stored. NONE or an unlisted status
    /// does nothing.
    /// </summary>
    public virtual void SetFormation(FormationStatus st)
    {
        if (st == FormationStatus.CIRCLE)
        {
            this.ChangeFormation(this.formation0);
            this.ChangeFormationCircle();
            return;
        }
        if (st == FormationStatus.FISHSKIN)
        {
            this.ChangeFormation(this.formation1);
            return;
        }
        if (st == FormationStatus.CRANEWING)
        {
            this.ChangeFormation(this.formation2);
            return;
        }
        if (st == FormationStatus.ECHELON)
        {
            this.ChangeFormation(this.formation3);
            return;
        }
        if (st == FormationStatus.CRESCENTMOON)
        {
            this.ChangeFormation(this.formation4);
            return;
        }
        if (st == FormationStatus.SINGLE_LINE)
        {
            this.ChangeFormation(this.formation5);
            return;
        }
        if (st == FormationStatus.DOUBLE_LINE)
        {
            this.ChangeFormation(this.formation6);
            return;
        }
        if (st == FormationStatus.ALLOW)
        {
            this.ChangeFormation(this.formation7);
            return;
        }
        if (st == FormationStatus.DRAGONSWIRL)
        {
            this.ChangeFormation(this.formation8);
            return;
        }
    }

    /// <summary>
    /// Maps the stick to one of eight formations by direction, with 0.3 as the dead zone on each
    /// axis. Down is CIRCLE, then counterclockwise: down-right FISHSKIN, right CRANEWING, up-right
    /// ECHELON, up CRESCENTMOON, up-left SINGLE_LINE, left DOUBLE_LINE, down-left ALLOW. Example: x
    /// 0.5 and z -0.6 pass the down-right test and give FISHSKIN. DRAGONSWIRL is never returned,
    /// and a component of exactly plus or minus 0.3 can fail every test and give NONE.
    /// </summary>
    public virtual FormationStatus GetAxisFormationStatus()
    {
        if (Mathf.Abs(this.inputVector.x) > 0.3f || !(Mathf.Abs(this.inputVector.z) <= 0.3f))
        {
            if (!(Mathf.Abs(this.inputVector.x) >= 0.3f) && !(this.inputVector.z >= -0.3f))
            {
                return FormationStatus.CIRCLE;
            }
            if (!(this.inputVector.x <= 0.3f) && !(this.inputVector.z >= -0.3f))
            {
                return this.FormationStatusLevelLimitter(FormationStatus.FISHSKIN, 1);
            }
            if (!(this.inputVector.x <= 0.3f) && !(Mathf.Abs(this.inputVector.z) >= 0.3f))
            {
                return this.FormationStatusLevelLimitter(FormationStatus.CRANEWING, 2);
            }
            if (!(this.inputVector.x <= 0.3f) && !(this.inputVector.z <= 0.3f))
            {
                return this.FormationStatusLevelLimitter(FormationStatus.ECHELON, 3);
            }
            if (!(Mathf.Abs(this.inputVector.x) >= 0.3f) && !(this.inputVector.z <= 0.3f))
            {
                return this.FormationStatusLevelLimitter(FormationStatus.CRESCENTMOON, 4);
            }
            if (!(this.inputVector.x >= -0.3f) && !(this.inputVector.z <= 0.3f))
            {
                return this.FormationStatusLevelLimitter(FormationStatus.SINGLE_LINE, 5);
            }
            if (!(this.inputVector.x >= -0.3f) && !(Mathf.Abs(this.inputVector.z) >= 0.3f))
            {
                return this.FormationStatusLevelLimitter(FormationStatus.DOUBLE_LINE, 6);
            }
            if (!(this.inputVector.x >= -0.3f) && !(this.inputVector.z >= -0.3f))
            {
                return this.FormationStatusLevelLimitter(FormationStatus.ALLOW, 7);
            }
        }
        return FormationStatus.NONE;
    }

    /// <summary>
    /// The stick direction wins when it is outside the dead zone. Otherwise the cycle goes from
    /// CIRCLE through ALLOW in index order and wraps back to CIRCLE, never reaching DRAGONSWIRL.
    /// DRAGONSWIRL, NONE or any unlisted status returns the enum's default value.
    /// </summary>
    public virtual FormationStatus GetNextFormationStatus(FormationStatus st)
    {
        FormationStatus fST1;

        fST1 = this.GetAxisFormationStatus();
        if (fST1 != FormationStatus.NONE)
        {
            return fST1;
        }
        if (st == FormationStatus.CIRCLE)
        {
            return this.FormationStatusLevelLimitter(FormationStatus.FISHSKIN, 1);
        }
        if (st == FormationStatus.FISHSKIN)
        {
            return this.FormationStatusLevelLimitter(FormationStatus.CRANEWING, 2);
        }
        if (st == FormationStatus.CRANEWING)
        {
            return this.FormationStatusLevelLimitter(FormationStatus.ECHELON, 3);
        }
        if (st == FormationStatus.ECHELON)
        {
            return this.FormationStatusLevelLimitter(FormationStatus.CRESCENTMOON, 4);
        }
        if (st == FormationStatus.CRESCENTMOON)
        {
            return this.FormationStatusLevelLimitter(FormationStatus.SINGLE_LINE, 5);
        }
        if (st == FormationStatus.SINGLE_LINE)
        {
            return this.FormationStatusLevelLimitter(FormationStatus.DOUBLE_LINE, 6);
        }
        if (st == FormationStatus.DOUBLE_LINE)
        {
            return this.FormationStatusLevelLimitter(FormationStatus.ALLOW, 7);
        }
        if (st == FormationStatus.ALLOW)
        {
            return this.FormationStatusLevelLimitter(FormationStatus.CIRCLE, 8);
        }
        return default(FormationStatus);
    }

    /// <summary>
    /// Returns the requested status unchanged; the second argument is not read here.
    /// </summary>
    public virtual FormationStatus FormationStatusLevelLimitter(FormationStatus st, int limmiter)
    {
        return st;
    }

    public virtual FormationStatus GetCurrentFormationStatus()
    {
        return this.state;
    }

    public virtual int GetCurrentFormationIndex()
    {
        return FormationController.FormationStatusToIndex(this.state);
    }

    /// <summary>
    /// Always 9, whatever the player's level.
    /// </summary>
    public virtual int GetEnableFormationCount()
    {
        return FormationController.GetFormationMaxCount();
    }

    /// <summary>
    /// Sends the formation's index as a float to the UIFormation object as a preview. UIFormation
    /// must exist, and NONE sends nothing.
    /// </summary>
    public virtual void PreChangeUIFormation(FormationStatus st)
    {
        if (st == FormationStatus.CIRCLE)
        {
            GameObject.Find("UIFormation").SendMessage("PreUpdateNum", (object)0f);
            return;
        }
        if (st == FormationStatus.FISHSKIN)
        {
            GameObject.Find("UIFormation").SendMessage("PreUpdateNum", 1f);
            return;
        }
        if (st == FormationStatus.CRANEWING)
        {
            GameObject.Find("UIFormation").SendMessage("PreUpdateNum", 2f);
            return;
        }
        if (st == FormationStatus.ECHELON)
        {
            GameObject.Find("UIFormation").SendMessage("PreUpdateNum", 3f);
            return;
        }
        if (st == FormationStatus.CRESCENTMOON)
        {
            GameObject.Find("UIFormation").SendMessage("PreUpdateNum", 4f);
            return;
        }
        if (st == FormationStatus.SINGLE_LINE)
        {
            GameObject.Find("UIFormation").SendMessage("PreUpdateNum", 5f);
            return;
        }
        if (st == FormationStatus.DOUBLE_LINE)
        {
            GameObject.Find("UIFormation").SendMessage("PreUpdateNum", 6f);
            return;
        }
        if (st == FormationStatus.ALLOW)
        {
            GameObject.Find("UIFormation").SendMessage("PreUpdateNum", 7f);
            return;
        }
        if (st == FormationStatus.DRAGONSWIRL)
        {
            GameObject.Find("UIFormation").SendMessage("PreUpdateNum", 8f);
            return;
        }
    }

    /// <summary>
    /// Uses the same index mapping as PreChangeUIFormation but commits the choice with UpdateNum,
    /// then turns the light on only for CRESCENTMOON.
    /// </summary>
    public virtual void ChangeUIFormation(FormationStatus st)
    {
        if (st == FormationStatus.CIRCLE)
        {
            GameObject.Find("UIFormation").SendMessage("UpdateNum", (object)0f);
        }
        else
        {
            if (st == FormationStatus.FISHSKIN)
            {
                GameObject.Find("UIFormation").SendMessage("UpdateNum", 1f);
            }
            else
            {
                if (st == FormationStatus.CRANEWING)
                {
                    GameObject.Find("UIFormation").SendMessage("UpdateNum", 2f);
                }
                else
                {
                    if (st == FormationStatus.ECHELON)
                    {
                        GameObject.Find("UIFormation").SendMessage("UpdateNum", 3f);
                    }
                    else
                    {
                        if (st == FormationStatus.CRESCENTMOON)
                        {
                            GameObject.Find("UIFormation").SendMessage("UpdateNum", 4f);
                        }
                        else
                        {
                            if (st == FormationStatus.SINGLE_LINE)
                            {
                                GameObject.Find("UIFormation").SendMessage("UpdateNum", 5f);
                            }
                            else
                            {
                                if (st == FormationStatus.DOUBLE_LINE)
                                {
                                    GameObject.Find("UIFormation").SendMessage("UpdateNum", 6f);
                                }
                                else
                                {
                                    if (st == FormationStatus.ALLOW)
                                    {
                                        GameObject.Find("UIFormation").SendMessage("UpdateNum", 7f);
                                    }
                                    else
                                    {
                                        if (st == FormationStatus.DRAGONSWIRL)
                                        {
                                            GameObject.Find("UIFormation").SendMessage("UpdateNum", 8f);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        if (st == FormationStatus.CRESCENTMOON)
        {
            this.SetLight(true);
        }
        else
        {
            this.SetLight(false);
        }
    }

    /// <summary>
    /// Places ring slots ClusterPos0, ClusterPos1 and so on evenly around a circle of radius scale,
    /// centred on this object and at its height. With n matched units the step is 360 / n degrees;
    /// when n is above cluster0_num, 33 slots are used. Example: 4 units give 90 degrees, so slot 1
    /// lands at x + 10 cos 90 and z + 10 sin 90, ten units along z. Zero units returns at once,
    /// which also keeps the division away from zero.
    /// </summary>
    public virtual void ChangeFormationCircle()
    {
        if (this.slave_num == 0)
        {
            return;
        }
        float angleStep;
        angleStep = 0;
		object i;
        object clusterName;
        object x;
        object z;
        float y;
        Vector3 pos;
        object clusterObject;
        object transObj;

        if (slave_num <= this.cluster0_num)
        {
            angleStep = 360 / (this.slave_num * 1f);
            i = 0;
            while (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_LessThan", i, this.slave_num)))
            {
                // Needs Cluster0-tagged objects named ClusterPos0 up to one less than the count
                // being laid out.
                clusterName = RuntimeServices.op_Addition("ClusterPos", i.ToString());
                // The angle angleStep * i is in degrees and is converted to radians before Cos and Sin;
                // i is a boxed integer, so the arithmetic goes through late-bound operators.
                x = (float)(this.scale * Mathf.Cos(RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Multiply", RuntimeServices.InvokeBinaryOperator("op_Multiply", angleStep, i), (float)(Math.PI / 180f)))) + base.transform.position.x);
                y = base.transform.position.y;
                z = (float)(this.scale * Mathf.Sin(RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Multiply", RuntimeServices.InvokeBinaryOperator("op_Multiply", angleStep, i), (float)(Math.PI / 180f)))) + base.transform.position.z);
                pos = new Vector3(RuntimeServices.UnboxSingle(x), y, RuntimeServices.UnboxSingle(z));
                clusterObject = this.cluster0[clusterName];
                transObj = UnityRuntimeServices.GetProperty(clusterObject, "transform");
                RuntimeServices.SetProperty(transObj, "position", pos);
                UnityRuntimeServices.PropagateValueTypeChanges(new UnityRuntimeServices.ValueTypeChange[] { new UnityRuntimeServices.MemberValueTypeChange(clusterObject, "transform", transObj) });
               
                i = RuntimeServices.InvokeBinaryOperator("op_Addition", i, 1);
            }
        }
        else
        {
            // With more units than slots, only the 33 slots are laid out, 360 / 33, about 10.9
            // degrees apart.
            angleStep = 360 / (this.cluster0_num * 1f);
            i = 0;
            while (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_LessThan", i, this.cluster0_num)))
            {
               
                clusterName = RuntimeServices.op_Addition("ClusterPos", i.ToString());
                x = (float)(this.scale * Mathf.Cos(RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Multiply", RuntimeServices.InvokeBinaryOperator("op_Multiply", angleStep, i), (float)(Math.PI / 180f)))) + base.transform.position.x);
                y = base.transform.position.y;
                z = (float)(this.scale * Mathf.Sin(RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Multiply", RuntimeServices.InvokeBinaryOperator("op_Multiply", angleStep, i), (float)(Math.PI / 180f)))) + base.transform.position.z);
                pos = new Vector3(RuntimeServices.UnboxSingle(x), y, RuntimeServices.UnboxSingle(z));
                clusterObject = this.cluster0[clusterName];
                transObj = UnityRuntimeServices.GetProperty(clusterObject, "transform");
                RuntimeServices.SetProperty(transObj, "position", pos);
                UnityRuntimeServices.PropagateValueTypeChanges(new UnityRuntimeServices.ValueTypeChange[] { new UnityRuntimeServices.MemberValueTypeChange(clusterObject, "transform", transObj) });

                i = RuntimeServices.InvokeBinaryOperator("op_Addition", i, 1);
            }
        }
    }

    /// <summary>
    /// Applies the current state's stats and the given node table to every unit. It clears pop-ups
    /// and updates param, then hands out nodes, updates the UI and resets targets when the
    /// formation changed.
    /// </summary>
    public virtual void ChangeFormation(System.Collections.Hashtable nodes)
    {
        int count;
        GameObject[] slaveObjectList;
        Component component;
        GameObject unit;

        // Every object tagged character is a candidate; the filter below keeps only the units.
        slaveObjectList = GameObject.FindGameObjectsWithTag("character");
        GameObject.Find("PopUp").SendMessage("ResetAllPopUp", SendMessageOptions.DontRequireReceiver);
        // With a null param, the table is built fresh and no pop-ups are shown.
        if (RuntimeServices.EqualityOperator(this.param, null))
        {
            this.param = new System.Collections.Hashtable();
            this.param["attack"] = this.attacks[(int)this.state];
            this.param["defense"] = this.defenses[(int)this.state];
            this.param["viewdistance"] = this.viewdistances[(int)this.state];
            this.param["runspeed"] = this.runspeeds[(int)this.state];
            this.param["range"] = this.ranges[(int)this.state];
            this.prevAttack = RuntimeServices.UnboxInt32(this.attacks[(int)this.state]);
            this.prevDefense = RuntimeServices.UnboxInt32(this.defenses[(int)this.state]);
        }
        else if (!this.isInitForm)
        {
            // After the first placement, pop-ups and a new param table appear only when attack or
            // defense differ from the table in use. Example: going from index 0 (attack 30,
            // defense 25) to index 2 (attack 50, defense 5) shows atk_up and def_down.
            if (!RuntimeServices.EqualityOperator(this.param["attack"], this.attacks[(int)this.state]) || !RuntimeServices.EqualityOperator(this.param["defense"], this.defenses[(int)this.state]))
            {
                if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_LessThan", this.prevAttack, this.attacks[(int)this.state])))
                {
                    GameObject.Find("PopUp").SendMessage("StartPopUp", "atk_up");
                }
                else
                {
                    if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThan", this.prevAttack, this.attacks[(int)this.state])))
                    {
                        GameObject.Find("PopUp").SendMessage("StartPopUp", "atk_down");
                    }
                }
                if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_LessThan", this.prevDefense, this.defenses[(int)this.state])))
                {
                    GameObject.Find("PopUp").SendMessage("StartPopUp", "def_up");
                }
                else
                {
                    if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThan", this.prevDefense, this.defenses[(int)this.state])))
                    {
                        GameObject.Find("PopUp").SendMessage("StartPopUp", "def_down");
                    }
                }
                // A new table is built rather than the old one edited, so the table units received
                // earlier is left unchanged.
                this.param = new System.Collections.Hashtable();
                this.param["viewdistance"] = this.viewdistances[(int)this.state];
                this.param["runspeed"] = this.runspeeds[(int)this.state];
                this.param["attack"] = this.attacks[(int)this.state];
                this.param["defense"] = this.defenses[(int)this.state];
                this.param["range"] = this.ranges[(int)this.state];
                this.prevAttack = RuntimeServices.UnboxInt32(this.attacks[(int)this.state]);
                this.prevDefense = RuntimeServices.UnboxInt32(this.defenses[(int)this.state]);
            }
        }
        // Cleared after the first call, so later changes can show pop-ups.
        this.isInitForm = false;
        count = 0;
        string nodeName;
        for (int n = 0; n < slaveObjectList.Length; n++)
        {
            unit = slaveObjectList[n];
            component = unit.GetComponent("AI");
            // A unit must have an AI component and a name equal to both "Slave(Clone)" and
            // targetName.
            if (!(component == null) && !(unit.name != "Slave(Clone)") && String.Compare(unit.name, this.targetName) == 0)
            {
                // The nth matched unit gets node Node n. When that node is missing, the unit keeps
                // its old leader and stats but is still counted. Example: five units with only
                // Node0 to Node2 leave units 3 and 4 unassigned, while slave_num becomes 5.
                nodeName = RuntimeServices.op_Addition("Node", count.ToString());
                if (!RuntimeServices.EqualityOperator(nodes[nodeName], null))
                {
                    RuntimeServices.SetProperty(unit.GetComponent("AI"), "companionleader", UnityRuntimeServices.GetProperty(nodes[nodeName], "transform"));
                    unit.SendMessage("SetParams", this.param);
                }
                count++;
            }
        }
        this.slave_num = count;
        this.ChangeUIFormation(this.state);
        // Targets and hold position reset only when the formation actually changed, so re-applying
        // the same one, as AddSlaveFormation does, leaves them alone.
        if (prev_state != state)
        {
            this.ResetTargetAndStay();
        }
        this.prev_state = state;
    }

    /// <summary>
    /// Re-applies the current formation so newly added units get a node and the current stats.
    /// </summary>
    public virtual void AddSlaveFormation()
    {
        this.SetFormation(this.state);
    }

    /// <summary>
    /// Sets the flag only, with no sound or indicator fade, unlike the toggle in Update.
    /// </summary>
    public virtual void SetStay(bool flag)
    {
        this.isStay = flag;
    }

    /// <summary>
    /// Clears hold position and fades the indicator out, without the stayOffSE sound the toggle
    /// plays.
    /// </summary>
    public virtual void ResetStayFromStageShift()
    {
        this.isStay = false;
        UnityRuntimeServices.Invoke(this.formationStayUIPart, "SendMessage", new object[2]
		{
			"TweenColorFadeOut",
			SendMessageOptions.DontRequireReceiver
		}, typeof(MonoBehaviour));
    }

    /// <summary>
    /// The light is switched only in scenes without a skybox; with one, the call does nothing.
    /// </summary>
    public virtual void SetLight(bool flag)
    {
        if (RenderSettings.skybox == null)
        {
            this.lightObj.SetActive(flag);
        }
    }

    /// <summary>
    /// StageCommon must exist, since its Find result is used directly; FormationRoot is optional.
    /// </summary>
    private void ResetTargetAndStay()
    {
        GameObject stageCommon;
        GameObject formationRoot;

        stageCommon = GameObject.Find("StageCommon");
        stageCommon.SendMessage("ResetSlaveTarget", SendMessageOptions.DontRequireReceiver);
        formationRoot = GameObject.Find("FormationRoot");
        if (formationRoot != null)
        {
            formationRoot.SendMessage("ResetStayFromStageShift", SendMessageOptions.DontRequireReceiver);
        }
    }

    public virtual void Main()
    {
    }
}
