/*
 * Anchor point: the center or one of the four corners.
 */
using System;

[Serializable]
public enum Pivot
{
	CENTER,
	TOP_LEFT,
	TOP_RIGHT,
	BOTTOM_LEFT,
	BOTTOM_RIGHT
}
