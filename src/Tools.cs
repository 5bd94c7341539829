using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// General helpers: ranges and percents, random picks, object creation and attachment, and time
/// formatting.
/// </summary>
public static class Tools
{
	/// <summary>
	/// A quadratic a*x*x + b*x + c whose coefficients are set in the inspector.
	/// </summary>
	[Serializable]
	public class QuadraticEquation
	{
		public float A;
		public float B;
		public float C;

		public float Calculate( float af_X )
		{
			return A * af_X * af_X + B * af_X + C;
		}
	}

	/// <summary>
	/// The value at percent p from min to max, not clamped: 0 gives min, 1 gives max.
	/// </summary>
	public static float PercentToRange( this float af_Percent, float af_Min, float af_Max )
	{
		return af_Min + ( af_Max - af_Min ) * af_Percent;
	}

	/// <summary>
	/// Where v lies from min to max, clamped to 0..1. It also works when min is above max: v at min
	/// still gives 0 and v at max gives 1.
	/// </summary>
	public static float ToClampedPercent( float af_Value, float af_Min, float af_Max )
	{
		float lf_Range = af_Max - af_Min;
		if ( lf_Range == 0.0f )
		{
			// An empty range: past the bound counts as the end.
			return af_Value >= af_Min ? 1.0f : 0.0f;
		}
		return Mathf.Clamp01( ( af_Value - af_Min ) / lf_Range );
	}

	/// <summary>
	/// Moves current toward target by at most the step's size, without overshooting.
	/// </summary>
	public static float MoveToTargetValue( this float af_Current, float af_Target, float af_Step )
	{
		float lf_Step = Mathf.Abs( af_Step );
		if ( Mathf.Abs( af_Target - af_Current ) <= lf_Step )
		{
			return af_Target;
		}
		return af_Current + Mathf.Sign( af_Target - af_Current ) * lf_Step;
	}

	/// <summary>
	/// -1 or 1, with even odds.
	/// </summary>
	public static int RandomSign()
	{
		return UnityEngine.Random.Range( 0, 2 ) == 0 ? -1 : 1;
	}

	/// <summary>
	/// Instantiates the prefab and attaches the copy to parent (see AttachObjectToTarget).
	/// </summary>
	public static T CreateAndAttachToObject<T>( T ao_Prefab, Transform ao_Parent ) where T : Component
	{
		return CreateAndAttachToObject( ao_Prefab.gameObject, ao_Parent ).GetComponent<T>();
	}

	public static GameObject CreateAndAttachToObject( GameObject ao_Prefab, Transform ao_Parent )
	{
		GameObject lo_Copy = (GameObject)UnityEngine.Object.Instantiate( ao_Prefab );
		AttachObjectToTarget( lo_Copy.transform, ao_Parent );
		return lo_Copy;
	}

	/// <summary>
	/// Parents obj to target and puts it at the target's position and rotation. The object keeps its
	/// own local scale.
	/// </summary>
	public static void AttachObjectToTarget( Transform ao_Object, Transform ao_Target )
	{
		Vector3 lv3_LocalScale = ao_Object.localScale;
		ao_Object.parent = ao_Target;
		ao_Object.localPosition = Vector3.zero;
		ao_Object.localRotation = Quaternion.identity;
		ao_Object.localScale = lv3_LocalScale;
	}

	/// <summary>
	/// Parents obj to target and puts it at the target's position, but keeps its own world rotation
	/// and its local scale.
	/// </summary>
	public static void AttachObjectToTargetPosition( Transform ao_Object, Transform ao_Target )
	{
		Vector3 lv3_LocalScale = ao_Object.localScale;
		ao_Object.parent = ao_Target;
		ao_Object.localPosition = Vector3.zero;
		ao_Object.localScale = lv3_LocalScale;
	}

	/// <summary>
	/// Adds to result every descendant of root (not root itself) whose name contains the text,
	/// depth first.
	/// </summary>
	public static void RecursiveFindInChildrenWithNameContains( Transform ao_Root, string az_Text, ref List<Transform> ak_Result )
	{
		if ( ak_Result == null )
		{
			ak_Result = new List<Transform>();
		}
		foreach ( Transform lo_Child in ao_Root )
		{
			if ( lo_Child.name.Contains( az_Text ) )
			{
				ak_Result.Add( lo_Child );
			}
			RecursiveFindInChildrenWithNameContains( lo_Child, az_Text, ref ak_Result );
		}
	}

	/// <summary>
	/// A random element of the list, or the default value when it is empty.
	/// </summary>
	public static T GetRandomElementFromList<T>( List<T> ak_List )
	{
		if ( ak_List == null || ak_List.Count == 0 )
		{
			return default( T );
		}
		return ak_List[UnityEngine.Random.Range( 0, ak_List.Count )];
	}

	/// <summary>
	/// A random element of the array, or the default value when it is empty.
	/// </summary>
	public static T GetRandomElementFromArray<T>( T[] ak_Array )
	{
		if ( ak_Array == null || ak_Array.Length == 0 )
		{
			return default( T );
		}
		return ak_Array[UnityEngine.Random.Range( 0, ak_Array.Length )];
	}

	/// <summary>
	/// Whole seconds as "MM:SS", for example 75.8 gives "01:15". Negative times show "00:00".
	/// </summary>
	public static string GetTimeString_MMSS( float af_Seconds )
	{
		int li_Total = Mathf.FloorToInt( Mathf.Max( af_Seconds, 0.0f ) );
		return string.Format( "{0:00}:{1:00}", li_Total / 60, li_Total % 60 );
	}
}
