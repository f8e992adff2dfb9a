/*
 * What ends a boss phase besides total damage: TimeLimit, Trial count, Custom, or KeyObjectBreak.
 */
using System;

[Serializable]
public enum BossPhaseType
{
	TotalDamage = 0,
	TimeLimit = 1,
	Trial = 2,
	Custom = 3,
	KeyObjectBreak = 4
}
