using UnityEngine;

/// <summary>
/// Where a follower is on the generated track: a block, the spline type it follows in that block, and
/// a distance along that spline. Positions are world positions; moving on crosses from block to block
/// through TrackGenerator.UpdateFollowPosition.
/// </summary>
public class SplineFollowerData
{
	public delegate void ChangeBlock(PathComponent oldPathComponent, PathComponent newPathComponent);

	/// <summary>
	/// Raised when the follower enters another block (old null when Init places it).
	/// </summary>
	public event ChangeBlock ChangeBlockCallBack;

	private PathComponent _path;
	private PathComponent _pathBeforeChange;
	private bool _isChangingBlock;
	private SplineType _forcedSplineType = SplineType.eInvalid;

	public SplineType SplineType { get; set; }

	public float SplineDistance { get; set; }

	/// <summary>
	/// How far along the current spline the follower is, 0 at its start and 1 at its end.
	/// </summary>
	public float Ratio
	{
		get { return SplineDistance / GetSpline().GetMaxSplineDistance(); }
	}

	public void Reinit()
	{
		_path = null;
		_pathBeforeChange = null;
		_isChangingBlock = false;
		_forcedSplineType = SplineType.eInvalid;
		SplineDistance = 0.0f;
	}

	public void Init(SplineType splineType, PathComponent path, float splineDistance = 0.0f)
	{
		SplineType = splineType;
		_path = path;
		SplineDistance = splineDistance;

		if (ChangeBlockCallBack != null)
			ChangeBlockCallBack(null, path);
	}

	public PathComponent GetPath()
	{
		return _path;
	}

	/// <summary>
	/// After ChangeSplineEvent, the block set here raises ChangeBlockCallBack with the one left.
	/// </summary>
	public void SetPath(PathComponent path)
	{
		_path = path;

		if (_isChangingBlock)
		{
			_isChangingBlock = false;

			if (ChangeBlockCallBack != null)
				ChangeBlockCallBack(_pathBeforeChange, path);
		}
	}

	public bool IsPath(PathComponent path)
	{
		return _path == path;
	}

	/// <summary>
	/// The follower is about to leave its block: the next SetPath reports the change.
	/// </summary>
	public void ChangeSplineEvent()
	{
		_pathBeforeChange = _path;
		_isChangingBlock = true;
	}

	/// <summary>
	/// The spline of the current block, of the forced type while one is forced, else of SplineType.
	/// </summary>
	public SplineFrom3DPoint GetSpline()
	{
		return GetSplineFromPath(_path);
	}

	public SplineFrom3DPoint GetSplineFromPath(PathComponent path)
	{
		return path.GetSpline(_forcedSplineType != SplineType.eInvalid ? _forcedSplineType : SplineType);
	}

	/// <summary>
	/// Follows the splines of that type (another character's, for example) until DisableForceSplineSystem.
	/// </summary>
	public void EnableForceSplineSystem(SplineType splineType)
	{
		_forcedSplineType = splineType;
	}

	public void DisableForceSplineSystem()
	{
		_forcedSplineType = SplineType.eInvalid;
	}

	public Vector3 GetCurrentPosition()
	{
		return GetWorldPosition(GetSpline(), SplineDistance);
	}

	/// <summary>
	/// Where an object following this data is placed when it appears: its current position.
	/// </summary>
	public Vector3 GetSpawnPosition()
	{
		return GetCurrentPosition();
	}

	/// <summary>
	/// The position the follower would reach by moving that distance along the track (backward when
	/// negative); the follower does not move.
	/// </summary>
	public Vector3 GetNextPosition(float distance)
	{
		float splineDistance;
		PathComponent path;
		ManagerSingleton<TrackGenerator>.Instance.GetNextFollowPosition(this, distance, out splineDistance, out path);
		return GetWorldPosition(GetSplineFromPath(path), splineDistance);
	}

	/// <summary>
	/// Puts the follower on the track point nearest to the position, then moves it on by distance.
	/// </summary>
	public void SetNearestPosition(Vector3 position, float distance)
	{
		Vector3 nearestPosition;
		PathComponent path;
		float splineDistance = ManagerSingleton<TrackGenerator>.Instance.GetDistanceOfNearestPosition(this, position, out nearestPosition, out path);

		if (path == null)
			return;

		if (path != _path)
			ChangeSplineEvent();
		SetPath(path);
		SplineDistance = splineDistance;
		ManagerSingleton<TrackGenerator>.Instance.UpdateFollowPosition(this, distance);
	}

	/// <summary>
	/// Takes the other follower's block and its relative progress along its spline.
	/// </summary>
	public void MimeDatas(SplineFollowerData other)
	{
		SetPath(other.GetPath());
		SplineDistance = other.Ratio * GetSpline().GetMaxSplineDistance();
	}

	private static Vector3 GetWorldPosition(SplineFrom3DPoint spline, float splineDistance)
	{
		return spline.CachedTransform.TransformPoint(spline.GetSplinePosition(splineDistance));
	}
}
