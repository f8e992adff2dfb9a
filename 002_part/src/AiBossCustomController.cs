/*
 * Extends the boss controller with an inspector-set array of per-phase custom flags.
 */
using UnityEngine;


public class AiBossCustomController : AiBossController {

	public PhaseCustom[] phaseCustom;

	[System.Serializable]
	public class PhaseCustom {
		public bool isCustom;
	}
}
