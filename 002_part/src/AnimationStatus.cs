/*
 * Animation state of a boss (AiBossBaseController); the values of AiBossController.AnimationStatus, plus ATTACK.
 */
using System;

[Serializable]
public enum AnimationStatus
{
	IDLE = 0,
	SPELL = 1,
	KICKBACK = 2,
	RUN = 3,
	DEAD = 4,
	ATTACK_STAND = 5,
	ATTACK_MOVE = 6,
	ATTACK = 7
}
