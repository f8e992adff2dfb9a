using UnityEngine;

// On a start point: the gimmicks removed when the player is placed there (UnitlistManager).
public class StartGimmickDeleteController : MonoBehaviour {
	public GameObject[] gimmicks;

	public void GimmickDelete() {
		foreach (GameObject gimmick in gimmicks) {
			if (gimmick != null) Destroy(gimmick);
		}
	}
}
