/*
 * Pulls every non-persona physics object toward the player while a shared switch is on, by
 * overwriting its rigidbody velocity each frame. The switch and the player reference are static,
 * so SetVacuumActive on any instance turns the pull on or off for all of them, and each instance's
 * Start refreshes the player.
 */
using System;
using UnityScript.Lang;

[Serializable]
public class VacuumController : UnityEngine.MonoBehaviour
{
    [NonSerialized]
    public static UnityEngine.GameObject player;

    [NonSerialized]
    public static bool isActive;

    public float vacuumPower;

    private float dirX;

    private float dirY;

    private float dirZ;

    public bool isPersona;

    public VacuumController()
    {
        this.vacuumPower = 2f;
    }

    static VacuumController()
    {
    }

    public virtual void Start()
    {
        VacuumController.player = UnityEngine.GameObject.Find("Player");
    }

    public virtual void SetVacuumActive(bool flag)
    {
        VacuumController.isActive = flag;
    }

    public virtual void Update()
    {
        if (this.isPersona || !VacuumController.isActive)
        {
            return;
        }
        if (this.gameObject.rigidbody == null || this.gameObject.rigidbody.isKinematic)
        {
            // An object with no rigidbody, or with a kinematic one, is not pulled.
            return;
        }
        this.dirX = VacuumController.player.transform.position.x - this.transform.position.x;
        this.dirY = VacuumController.player.transform.position.y - this.transform.position.y;
        this.dirZ = VacuumController.player.transform.position.z - this.transform.position.z;
        // Each axis is clamped to [-1, 1] instead of normalized: a player 5 units away along x and
        // 0.3 along y gives (1, 0.3, 0), which the default power 2 doubles.
        if (this.dirX > 1)
        {
            this.dirX = 1;
        }
        else if (this.dirX < -1)
        {
            this.dirX = -1;
        }
        if (this.dirY > 1)
        {
            this.dirY = 1;
        }
        else if (this.dirY < -1)
        {
            this.dirY = -1;
        }
        if (this.dirZ > 1)
        {
            this.dirZ = 1;
        }
        else if (this.dirZ < -1)
        {
            this.dirZ = -1;
        }
        UnityEngine.Vector3 dir = new UnityEngine.Vector3(this.dirX, this.dirY, this.dirZ);
        this.gameObject.rigidbody.velocity = dir * this.vacuumPower;
    }
}
