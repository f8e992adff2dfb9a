// Stand-in for the FXMaker effect plug-in: NcEffectBehaviour, the base of its effect scripts, and the change of an effect's speed.
using UnityEngine;

public class NcEffectBehaviour : MonoBehaviour
{
	// Told when the speed of the effect it belongs to changes; bRuntime is true while the game runs.
	public virtual void OnUpdateEffectSpeed(float fSpeedRate, bool bRuntime) { }

	// Tells every effect script on the object and under it (inactive ones too) the new speed rate.
	public static void AdjustSpeedRuntime(GameObject target, float fSpeedRate)
	{
		if (target == null) return;
		foreach (NcEffectBehaviour effect in target.GetComponentsInChildren<NcEffectBehaviour>(true))
			effect.OnUpdateEffectSpeed(fSpeedRate, true);
	}
}
