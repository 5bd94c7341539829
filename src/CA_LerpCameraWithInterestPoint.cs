/*
 * Replaces the base camera's target rotation with one that looks from the camera toward an
 * interest point. During a transition, the rotation it is given is blended toward that look-at
 * rotation. The interest point must be set before the camera updates, either in the inspector or
 * through Init.
 */
using UnityEngine;

public class CA_LerpCameraWithInterestPoint : CA_LerpCamera
{
	[SerializeField] private Transform _interestPoint;
	[SerializeField] private AnimationCurve _transitionInterestCurve = new AnimationCurve(new Keyframe(0.0f, 0.0f, 0.0f, 1.0f), new Keyframe(1.0f, 1.0f, 1.0f, 0.0f));

	public void Init(Transform interestPoint)
	{
		_interestPoint = interestPoint;
	}
	
	protected override Quaternion GetTargetRotation(Quaternion targetCameraRotation)
	{
		Vector3 target = _interestPoint.position;
		Quaternion rot = Quaternion.LookRotation(target - _cameraTransform.position);
		
		if(_isLocalLerp == true)
		{
            Debug.Log(string.Format("USING UNTESTED TRANSITION CODE!!!\n"));

            rot = QuaternionTools.QuaternionFromMatrix(_cameraTransform.worldToLocalMatrix) * rot;
        }
		
		return rot;
	}
	
	protected override Quaternion GetTargetRotationInTransition(Quaternion targetCameraRotation)
	{
		Vector3 target = _interestPoint.position;
		Quaternion rot = Quaternion.LookRotation(target - _cameraTransform.position);
		// The timer ratio is reshaped by the curve first. For example, a curve value of 0.25 gives
		// a rotation a quarter of the way from targetCameraRotation to the look-at.
		float currentRatio = _transitionInterestCurve.Evaluate(_defaultTransitionTimer.GetCurrentRatio());
		return Quaternion.Lerp(targetCameraRotation, rot, currentRatio);
	}
}
