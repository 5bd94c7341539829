using UnityEngine;

/// <summary>
/// Places its object between where it was first set and EndTransform: Percent 0 is the start
/// position and rotation, 1 is EndTransform's. The start is kept relative to the parent, so the
/// path moves with it.
/// </summary>
public class TransformLerper : MonoBehaviour
{
	public Transform EndTransform;

	private float _percent;
	private bool _hasStart;
	private Vector3 _startLocalPosition;
	private Quaternion _startLocalRotation;

	public float Percent
	{
		get { return _percent; }
		set
		{
			if (!_hasStart)
			{
				_hasStart = true;
				_startLocalPosition = transform.localPosition;
				_startLocalRotation = transform.localRotation;
			}

			_percent = value;

			Transform parent = transform.parent;
			Vector3 startPosition = parent != null ? parent.TransformPoint(_startLocalPosition) : _startLocalPosition;
			Quaternion startRotation = parent != null ? parent.rotation * _startLocalRotation : _startLocalRotation;

			transform.position = Vector3.Lerp(startPosition, EndTransform.position, _percent);
			transform.rotation = Quaternion.Lerp(startRotation, EndTransform.rotation, _percent);
		}
	}
}
