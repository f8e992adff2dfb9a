/*
 * Where a dynamic attack's custom object appears: at the boss itself (Self) or on its enemy (Enemy).
 */
using System;

[Serializable]
public enum DynamicAttackPositionType
{
	Self,
	Enemy
}
