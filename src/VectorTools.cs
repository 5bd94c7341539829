using UnityEngine;

/// <summary>
/// Vector helpers: eased moves toward a target, angles, random vectors, and segment tests.
/// </summary>
public static class VectorTools
{
	/// <summary>
	/// The speed change that brings a point at current, moving at speed, toward target without
	/// exceeding maxAcceleration (per second) or maxSpeed. The returned acceleration already covers
	/// the frame (it is at most maxAcceleration * deltaTime long), so callers add it to their speed
	/// as is. The wanted speed shrinks near the target so the point can stop there without
	/// overshooting.
	/// </summary>
	public static void MoveToPosition3D( Vector3 av3_Current, Vector3 av3_Target, Vector3 av3_Speed, float af_MaxAcceleration, float af_MaxSpeed, float af_DeltaTime, out Vector3 av3_Acceleration )
	{
		av3_Acceleration = Vector3.zero;
		if ( af_DeltaTime <= 0.0f || af_MaxAcceleration <= 0.0f )
		{
			return;
		}

		Vector3 lv3_ToTarget = av3_Target - av3_Current;
		float lf_Distance = lv3_ToTarget.magnitude;

		// The fastest speed from which the point can still stop on the target by braking at
		// maxAcceleration in steps of deltaTime (the root of v*v / 2a + v*dt / 2 = distance), capped
		// by maxSpeed and by the speed that covers the distance in one frame.
		float lf_HalfStep = 0.5f * af_DeltaTime;
		float lf_WantedSpeed = af_MaxAcceleration * ( Mathf.Sqrt( lf_HalfStep * lf_HalfStep + 2.0f * lf_Distance / af_MaxAcceleration ) - lf_HalfStep );
		lf_WantedSpeed = Mathf.Min( lf_WantedSpeed, af_MaxSpeed );
		lf_WantedSpeed = Mathf.Min( lf_WantedSpeed, lf_Distance / af_DeltaTime );
		Vector3 lv3_WantedSpeed = lv3_ToTarget.normalized * lf_WantedSpeed;

		Vector3 lv3_Change = lv3_WantedSpeed - av3_Speed;
		float lf_MaxChange = af_MaxAcceleration * af_DeltaTime;
		if ( lv3_Change.magnitude > lf_MaxChange )
		{
			lv3_Change = lv3_Change.normalized * lf_MaxChange;
		}
		av3_Acceleration = lv3_Change;
	}

	/// <summary>
	/// The same move, applied to speed directly.
	/// </summary>
	public static void MoveToPosition3D( Vector3 av3_Current, Vector3 av3_Target, ref Vector3 av3_Speed, float af_MaxAcceleration, float af_MaxSpeed, float af_DeltaTime )
	{
		Vector3 lv3_Acceleration;
		MoveToPosition3D( av3_Current, av3_Target, av3_Speed, af_MaxAcceleration, af_MaxSpeed, af_DeltaTime, out lv3_Acceleration );
		av3_Speed += lv3_Acceleration;
	}

	/// <summary>
	/// The direction's angle in degrees, from 0 up to 360: 0 points right, 90 up, 180 left, 270 down.
	/// </summary>
	public static float GetAbsoluteAngle( Vector2 av2_Direction )
	{
		float lf_Angle = Mathf.Atan2( av2_Direction.y, av2_Direction.x ) * Mathf.Rad2Deg;
		if ( lf_Angle < 0.0f )
		{
			lf_Angle += 360.0f;
		}
		return lf_Angle >= 360.0f ? 0.0f : lf_Angle;
	}

	/// <summary>
	/// Current moved toward target by at most maxDistance, stopping on the target.
	/// </summary>
	public static Vector3 MoveToward( Vector3 av3_Current, Vector3 av3_Target, float af_MaxDistance )
	{
		Vector3 lv3_ToTarget = av3_Target - av3_Current;
		float lf_Distance = lv3_ToTarget.magnitude;
		if ( lf_Distance <= af_MaxDistance || lf_Distance == 0.0f )
		{
			return av3_Target;
		}
		return av3_Current + lv3_ToTarget / lf_Distance * af_MaxDistance;
	}

	/// <summary>
	/// A vector whose each component is random between the matching components of min and max.
	/// </summary>
	public static Vector3 RandomRange( Vector3 av3_Min, Vector3 av3_Max )
	{
		return new Vector3( Random.Range( av3_Min.x, av3_Max.x ), Random.Range( av3_Min.y, av3_Max.y ), Random.Range( av3_Min.z, av3_Max.z ) );
	}

	/// <summary>
	/// True when the segment p0-p1 crosses the plane (ends included); intersection is then the
	/// crossing point. A segment parallel to the plane never crosses it.
	/// </summary>
	public static bool IntersectSegmentPlane( Vector3 av3_P0, Vector3 av3_P1, Vector3 av3_PlanePoint, Vector3 av3_PlaneNormal, out Vector3 av3_Intersection )
	{
		av3_Intersection = Vector3.zero;
		Vector3 lv3_Segment = av3_P1 - av3_P0;
		float lf_Denominator = Vector3.Dot( av3_PlaneNormal, lv3_Segment );
		if ( Mathf.Abs( lf_Denominator ) < 1e-6f )
		{
			return false;
		}
		float lf_T = Vector3.Dot( av3_PlaneNormal, av3_PlanePoint - av3_P0 ) / lf_Denominator;
		if ( lf_T < 0.0f || lf_T > 1.0f )
		{
			return false;
		}
		av3_Intersection = av3_P0 + lv3_Segment * lf_T;
		return true;
	}

	/// <summary>
	/// The point of segment a-b closest to p (in closest), and its squared distance to p.
	/// </summary>
	public static float ClosestVector3OnLineSegmentToVector3( Vector3 av3_Point, Vector3 av3_A, Vector3 av3_B, out Vector3 av3_Closest )
	{
		Vector3 lv3_Segment = av3_B - av3_A;
		float lf_LengthSqr = lv3_Segment.sqrMagnitude;
		float lf_T = lf_LengthSqr > 0.0f ? Mathf.Clamp01( Vector3.Dot( av3_Point - av3_A, lv3_Segment ) / lf_LengthSqr ) : 0.0f;
		av3_Closest = av3_A + lv3_Segment * lf_T;
		return ( av3_Point - av3_Closest ).sqrMagnitude;
	}
}
