/*
 * The nine members share names and values with the first nine of PlatformCharacterAnimationState.
 */
using System;

[Serializable]
public enum PlatformCharacterAnimationStatus
{
	Idle,
	Walking,
	Running,
	Jumping,
	Falling,
	CreateSlave,
	Catch,
	Attack,
	Fire4
}
