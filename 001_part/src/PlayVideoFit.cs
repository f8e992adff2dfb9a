/*
 * Plays a movie from Resources on a GUITexture, with its sound on the attached AudioSource, sized
 * so the picture's height fills the screen. Awake loads the movie and sets the layout, and Start
 * assigns the texture and starts both.
 */
using System;
using UnityScript.Lang;
using UnityEngine;

[Serializable]
[RequireComponent(typeof(AudioSource))]
[RequireComponent(typeof(GUITexture))]
public class PlayVideoFit : MonoBehaviour
{
    private GUITexture videoGUItex;

    private MovieTexture mTex;

    private AudioSource movieAS;

    public string movieName;

    public PlayVideoFit()
    {
    }

    public virtual void Awake()
    {
        this.videoGUItex = this.GetComponent(typeof(GUITexture)) as GUITexture;
        this.movieAS = this.GetComponent(typeof(AudioSource)) as AudioSource;
        this.mTex = Resources.Load(this.movieName) as MovieTexture;
        this.movieAS.clip = this.mTex.audioClip;
        int base_w = Screen.width;
        int base_h = Screen.height;
        // parseFloat forces a floating-point ratio. The inset width is how far the height-fitted
        // width exceeds the screen width: 1280x1024 with a 16:9 movie gives about 540, and an x
        // offset of about 370.
        float aspect = this.mTex.width / UnityBuiltins.parseFloat(this.mTex.height);
        float insetWidth = -(base_w - base_h * aspect);
        float offset_x = (base_w - insetWidth) / 2;
        Rect pi = new Rect(offset_x, (float)(-base_h / 2), insetWidth, (float)0);
        this.videoGUItex.pixelInset = pi;
        return;
    }

    public virtual void Start()
    {
        this.videoGUItex.texture = this.mTex;
        this.mTex.Play();
        this.movieAS.Play();
        return;
    }
}
