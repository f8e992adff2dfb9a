/*
 * NONE, value 0, is the only state in which the input controller passes movement and action
 * buttons to the player.
 */
using System;

[Serializable]
public enum SceneStatus
{
	NONE,
	STAGE_CLEAR,
	GAME_OVER,
	EVENT,
	TALK,
	CONFIG,
	PAUSE,
	WAIT,
	TITLE,
	SHIFT_STAGE,
	FORMATION_INFO,
	STAGE_SELECT,
	CONTINUE_CHECK,
	FORMATION_CHANGE,
	PAUSE_IMAGE,
	EVENT_SHIFT_STAGE,
	EVENT_SHIFT_STAGE_START,
	ENDING,
	ENDING_START,
	GAME_EXPLANATION,
	TITLE_BACKING
}
