/*
 * Plays a movie from Resources on a GUITexture, with its sound on the attached AudioSource, sized
 * so the picture's width fills the screen. Awake loads the movie and sets the layout, and Start
 * assigns the texture and starts both.
 */
using System;
using UnityScript.Lang;
using UnityEngine;

[Serializable]
[RequireComponent(typeof(GUITexture))]
[RequireComponent(typeof(AudioSource))]
public class PlayVideoLetterbox : MonoBehaviour
{
    private GUITexture videoGUItex;

    private MovieTexture mTex;

    private AudioSource movieAS;

    public string movieName;

    public PlayVideoLetterbox()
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
        // parseFloat forces a floating-point ratio. The inset height is how far the width-fitted
        // height exceeds the screen height: 1280x1024 with a 16:9 movie gives -304, and a y offset
        // of -360.
        float aspect = this.mTex.width / UnityBuiltins.parseFloat(this.mTex.height);
        float insetHeight = -(base_h - base_w / aspect);
        float offset_y = (-base_h - insetHeight) / 2;
        Rect pi = new Rect((float)(base_w / 2), offset_y, (float)0, insetHeight);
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
