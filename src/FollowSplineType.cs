/*
 * Ways to follow a spline: looping, back and forth, or once.
 */
using UnityEngine;

public enum FollowSplineType
{
	eLoop,
	eTwoWay,
	eOneWay
}
