/*
 * Two boot modes, SYSTEM and BATTLE, numbered 0 and 1.
 */
using System;

[Serializable]
public enum BootType
{
	SYSTEM,
	BATTLE
}
