/*
 * After all updates each frame, places this anchor at the chase camera's target position. It then
 * faces the anchor along the main character's spline, in the direction between the two points the
 * track generator projects within _distanceMax.
 */
using UnityEngine;

public class CA_MoveCameraAnchorPosition : MonoBehaviour
{
	[SerializeField] private ChaseBelnonoCameraManager _chaseBelnonoCameraManager;

	private Transform _cachedTransform;
	private PathComponent _lastBlock;
	private Vector3 _pos;
	[SerializeField] private float _distanceMax = 2.5f;
	
	private void Awake()
	{
		_cachedTransform = transform;
	}

	public void LateUpdate()
	{
		_pos = _chaseBelnonoCameraManager.TargetTransform.TargetPosition;
		
		Vector3 pos;
		Vector3 targetPos;

		ManagerSingleton<TrackGenerator>.Instance.GetProjectedSplinePositionsAllTracks(SplineType.eMainCharacter, _pos, _distanceMax, out pos, out targetPos, ref _lastBlock);
		// The anchor keeps the unprojected target position; only its facing comes from the
		// projected points.
		_cachedTransform.position = _pos;
		_cachedTransform.rotation = Quaternion.LookRotation(targetPos - pos);
	}
}
