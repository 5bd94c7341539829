/*
 * Combinable flags enum of spline roles, one bit each: character, target, dynamic objects, six
 * lanes and two camera splines.
 */
using UnityEngine;
using System;

[Flags]
public enum SplineType
{
	eInvalid                          = 0 << 0,
	eMainCharacter                    = 1 << 0,
	eTarget                           = 1 << 1,
	eDynamicObject                    = 1 << 2,
	eToxicityChallengeLane_01		  = 1 << 3,
	eToxicityChallengeLane_02         = 1 << 4,
	eToxicityChallengeLane_03         = 1 << 5,
	eToxicityChallengeLane_04         = 1 << 6,
	eToxicityChallengeLane_05         = 1 << 7,
	eToxicityChallengeLane_06         = 1 << 8,
	eCameraSpline                     = 1 << 9,
	eCameraLookAtSpline               = 1 << 10,
	/// <summary>
	/// ~(~0 &lt;&lt; 11) keeps bits 0 to 10 set, value 2047, covering every role.
	/// </summary>
	eTypeAll                          = ~(~0 << 11)
}
