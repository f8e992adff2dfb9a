using System;
using UnityScript.Lang;
using UnityEngine;

[Serializable]
public class SpellSlaveMoveController : MonoBehaviour
{
    public float walkSpeed;

    private Vector3 velocity;

    private GameObject player;

    private CharacterController controller;

    private float timer;

    public float timeLimit;

    private GameObject slave;

    public float gravity;

    private GameObject cameraTarget;

    private PlayerCamera playerCamera;

    private Transform cameraTrans;

    private Vector3 dirRight;

    private Vector3 dirForward;

    /// <summary>
    /// True when no minion was found; it makes OnDestroy skip the hand-back.
    /// </summary>
    private bool misfire;

    /// <summary>
    /// inputMove and inputAttack are only read in this class; the player is given this component
    /// through SetSlaveMoveInputMode.
    /// </summary>
    [HideInInspector]
    public Vector3 inputMove;

    [HideInInspector]
    public bool inputAttack;

    public SpellSlaveMoveController()
    {
        this.walkSpeed = 8f;
        this.timeLimit = 10f;
        this.gravity = 9.8f;
    }

    public virtual void Start()
    {
        this.player = GameObject.Find("Player");
        // -1 marks that no candidate has been seen yet; after that it holds the smallest squared
        // distance to the player.
        float dist = -(1);
        GameObject nearest = null;
        GameObject[] characters = GameObject.FindGameObjectsWithTag("character");
        for (int i = 0; i < characters.Length; i++)
        {
            GameObject character = characters[i];
            if (character.name == "Slave(Clone)")
            {
                if (!(dist >= 0f))
                {
                    nearest = character;
                    dist = (character.transform.position - this.player.transform.position).sqrMagnitude;
                }
                else
                {
                    float cdis = (character.transform.position - this.player.transform.position).sqrMagnitude;
                    if (dist > cdis)
                    {
                        dist = cdis;
                        nearest = character;
                    }
                }
            }
        }
        this.slave = nearest;
        if (this.slave == null)
        {
            // misfire is set before Destroy takes effect at the end of the frame, so OnDestroy
            // sees it.
            UnityEngine.Object.Destroy(this.gameObject);
            this.misfire = true;
            return;
        }
        this.controller = this.GetComponent(typeof(CharacterController)) as CharacterController;
        this.player.SendMessage("SetSlaveMoveInputMode", this);
        this.slave.SendMessage("SetPersonalActive", false);
        this.gameObject.transform.position = this.slave.transform.position;
        this.gameObject.transform.rotation = this.slave.transform.rotation;
        this.slave.AddComponent("TraceObjectController");
        TraceObjectController toc = this.slave.GetComponent("TraceObjectController") as TraceObjectController;
        toc.TargetObject = this.gameObject;
        this.slave.SendMessage("SetMeshActive", false);
        this.slave.collider.enabled = false;
        this.cameraTarget = GameObject.Find("CameraTarget");
        this.cameraTarget.SendMessage("SetFadeMove", this.gameObject);
        this.playerCamera = GameObject.Find("PlayerCamera").GetComponent("PlayerCamera") as PlayerCamera;
        this.cameraTrans = this.playerCamera.targetCamera.transform;
        return;
    }

    public virtual void Update()
    {
        this.timer += UnityEngine.Time.deltaTime;
        // Destroy only takes effect after this frame, so Update returns here instead of moving once
        // more.
        if (this.slave == null || this.inputAttack || this.timer > this.timeLimit)
        {
            this.gameObject.SendMessage("Activate");
            UnityEngine.Object.Destroy(this.gameObject);
            return;
        }
        this.dirRight = this.cameraTrans.right;
        // Camera axes are flattened onto the ground and each scaled by half the input: input (1,
        // 0, 1) with a level camera gives about 0.71, which walkSpeed 8 turns into about 5.66
        // units per second.
        this.dirRight.y = 0;
        this.dirForward = this.cameraTrans.forward;
        this.dirForward.y = 0;
        this.velocity = this.dirRight.normalized * 0.5f * this.inputMove.x + this.dirForward.normalized * 0.5f * this.inputMove.z;
        this.velocity *= this.walkSpeed;
        this.transform.LookAt(this.transform.position + this.velocity);
        // Velocity is rebuilt every frame, so gravity acts as a constant fall speed, not an
        // acceleration.
        this.velocity.y = this.velocity.y - this.gravity;
        this.controller.Move(this.velocity * UnityEngine.Time.deltaTime);
        if (this.inputMove == Vector3.zero)
        {
            this.animation.CrossFade("idle");
            return;
        }
        else
        {
            this.animation.CrossFade("run");
            return;
        }
    }

    /// <summary>
    /// Lets another object end the spell the same way as the timeout does.
    /// </summary>
    public virtual void SetDestroy()
    {
        this.gameObject.SendMessage("Activate");
        UnityEngine.Object.Destroy(this.gameObject);
    }

    public virtual void OnDestroy()
    {
        if (this.misfire)
        {
            return;
        }
        if (this.player != null)
        {
            // DontRequireReceiver keeps these hand-back messages from raising an error when
            // nothing handles them.
            this.player.SendMessage("UnsetSlaveMoveInputMode", SendMessageOptions.DontRequireReceiver);
        }
        if (this.slave != null)
        {
            this.slave.SendMessage("RemoveSlave", SendMessageOptions.DontRequireReceiver);
        }
        // The camera target goes back to the player's camera target only when both objects still
        // exist.
        GameObject playerCT = GameObject.Find("PlayerCameraTarget");
        if (this.cameraTarget != null)
        {
            if (playerCT != null)
            {
                this.cameraTarget.SendMessage("SetFadeMove", playerCT);
            }
        }
        return;
    }
}
