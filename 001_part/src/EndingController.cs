/*
 * Plays mvObject's movie texture, then loads TitleMenu on a key press after playback stops.
 */
using UnityEngine;

[System.Serializable]

public partial class EndingController : MonoBehaviour {

  public GameObject mvObject;
  private MovieTexture mv;

  // called from Start/Update in 002_part's EndingController
  public void StartMovie(){
	
    if( mvObject ){
      mv = mvObject.renderer.material.mainTexture as MovieTexture;
      if( mv != null )mv.Play();
    }
    timer = 0;
    
  }

  public void UpdateMovie(){
	// With no MovieTexture found, mv stays null and this scene is never left.
	if( mv != null && ! mv.isPlaying && Input.anyKeyDown ){
	  //TitleMenuのロード
	  Application.LoadLevel("TitleMenu");
	}
  }

}
[System.Serializable]

public class EndingImage {

  public GameObject image;
}
