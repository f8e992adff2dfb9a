using UnityEngine;

[System.Serializable]

public class EndingController : MonoBehaviour {

  private float timer;
  private float waitTime=1;

  public GameObject mvObject;
  private MovieTexture mv;

  public float bgmTimerOffset = 4.5F;
    
  private GameObject bgmPlayer;

  public GameObject[] endingImages;

  public void Start(){
	
    if( mvObject ){
      mv = mvObject.renderer.material.mainTexture as MovieTexture;
      if( mv != null )mv.Play();
    }
    timer = 0;
    
  }

  public void Update(){
	if( ! mv.isPlaying && Input.anyKeyDown ){
	  //TitleMenuのロード
	  Application.LoadLevel("TitleMenu");
	}
  }

}
[System.Serializable]

public class EndingImage {

  public GameObject image;
}
