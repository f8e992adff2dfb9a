/*
 * Scrolls the _MainTex offset of one material on this renderer, chosen by targetMaterialSlot, at
 * speedX and speedY texture units per second.
 */
using System;
using UnityScript.Lang;

[Serializable]
public class SM_UVScroller : UnityEngine.MonoBehaviour
{
    public int targetMaterialSlot;

    public float speedY;

    public float speedX;

    private float timeWentX;

    private float timeWentY;

    public SM_UVScroller()
    {
        this.speedY = 0.5f;
    }

    public virtual void Start()
    {
    }

    public virtual void Update()
    {
        this.timeWentY = this.timeWentY + UnityEngine.Time.deltaTime * this.speedY;
        this.timeWentX = this.timeWentX + UnityEngine.Time.deltaTime * this.speedX;
        // targetMaterialSlot must be a valid index into renderer.materials; the offset keeps
        // growing without wrapping.
        UnityEngine.Material material = this.renderer.materials[this.targetMaterialSlot];
        UnityEngine.Vector2 offset = new UnityEngine.Vector2(this.timeWentX, this.timeWentY);
        material.SetTextureOffset("_MainTex", offset);
        return;
    }
}
