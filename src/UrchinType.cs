/*
 * Urchin kinds; Count equals four, the number of real kinds.
 */
using UnityEngine;

public enum UrchinType
{
	Static,
	Hanging,
	Thrown,
	ThrownGround,
	Count
}
