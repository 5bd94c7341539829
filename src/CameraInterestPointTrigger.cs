/*
 * A trigger volume that raises an interest-point event the first time each object enters it. It
 * raises a back-to-normal event on every exit unless that is disabled. The record of entered
 * objects is emptied whenever the component is enabled.
 */
using UnityEngine;
using System.Collections.Generic;

public class CameraInterestPointTrigger : MonoBehaviour
{
	public static event System.Action<Collider, Transform, string> InterestPointEnterEvent;
	public static event System.Action<Collider> BackToNormalEvent;

	public bool BackToNormalEventDisabled;

	[SerializeField] Transform _interestPoint;
	public string InterestPointCameraName = "InterestPoint";
	public List<GameObject> _alreadyTriggered = new List<GameObject>();

	protected void OnTriggerEnter(Collider other)
	{
		if(_alreadyTriggered.Exists(p => p == other.gameObject))
			return;

		_alreadyTriggered.Add(other.gameObject);

		if(InterestPointEnterEvent != null)
		{
			// The events are static, so every listener hears every trigger of this kind and must
			// tell them apart by collider or camera name.
			InterestPointEnterEvent(other, _interestPoint, InterestPointCameraName);
		}
	}

	protected void OnTriggerExit(Collider other)
	{
		if(BackToNormalEvent != null && !BackToNormalEventDisabled)
		{
			BackToNormalEvent(other);
		}
	}

	private void OnEnable()
	{
		_alreadyTriggered.Clear();
	}
}
