using UnityEngine;

// Pause states. A DEFAULT pause stops game time (Time.timeScale = 0) and counts also as an UPDATE
// pause, in which code that must keep moving steps by deltaRealtime, the real seconds since the
// last frame; the instance that measures it is made on first use and kept across scenes.
public class PauseManager : MonoBehaviour {
	public enum PAUSE_TYPE {
		DEFAULT,
		UPDATE
	}

	private static bool[] pauseStates = new bool[2];
	private static PauseManager instance;

	public float deltaRealtime;
	private float lastRealtime;

	public static PauseManager Instance {
		get {
			if (instance == null) {
				GameObject go = new GameObject("PauseManager");
				DontDestroyOnLoad(go);
				instance = go.AddComponent<PauseManager>();
			}
			return instance;
		}
	}

	public static void SetPauseState(PAUSE_TYPE type, bool pause) {
		pauseStates[(int)type] = pause;
		if (type == PAUSE_TYPE.DEFAULT) Time.timeScale = pause ? 0 : 1;
		PauseManager manager = Instance; // measures real time from the first pause on
	}

	public static bool GetPauseState(PAUSE_TYPE type) {
		return pauseStates[(int)type] || (type == PAUSE_TYPE.UPDATE && pauseStates[(int)PAUSE_TYPE.DEFAULT]);
	}

	void Awake() {
		lastRealtime = Time.realtimeSinceStartup;
	}

	void Update() {
		deltaRealtime = Time.realtimeSinceStartup - lastRealtime;
		lastRealtime = Time.realtimeSinceStartup;
	}
}
