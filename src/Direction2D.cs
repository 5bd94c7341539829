/*
 * Bit flags for eight 2D directions; eAll sets the low eight bits, value 255.
 */
using UnityEngine;

public enum Direction2D
{
	eNone        = 0,
	eTopLeft     = 1 << 0,
	eTop         = 1 << 1,
	eTopRight    = 1 << 2,
	eLeft        = 1 << 3,
	eRight       = 1 << 4,
	eBottomLeft  = 1 << 5,
	eBottom      = 1 << 6,
	eBottomRight = 1 << 7,
	eAll         = ~(~0 << 8),
}
