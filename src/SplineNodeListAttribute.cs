using UnityEngine;

/// <summary>
/// Editor only: shows a list of Vector3 as handles of spline nodes in the scene view, read only when
/// asked (the computed curve points). It does nothing at run time.
/// </summary>
public class SplineNodeListAttribute : PropertyAttribute
{
	public SplineNodeListAttribute(bool isReadOnly = false)
	{
	}
}
