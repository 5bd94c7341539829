/*
 * Window states, including the two in-between states of opening and closing.
 */
using UnityEngine;

public enum WindowState
{
	Closed,
	Opened,
	Opening,
	Closing
}
