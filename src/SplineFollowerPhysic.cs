using UnityEngine;

/// <summary>
/// Moves an object's rigid body along the generated track: each physics step its follower data moves
/// on by speed times the step, and the body is sent to that point (moved there when kinematic, else
/// given the velocity that takes it there). Update turns the object toward the point a node distance
/// ahead.
/// </summary>
public class SplineFollowerPhysic
{
	private Sellaria_GameObject _owner;
	private SplineFollowerData _splineFollowerData;
	private bool _isKinematic;
	private bool _ignoreY;

	public SplineFollowerPhysic(Sellaria_GameObject owner, SplineFollowerData splineFollowerData)
	{
		_owner = owner;
		_splineFollowerData = splineFollowerData;
	}

	/// <summary>
	/// Moved as a kinematic body (MovePosition) rather than by velocity.
	/// </summary>
	public bool IsKinematic
	{
		set { _isKinematic = value; }
	}

	/// <summary>
	/// The body keeps its own height (jumps, gravity) instead of the spline's.
	/// </summary>
	public bool IgnoreY
	{
		set { _ignoreY = value; }
	}

	/// <summary>
	/// Puts the follower data back on the track point nearest to the object.
	/// </summary>
	public void Init()
	{
		_splineFollowerData.SetNearestPosition(_owner.GetPosition(), 0.0f);
	}

	/// <summary>
	/// Turns the object, around the vertical axis, toward the track point nodeDistance ahead.
	/// </summary>
	public void Update(float nodeDistance)
	{
		Vector3 direction = _splineFollowerData.GetNextPosition(nodeDistance) - _splineFollowerData.GetCurrentPosition();
		direction.y = 0.0f;

		if (direction != Vector3.zero)
			_owner.SetRotation(Quaternion.LookRotation(direction));
	}

	public void FixedExecute(float nodeDistance, float speed, Rigidbody rigidbody)
	{
		FixedExecute(nodeDistance, speed, rigidbody, _ignoreY, 0.0f);
	}

	/// <summary>
	/// One physics step at speed; tangentialOffset moves the body that far to the right of the track
	/// (left when negative), across the direction to the point nodeDistance ahead.
	/// </summary>
	public void FixedExecute(float nodeDistance, float speed, Rigidbody rigidbody, bool ignoreY, float tangentialOffset)
	{
		ManagerSingleton<TrackGenerator>.Instance.UpdateFollowPosition(_splineFollowerData, speed * Time.fixedDeltaTime);

		Vector3 target = _splineFollowerData.GetCurrentPosition();
		Vector3 forward = _splineFollowerData.GetNextPosition(nodeDistance) - target;
		forward.y = 0.0f;

		if (forward != Vector3.zero)
			target += Vector3.Cross(Vector3.up, forward.normalized) * tangentialOffset;

		if (ignoreY)
			target.y = rigidbody.position.y;

		if (_isKinematic)
		{
			rigidbody.MovePosition(target);
		}
		else
		{
			Vector3 velocity = (target - rigidbody.position) / Time.fixedDeltaTime;

			if (ignoreY)
				velocity.y = rigidbody.velocity.y;
			rigidbody.velocity = velocity;
		}
	}
}
