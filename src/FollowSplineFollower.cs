/*
 * A camera component that trails the controlled character along a spline. Each update it finds the
 * spline distance nearest the character, takes the point 3 along the spline from there, and eases
 * the camera toward that point while turning to look back at the character. The easing rate is a
 * quadratic of how far that point moved since the previous update.
 */
using UnityEngine;

public class FollowSplineFollower : CameraComponent
{
	[SerializeField] private Transform _target;
	[SerializeField] private Tools.QuadraticEquation _followSpeedEquation;
	[SerializeField] private ChaseBelnonoCameraManager _cameraManager;

	private Vector3 lastPositionTarget;
	private ChaseBelnonoMCControl _chaseBelnonoMCControl;
	[SerializeField] private SplineType _splineToFollow = SplineType.eMainCharacter;
	private SplineFollowerData splineFollowerData = new SplineFollowerData();
	
	protected override void UpdateCamera(float elapsedTime)
	{
		if(_target == null)
			return;
		
		splineFollowerData.SplineType = _splineToFollow;
		Vector3 posOfCharacter;
		PathComponent path;
		// Requires StartWithTransition to have run first, since _chaseBelnonoMCControl is set only
		// there.
		splineFollowerData.SplineDistance = ManagerSingleton<TrackGenerator>.Instance.GetDistanceOfNearestPosition(splineFollowerData, _chaseBelnonoMCControl.ControlledObject.GetPosition(), out posOfCharacter, out path);
		splineFollowerData.SetPath(path);
		
		// Position 3 along the spline from the character's nearest point; the camera sits here,
		// looking back at the character.
		Vector3 targetPosition = splineFollowerData.GetNextPosition(3f);
		
		Quaternion targetRotation = Quaternion.LookRotation(posOfCharacter - targetPosition);
		
		// lastPositionTarget starts as the camera's position in StartWithTransition, so the first
		// update measures the move from there.
		float followSpeed = _followSpeedEquation.Calculate((targetPosition - lastPositionTarget).magnitude);
		
		// The lerp factor is deltaTime times speed. For example, speed 5 at 60 fps moves about 8%
		// of the remaining gap each frame.
		_cameraTransform.rotation = Quaternion.Lerp(_cameraTransform.rotation, targetRotation, Time.deltaTime * followSpeed);
		_cameraTransform.position = Vector3.Lerp(_cameraTransform.position, targetPosition, Time.deltaTime * followSpeed);
		
		lastPositionTarget = targetPosition;
	}
	
	public override void StartWithTransition(Transform targetTransform)
	{
		_chaseBelnonoMCControl = _cameraManager.TargetControl;
		lastPositionTarget = _cameraTransform.position;
	}
	
	public override void StartNow(Transform targetTransform)
	{
		
	}
	
	public override bool UpdateTransition(float elapsedTime)
	{
		// Reports the transition as finished at once.
		return true;
	}
}
