/*
 * None is -1, so Up starts at 0 and Count is 4.
 */
using UnityEngine;

public enum SwipeDirection
{
	None = -1,
	Up,
	Down, 
	Left, 
	Right,
	Count
};
