/*
 * Loops the assigned clip on this object's AudioSource only while the Player's SceneController
 * reports SceneStatus.NONE, and stops it otherwise; a new loop starts only when the source is not
 * already playing, at a volume passed through SoundUtility's current SE setting.
 */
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
		if (sound == null || audio == null) {
			return ;
		}
		if (scene == null) {
			audio.Stop();
			return ;
		}
		if (scene.state != SceneStatus.NONE) {
			audio.Stop();
			return ;
		}
		if (!audio.isPlaying) {
			audio.clip = sound;
			audio.loop = true;
			SoundUtility.PlaySoundByCurrentSEVolume(audio, volume);
		}
	}
	
}
