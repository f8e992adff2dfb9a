/*
 * The current action of a boss in a dynamic phase.
 */
using System;

[Serializable]
public enum DynamicActionPhase
{
	IDLE,
	CHARGE,
	FLEEING,
	AIM,
	ATTACK,
	COUNTER_ATTACK,
	FLEEING_ATTACK,
	KICKBACK,
	DEAD
}
