/*
 * Which Unity update loop a behaviour runs its work in.
 */
using UnityEngine;

public enum UpdateTimeType
{
	Update,
	FixedUpdate,
	LateUpdate
}
