using UnityEngine;

/// <summary>
/// Base of the behaviours that move a camera: one is started on a target (with a transition or at once),
/// UpdateTransition runs until it returns true, and UpdateCamera then moves the camera each frame. The
/// camera is the object the component is on.
/// </summary>
public abstract class CameraComponent : MonoBehaviour
{
	protected Transform _cameraTransform;

	protected virtual void Awake()
	{
		_cameraTransform = transform;
	}

	protected virtual void UpdateCamera(float elapsedTime)
	{
	}

	/// <summary>
	/// One frame of the camera, for the manager that drives it: UpdateCamera.
	/// </summary>
	public void Execute(float elapsedTime)
	{
		UpdateCamera(elapsedTime);
	}

	public virtual void StartWithTransition(Transform targetTransform)
	{
	}

	public virtual void StartNow(Transform targetTransform)
	{
	}

	/// <returns>true once the transition is over</returns>
	public virtual bool UpdateTransition(float elapsedTime)
	{
		return true;
	}
}
