/*
 * What a unit driven by AI is: NONE, ENEMY, SLAVE (the player's side), BOSS, GIMMICK.
 */
using System;

[Serializable]
public enum AiType
{
	NONE,
	ENEMY,
	SLAVE,
	BOSS,
	GIMMICK
}
