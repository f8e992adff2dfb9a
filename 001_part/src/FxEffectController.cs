using UnityEngine;
using System.Collections.Generic;

// Switches a unit's named effects (spell circle, vacuum, level up, landing cursor, ...): SetFxEffect
// creates the one of fxEffects with that name on the unit, starting it anew when it is already on;
// ResetFxEffect removes it.
public class FxEffectController : MonoBehaviour {
	public GameObject[] fxEffects;
	private Dictionary<string, GameObject> shown = new Dictionary<string, GameObject>();

	public void SetFxEffect(string fxName) {
		ResetFxEffect(fxName);
		foreach (GameObject fx in fxEffects) {
			if (fx == null || fx.name != fxName) continue;
			GameObject go = (GameObject)Instantiate(fx, transform.position, transform.rotation);
			go.transform.parent = transform;
			shown[fxName] = go;
			return;
		}
	}

	public void ResetFxEffect(string fxName) {
		GameObject go;
		if (shown.TryGetValue(fxName, out go) && go != null) Destroy(go);
		shown.Remove(fxName);
	}
}
