using UnityEngine;

/// <summary>
/// Editor only: shows a Vector3 field as a handle of a spline node in the scene view, for the node index
/// given (-1 the start point, -2 the end point). It does nothing at run time.
/// </summary>
public class SplineNodeAttribute : PropertyAttribute
{
	public SplineNodeAttribute(int nodeIndex)
	{
	}
}
