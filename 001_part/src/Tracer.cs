/*
 * Keeps this object at a fixed offset from target each frame, setting each axis to the target's
 * position plus offset_x, offset_y or offset_z, and destroys this object once the target no longer
 * exists.
 */
using System;
using UnityScript.Lang;

[Serializable]
public class Tracer : UnityEngine.MonoBehaviour
{
    public UnityEngine.GameObject target;

    public float offset_x;

    public float offset_y;

    public float offset_z;

    public Tracer()
    {
    }

    public virtual void Update()
    {
        // A destroyed or unassigned target tests false here, which sends control to the Destroy
        // below.
        if ((bool)target)
        {
            UnityEngine.Vector3 position = this.transform.position;
            position.x = target.transform.position.x + offset_x;
            this.transform.position = position;
            position = this.transform.position;
            position.y = target.transform.position.y + offset_y;
            this.transform.position = position;
            position = this.transform.position;
            position.z = target.transform.position.z + offset_z;
            this.transform.position = position;
            return;
        }
        UnityEngine.Object.Destroy(this.gameObject);
    }
}
