/*
 * When a static boss phase turns to its target: None, OnlyFirst spell, EveryTime.
 */
using System;

[Serializable]
public enum BossTargetAimType
{
	None,
	OnlyFirst,
	EveryTime
}
