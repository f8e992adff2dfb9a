/*
 * A boss phase runs Static (action points and spells) or Dynamic (reacts to its enemy).
 */
using System;

[Serializable]
public enum BossActionType
{
	Static,
	Dynamic
}
