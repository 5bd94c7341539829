using UnityEngine;

/// <summary>
/// Keeps a model on a rigid body it does not belong to: each LateUpdate, after the body has moved,
/// the model takes the body's position and rotation. Switched off while something else places it.
/// </summary>
public class RigidBodyFollower : MonoBehaviour
{
	private Rigidbody _rigidBodyToFollow;

	public Rigidbody RigidBodyToFollow
	{
		get { return _rigidBodyToFollow; }
		set { _rigidBodyToFollow = value; }
	}

	private void LateUpdate()
	{
		if (_rigidBodyToFollow != null)
		{
			transform.position = _rigidBodyToFollow.position;
			transform.rotation = _rigidBodyToFollow.transform.rotation;
		}
	}
}
