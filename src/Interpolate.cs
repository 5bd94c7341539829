using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Curve interpolation through control points.
/// </summary>
public static class Interpolate
{
	/// <summary>
	/// A Catmull-Rom curve through the points: the first point, then for each segment slices points
	/// inside it followed by the segment's end point, so the last value is the last point. With loop,
	/// one more segment closes the curve back to the first point.
	/// </summary>
	public static IEnumerable<Vector3> NewCatmullRom( Vector3[] av3_Points, int ai_Slices, bool ab_Loop )
	{
		if ( av3_Points == null || av3_Points.Length == 0 )
		{
			yield break;
		}
		yield return av3_Points[0];

		int li_Last = av3_Points.Length - 1;
		int li_SegmentCount = ab_Loop && li_Last > 0 ? li_Last + 1 : li_Last;
		int li_StepCount = Mathf.Max( ai_Slices, 0 ) + 1;
		for ( int li_Segment = 0; li_Segment < li_SegmentCount; ++li_Segment )
		{
			int li_Start = li_Segment;
			int li_End = li_Segment == li_Last ? 0 : li_Segment + 1;
			int li_Previous = li_Start == 0 ? ( ab_Loop ? li_Last : 0 ) : li_Start - 1;
			int li_Next = li_End == li_Last ? ( ab_Loop ? 0 : li_Last ) : li_End + 1;
			for ( int li_Step = 1; li_Step < li_StepCount; ++li_Step )
			{
				yield return CatmullRom( av3_Points[li_Previous], av3_Points[li_Start], av3_Points[li_End], av3_Points[li_Next], (float)li_Step / li_StepCount );
			}
			// The curve passes through the end point; it is given exactly rather than computed.
			yield return av3_Points[li_End];
		}
	}

	// The point at t (0..1) between p1 and p2, with p0 and p3 shaping the tangents.
	private static Vector3 CatmullRom( Vector3 av3_P0, Vector3 av3_P1, Vector3 av3_P2, Vector3 av3_P3, float af_T )
	{
		float lf_T2 = af_T * af_T;
		float lf_T3 = lf_T2 * af_T;
		return 0.5f * ( 2.0f * av3_P1
			+ ( av3_P2 - av3_P0 ) * af_T
			+ ( 2.0f * av3_P0 - 5.0f * av3_P1 + 4.0f * av3_P2 - av3_P3 ) * lf_T2
			+ ( 3.0f * av3_P1 - av3_P0 - 3.0f * av3_P2 + av3_P3 ) * lf_T3 );
	}
}
