using UnityEngine;

[System.Serializable]
public class AlwaysPlayingPlayer : MonoBehaviour
{
	 
	
	public AudioClip sound;
	
	public float volume = 1F;
	
	private SceneController scene;
	
	public virtual void  Start (){
			scene = (SceneController) GameObject.Find ("Player") .GetComponent (typeof(SceneController));
	}
	
	public virtual void  Update (){
		if (sound == null || ((Component) this).audio == null) {
			return ;
		}
		if (scene == null) {
			((Component) this).audio.Stop();
			return ;
		}
		if (scene.state != SceneStatus.NONE) {
			((Component) this).audio.Stop();
			return ;
		}
		if (!((Component) this).audio.isPlaying) {
			((Component) this).audio.clip = sound;
			((Component) this).audio.loop = true;
			SoundUtility.PlaySoundByCurrentSEVolume(((Component) this).audio, volume);
		}
	}
	
}
