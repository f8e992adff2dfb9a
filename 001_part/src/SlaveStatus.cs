/*
 * Four slave states numbered 0 to 3 in declaration order: CREATED_WAIT, AI, CATCHED and THROWING.
 */
using System;

[Serializable]
public enum SlaveStatus
{
	CREATED_WAIT,
	AI,
	CATCHED,
	THROWING
}
