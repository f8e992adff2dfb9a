/*
 * Fades a white _TintColor each frame, using beginTintAlpha as the running alpha and lowering it
 * by fadeSpeed per second; the defaults 0.5 and 1 reach zero after half a second.
 */
using System;
using UnityScript.Lang;

[Serializable]
public class SM_materialAlphaFader : UnityEngine.MonoBehaviour
{
    public float fadeSpeed;

    public float beginTintAlpha;

    public SM_materialAlphaFader()
    {
        this.fadeSpeed = 1;
        this.beginTintAlpha = 0.5f;
    }

    public virtual void Start()
    {
    }

    public virtual void Update()
    {
        this.beginTintAlpha = this.beginTintAlpha - UnityEngine.Time.deltaTime * this.fadeSpeed;
        UnityEngine.Material material = this.renderer.material;
        material.SetColor("_TintColor", new UnityEngine.Color(1, 1, 1, this.beginTintAlpha));
    }
}
