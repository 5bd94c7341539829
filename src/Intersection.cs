/*
 * Result kinds of an overlap test, from none to full containment.
 */
using UnityEngine;

public enum Intersection
{
	None,
	Tangent,
	Intersection,
	Containment
}
