/*
 * Default: a shot hits each unit once; Endless: the hit units are forgotten now and then, so they are hit again.
 */
using System;

[Serializable]
public enum DamageType
{
	Default,
	Endless
}
