/*
 * UpdateCamera puts the camera straight onto its target placement. StartWithTransition records
 * where the camera is and restarts the timer, and UpdateTransition is then called each frame to
 * blend from that record toward the target until it returns true. StartNow skips the blend.
 * Reading and writing use one space, local or world, so the record and the target match.
 */
using UnityEngine;

/// <summary>
/// A camera placed between two anchors, near and far, by a distance factor (0 near, 1 far) that the
/// subclass works out. A transition blends from where the camera was to that place over the default
/// transition time. With _isLocalLerp the anchors' local placement is used, for a camera that is
/// parented like them.
/// </summary>
public class LerpBetweenCamera : CameraComponent
{
	[SerializeField] protected Transform _nearAnchor;
	[SerializeField] protected Transform _farAnchor;
	[SerializeField] protected bool _isLocalLerp = false;
	[SerializeField] protected GameTimer _defaultTransitionTimer = new GameTimer(1.0f, false);

	private Vector3 _transitionStartPosition;
	private Quaternion _transitionStartRotation;

	/// <summary>
	/// Subclasses return 0 for near up to 1 for far; Unity's Lerp clamps values outside that range.
	/// </summary>
	protected virtual float GetDistanceFactor()
	{
		return 0.0f;
	}

	protected virtual Quaternion GetTargetRotation(Quaternion targetCameraRotation)
	{
		return targetCameraRotation;
	}

	/// <summary>
	/// Lets a subclass aim differently during the blend; by default it matches the steady rotation.
	/// </summary>
	protected virtual Quaternion GetTargetRotationInTransition(Quaternion targetCameraRotation)
	{
		return GetTargetRotation(targetCameraRotation);
	}

	protected override void UpdateCamera(float elapsedTime)
	{
		Vector3 position;
		Quaternion rotation;
		GetTargetPlacement(out position, out rotation);
		SetPlacement(position, GetTargetRotation(rotation));
	}

	public override void StartWithTransition(Transform targetTransform)
	{
		_transitionStartPosition = _isLocalLerp ? _cameraTransform.localPosition : _cameraTransform.position;
		_transitionStartRotation = _isLocalLerp ? _cameraTransform.localRotation : _cameraTransform.rotation;
		_defaultTransitionTimer.Restart();
	}

	public override void StartNow(Transform targetTransform)
	{
		_defaultTransitionTimer.Finish();
		UpdateCamera(0.0f);
	}

	public override bool UpdateTransition(float elapsedTime)
	{
		_defaultTransitionTimer.UpdateTimer(elapsedTime);
		// A finished timer counts as 1, so the last frame lands exactly on the target whatever
		// ratio the timer reports.
		float ratio = _defaultTransitionTimer.IsFinished() ? 1.0f : _defaultTransitionTimer.GetCurrentRatio();

		Vector3 position;
		Quaternion rotation;
		GetTargetPlacement(out position, out rotation);
		// The target is recomputed each frame, so the blend follows anchors that move meanwhile.
		SetPlacement(Vector3.Lerp(_transitionStartPosition, position, ratio), Quaternion.Lerp(_transitionStartRotation, GetTargetRotationInTransition(rotation), ratio));

		return _defaultTransitionTimer.IsFinished();
	}

	private void GetTargetPlacement(out Vector3 position, out Quaternion rotation)
	{
		// With a factor of 0.5 the camera sits midway between the anchors, rotated halfway between
		// them.
		float factor = GetDistanceFactor();
		if (_isLocalLerp)
		{
			position = Vector3.Lerp(_nearAnchor.localPosition, _farAnchor.localPosition, factor);
			rotation = Quaternion.Lerp(_nearAnchor.localRotation, _farAnchor.localRotation, factor);
		}
		else
		{
			position = Vector3.Lerp(_nearAnchor.position, _farAnchor.position, factor);
			rotation = Quaternion.Lerp(_nearAnchor.rotation, _farAnchor.rotation, factor);
		}
	}

	private void SetPlacement(Vector3 position, Quaternion rotation)
	{
		if (_isLocalLerp)
		{
			_cameraTransform.localPosition = position;
			_cameraTransform.localRotation = rotation;
		}
		else
		{
			_cameraTransform.position = position;
			_cameraTransform.rotation = rotation;
		}
	}
}
