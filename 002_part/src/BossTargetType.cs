/*
 * Whom a dynamic boss phase targets.
 */
using System;

[Serializable]
public enum BossTargetType
{
	PlayerOnly,
	Nearest,
	FirstAttack,
	TotalDamageHigher
}
