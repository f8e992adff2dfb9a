/*
 * Lowers the material's _AllPower from startStr each frame. Because the step scales with startStr
 * as well as speed, the value reaches zero after 1/speed seconds whatever startStr is, for example
 * a third of a second at the default speed 3.
 */
using System;
using UnityScript.Lang;

[Serializable]
public class SM_TransRimShaderFader : UnityEngine.MonoBehaviour
{
    public float startStr;

    public float speed;

    private float timeGoes;

    private float currStr;

    public SM_TransRimShaderFader()
    {
        this.startStr = 2;
        this.speed = 3;
    }

    public virtual void Update()
    {
        this.timeGoes = this.timeGoes + UnityEngine.Time.deltaTime * this.speed * this.startStr;
        this.currStr = this.startStr - this.timeGoes;
        UnityEngine.Material material = this.renderer.material;
        material.SetFloat("_AllPower", this.currStr);
        return;
    }
}
