/*
 * Extends the nine basic statuses with charge, throwing, Dead, Piyo, Kickback, system running,
 * vacuum and eight numbered spell states.
 */
using System;

[Serializable]
public enum PlatformCharacterAnimationState
{
	Idle,
	Walking,
	Running,
	Jumping,
	Falling,
	CreateSlave,
	Catch,
	Attack,
	Fire4,
	Charge,
	Throwing,
	ThrowOut,
	Dead,
	Piyo,
	Kickback,
	SystemRunning,
	Vacuum,
	Spell1,
	Spell2,
	Spell3,
	Spell4,
	Spell5,
	Spell6,
	Spell7,
	Spell8
}
