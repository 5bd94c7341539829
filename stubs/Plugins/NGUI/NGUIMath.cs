// NGUI stand-in (2.x API): the maths NGUI's users call.
using UnityEngine;

public static class NGUIMath
{
	// The box around the active widgets under child, in root's local space. As in NGUI 2.x a widget
	// is the unit square around its pivot, sized by its transform's scale.
	public static Bounds CalculateRelativeWidgetBounds( Transform root, Transform child )
	{
		UIWidget[] widgets = child.GetComponentsInChildren<UIWidget>();
		if ( widgets.Length == 0 )
		{
			return new Bounds( Vector3.zero, Vector3.zero );
		}
		Vector3 vMin = new Vector3( float.MaxValue, float.MaxValue, float.MaxValue );
		Vector3 vMax = -vMin;
		foreach ( UIWidget w in widgets )
		{
			for ( int i = 0; i < 4; ++i )
			{
				Vector3 v = root.InverseTransformPoint( w.transform.TransformPoint( new Vector3( i % 2 - 0.5f, i / 2 - 0.5f, 0f ) ) );
				vMin = new Vector3( Mathf.Min( vMin.x, v.x ), Mathf.Min( vMin.y, v.y ), Mathf.Min( vMin.z, v.z ) );
				vMax = new Vector3( Mathf.Max( vMax.x, v.x ), Mathf.Max( vMax.y, v.y ), Mathf.Max( vMax.z, v.z ) );
			}
		}
		return new Bounds( ( vMin + vMax ) * 0.5f, vMax - vMin );
	}
}
