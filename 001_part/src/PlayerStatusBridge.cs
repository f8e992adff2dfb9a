using UnityEngine;
using System.Collections;

// On the Player: the play level (SaveLoadController's LEVEL_*) and the last status the
// PlayerController sent, for the units that read them.
public class PlayerStatusBridge : MonoBehaviour {
	[System.NonSerialized]
	public static int LEVEL_EASY = SaveLoadController.LEVEL_EASY;

	private int playLevel = SaveLoadController.LEVEL_NORMAL;
	private Hashtable playerStatus;

	public int GetPlayLevel() {
		return playLevel;
	}

	public void SetPlayLevel(int level) {
		playLevel = level;
	}

	public void SetPlayerStatus(Hashtable status) {
		playerStatus = status;
	}
}
