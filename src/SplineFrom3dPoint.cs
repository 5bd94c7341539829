/*
 * Holds a spline built from a start point, intermediate data points and an end point, all stored
 * in local space, and samples it into a polyline of curve points. UpdateDataPoint edits a point
 * and calls UpdateSplineData, which rebuilds the polyline and invalidates the cached length.
 * Queries walk that polyline segment by segment, converting world inputs through CachedTransform.
 * The plane and nearest-point queries share results with the caller through ref arguments, so one
 * record can be compared across several splines.
 */
using ListExtension;

using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class SplineFrom3DPoint : MonoBehaviour
{
	/// <summary>
	/// Two masks are serialized: the inspector one behind NEWSplineTypeMask and the hidden one
	/// behind SplineTypeMask, which GetSplineLane reads; FixDataEditorOnly copies the hidden one
	/// into the first.
	/// </summary>
	[SerializeField, MaskField(typeof (SplineType), true)]
	private int _splineTypeMask;
    [HideInInspector, SerializeField]
    private int mi_SplineTypeMask;

	public int NEWSplineTypeMask
	{
		get { return _splineTypeMask; }
		set { _splineTypeMask = value; }
	}

	public int SplineTypeMask
	{
		get { return mi_SplineTypeMask; }
		set { mi_SplineTypeMask = value; }	
	}

	[SerializeField, SplineNode(-1)] 
	private Vector3 _startPoint;
	public Vector3 StartPoint
	{
		get { return _startPoint; }
		set { _startPoint = value; }
	}

	[SerializeField, SplineNodeList] 
	private List<Vector3> _dataPoints = new List<Vector3>();
	public List<Vector3> DataPoint
	{
		get { return _dataPoints; }
		set { _dataPoints = value; }
	}

	[SerializeField, SplineNode(-2)] 
	private Vector3 _endPoint;
	public Vector3 EndPoint
	{
		get { return _endPoint; }
		set { _endPoint = value; }
	}

	[SerializeField] public int _slides = 5;
	public int Slides
	{
		get { return _slides; }
		set { _slides = value; }
	}
	
	[SerializeField, SplineNodeList(true)] 
	private List<Vector3> _curvePoint = new List<Vector3>();
	public List<Vector3> CurvePoint
	{
		get { return _curvePoint; }
		private set { }
	}

	/// <summary>
	/// -1 marks a length not yet measured; UpdateSplineData resets it and GetMaxSplineDistance
	/// fills it.
	/// </summary>
	private float _splineLength = -1f;

	public void FixDataEditorOnly()
	{
	    _splineTypeMask = mi_SplineTypeMask;
	}

	private Transform _cachedTransform;
	public Transform CachedTransform
	{ 
		get
		{
			if(_cachedTransform == null)
			{
				_cachedTransform = transform;
			}
			return _cachedTransform;
		}
	}

	/// <summary>
	/// Lane bits are tested from 01 to 06, so if several are set the lowest wins; -1 means no lane
	/// bit is set.
	/// </summary>
	public int GetSplineLane()
	{
		if ((SplineTypeMask & (int)SplineType.eToxicityChallengeLane_01) != 0) return 1;
		if ((SplineTypeMask & (int)SplineType.eToxicityChallengeLane_02) != 0) return 2;
		if ((SplineTypeMask & (int)SplineType.eToxicityChallengeLane_03) != 0) return 3;
		if ((SplineTypeMask & (int)SplineType.eToxicityChallengeLane_04) != 0) return 4;
		if ((SplineTypeMask & (int)SplineType.eToxicityChallengeLane_05) != 0) return 5;
		if ((SplineTypeMask & (int)SplineType.eToxicityChallengeLane_06) != 0) return 6;
		return -1;
	}

	/// <summary>
	/// The spline is rebuilt only when the index resolves and the position differs, so writing an
	/// unchanged point does nothing.
	/// </summary>
	public void UpdateDataPoint(int index, Vector3 position)
	{
		Vector3 nextPoint = Vector3.zero;
		if(GetSplineDataPoint(index, ref nextPoint) && nextPoint != position)
		{
			if(index == -1)StartPoint = position;
			else if(index == -2) EndPoint = position;
			else if(index < _dataPoints.Count) _dataPoints[index] = position;
			else Debug.LogError("Error UpdateDataPoint - Impossible case");
			UpdateSplineData();
		}
	}
	
	public void UpdateSplineData()
	{
		// Holds the start point, then every data point in order, then the end point; three data
		// points give five entries.
		Vector3[] pList = new Vector3[_dataPoints.Count + 2];
		
		pList[0] = _startPoint;
		int i = 1;
		foreach(var point in _dataPoints)
		{
			pList[i] = point;
			i++;
		}
		pList[i] = _endPoint;
		
		// Curve points are stored in the component's local space; world-space callers convert
		// through CachedTransform. The cached length is measured again on its next read.
		IEnumerator points = Interpolate.NewCatmullRom(pList, Slides * 1, false).GetEnumerator();
		_curvePoint.Clear();
		_splineLength = -1;
		
		while (points.MoveNext() == true)
			_curvePoint.Add((Vector3)points.Current);
		
	}
	
	public Vector3 GetSplineDataPoint(int index)
	{
		Vector3 nextPoint = Vector3.zero;
		if(GetSplineDataPoint(index, ref nextPoint)) return nextPoint;
		Debug.Log("Invalid index when calling GetSplineDataPoint - please use bool GetSplineDataPoint(int index, ref Vector3 nextPoint) ins");
		return Vector3.zero;
	}
	
	/// <summary>
	/// Indices -1 and -2 are reserved for the start and end points; other indices address
	/// _dataPoints, and false means nextPoint was not written.
	/// </summary>
	public bool GetSplineDataPoint(int index, ref Vector3 nextPoint)
	{
		if(index == - 1)
		{
			nextPoint = StartPoint;
			return true;
		}
		else if (index == -2)
		{
			nextPoint = EndPoint;
			return true;
		}
		else if(index < _dataPoints.Count)
		{
			nextPoint = _dataPoints[index];
			return true;
		}
		return false;		
	}
	
	/// <summary>
	/// Sums segment lengths up to pointIndex; for curve points (0,0,0), (3,4,0), (3,4,2) and index
	/// 2 the result is 5 + 2 = 7.
	/// </summary>
	public float GetDistanceFromStart(int pointIndex)
	{
		float result = 0;
		
		if(pointIndex >= CurvePoint.Count)
		{
			Debug.LogError("Error in GetDistanceFromStart function");
			return 0;
		}
		for(int i = 1; i <= pointIndex; i++)
		{
			result += (CurvePoint[i] - CurvePoint[i - 1]).magnitude;
		}
		return result;
	}
	
	public float GetMaxSplineDistance()
	{
		// Length is computed once and cached until the curve is rebuilt.
		if(_splineLength == -1)
		{
			_splineLength = 0;
			for(int i = 1; i < CurvePoint.Count; i++)
			{
				_splineLength += (CurvePoint[i] - CurvePoint[i - 1]).magnitude;
			}
		}
		return _splineLength;
	}
	
	/// <summary>
	/// Interpolates inside the first segment whose running total passes splineDistance; with
	/// segments of 5 and 5 and a distance of 7, the second segment is used at ratio (7 - 5) / 5 =
	/// 0.4. Past the total length the opposite end is returned, and results are in local space.
	/// </summary>
	public Vector3 GetSplinePosition(float splineDistance, bool isReverseSpline = false)
	{
		float distance = 0;
		Vector3 originPoint = isReverseSpline ? EndPoint : StartPoint;
		foreach(var p in CurvePoint.GetFast2WayIterator(1, isReverseSpline))
		{
			Vector3 temp = p - originPoint;
			var dist = temp.magnitude;	

			if(distance + dist > splineDistance)
			{
				float ratio = (splineDistance - distance) / dist;
				return originPoint + temp * ratio;
			}
			distance += dist;
			originPoint = p;
		}
		return isReverseSpline ? StartPoint : EndPoint;
	}
	
	/// <summary>
	/// Inputs are moved into local space to match the stored curve points.
	/// </summary>
	public bool GetIntersectionSplinePlane(Vector3 worldPosition, Vector3 planeNormal, ref SplineRequestInfo splineRequestInfo)
	{
		return GetIntersectionSplinePlaneInternal(CachedTransform.InverseTransformPoint(worldPosition), CachedTransform.InverseTransformDirection(planeNormal), ref splineRequestInfo);	
	}

	/// <summary>
	/// Keeps the intersection nearest to localPosition by squared local distance against
	/// MinimalDistance, which may already hold another spline's result; DistanceOnSpline is the arc
	/// length to the segment start plus the offset within it. True only if this spline improved the
	/// record.
	/// </summary>
	private bool GetIntersectionSplinePlaneInternal(Vector3 localPosition, Vector3 planeNormal, ref SplineRequestInfo splineRequestInfo)
	{
		if(splineRequestInfo == null)
		{
			Debug.Log("GetIntersectionSplinePlaneInternal - Error splineRequestInfo is null");
			return false;
		}
		float distOnSpline = 0;
		bool found = false;
		for(int i=1; i < CurvePoint.Count; i++)
		{
			Vector3 tempIntersec;
			Vector3 p0 = CurvePoint[i - 1], p1 = CurvePoint[i];
			if(VectorTools.IntersectSegmentPlane(p0, p1 , localPosition, planeNormal, out tempIntersec))
			{
				float dist = (tempIntersec - localPosition).sqrMagnitude;
				if(dist < splineRequestInfo.MinimalDistance)
				{
					splineRequestInfo.MinimalDistance = (tempIntersec - localPosition).sqrMagnitude;
					splineRequestInfo.Spline = this;
					splineRequestInfo.DistanceOnSpline = distOnSpline + (tempIntersec - p0).magnitude;
					found = true;
				}
			}
			distOnSpline += (CurvePoint[i] - CurvePoint[i - 1]).magnitude;
		}
		return found;
	}
	
	public float CompareDistanceOfNearestPosition(Vector3 worldPosition, ref float minDist, ref Vector3 nearestPosition)
	{	
		return CompareDistanceOfNearestPositionInternal(CachedTransform.InverseTransformPoint(worldPosition), ref minDist, ref nearestPosition);
	}

	/// <summary>
	/// Returns the arc length to the closest point on this spline, or -1 if no segment beat the
	/// incoming minDist; nearestPosition is given in world space, so passing one minDist through
	/// several splines finds the overall nearest.
	/// </summary>
	private float CompareDistanceOfNearestPositionInternal(Vector3 localPosition, ref float minDist, ref Vector3 nearestPosition)
	{
		float resultSplinePosition = -1;
		float distOnSpline = 0;
		
		for(int i = 1; i < CurvePoint.Count; i++)
		{
			Vector3 temp;
			var dist = VectorTools.ClosestVector3OnLineSegmentToVector3(localPosition, CurvePoint[i - 1], CurvePoint[i], out temp);
			if(minDist > dist)
			{
				minDist = dist;
				nearestPosition = CachedTransform.TransformPoint(temp);
				resultSplinePosition = distOnSpline + (temp - CurvePoint[i - 1]).magnitude;
			}
			distOnSpline += (CurvePoint[i] - CurvePoint[i - 1]).magnitude;
		}
		return resultSplinePosition;
	}

	/// <summary>
	/// Without curve points a straight start-to-end line is drawn instead.
	/// </summary>
	public void DrawSpline()
	{
		if(_curvePoint.Count == 0)
		{
			Debug.DrawLine(CachedTransform.TransformPoint(_startPoint), CachedTransform.TransformPoint(_endPoint));
			return;
		}
		for(int i = 1; i < _curvePoint.Count; i++)
		{
			Debug.DrawLine(CachedTransform.TransformPoint(_curvePoint[i - 1]), CachedTransform.TransformPoint(_curvePoint[i]));
		}
	}
	
	public void OnDrawGizmos()
    {
		DrawSpline();
	}
}
