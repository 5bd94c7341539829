using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Drives the Chase Belnono camera (the object it is on): one camera component at a time places it,
/// after a transition when one was asked for. The normal camera follows the runner; named cameras
/// take over while the runner is inside the track's camera triggers; the win and fail cameras play
/// the end of the run.
/// </summary>
public class ChaseBelnonoCameraManager : MonoBehaviour
{
	/// <summary>
	/// Where the camera aims at the runner: his position plus his camera target offset.
	/// </summary>
	public class CameraTarget
	{
		private ChaseBelnonoCameraManager _manager;

		public CameraTarget(ChaseBelnonoCameraManager manager)
		{
			_manager = manager;
		}

		public Vector3 TargetPosition
		{
			get
			{
				ChaseBelnonoMC character = _manager.TargetControl.ControlledObject;
				return character.GetPosition() + character.CameraTargetOffset;
			}
		}
	}

	[System.Serializable]
	public class NamedCamera
	{
		public string Name;
		public CameraComponent Camera;
	}

	private static ChaseBelnonoCameraManager _instance;

	[SerializeField] private CameraComponent _normalCamera;
	[SerializeField] private CameraComponent _winCamera;
	[SerializeField] private CameraComponent _failCamera;
	[SerializeField] private List<NamedCamera> _namedCameras = new List<NamedCamera>();

	private CameraComponent _currentCamera;
	private bool _isInTransition;
	private bool _isUpdateEnabled;
	private ChaseBelnonoMCControl _targetControl;
	private CameraTarget _targetTransform;

	public static ChaseBelnonoCameraManager Instance
	{
		get { return _instance; }
	}

	public ChaseBelnonoMCControl TargetControl
	{
		get { return _targetControl; }
		set { _targetControl = value; }
	}

	public CameraTarget TargetTransform
	{
		get { return _targetTransform; }
	}

	private void Awake()
	{
		_instance = this;
		_targetTransform = new CameraTarget(this);

		ChangeCameraTrigger.ChangeCameraEvent += OnChangeCamera;
		ChangeCameraTrigger.BackToNormalEvent += OnBackToNormal;
		CameraInterestPointTrigger.InterestPointEnterEvent += OnInterestPoint;
		CameraInterestPointTrigger.BackToNormalEvent += OnBackToNormal;
	}

	private void OnDestroy()
	{
		ChangeCameraTrigger.ChangeCameraEvent -= OnChangeCamera;
		ChangeCameraTrigger.BackToNormalEvent -= OnBackToNormal;
		CameraInterestPointTrigger.InterestPointEnterEvent -= OnInterestPoint;
		CameraInterestPointTrigger.BackToNormalEvent -= OnBackToNormal;

		if (_instance == this)
		{
			_instance = null;
		}
	}

	/// <summary>
	/// The run begins: the normal camera takes its place at once.
	/// </summary>
	public void StartCamera()
	{
		_isUpdateEnabled = true;
		SetCamera(_normalCamera, false);
	}

	/// <summary>
	/// The camera stays where it is until another camera is started.
	/// </summary>
	public void DisableUpdate()
	{
		_isUpdateEnabled = false;
	}

	public void StartCameraWin()
	{
		_isUpdateEnabled = true;
		SetCamera(_winCamera, true);
	}

	public void StartCameraFail()
	{
		_isUpdateEnabled = true;
		SetCamera(_failCamera, true);
	}

	private void LateUpdate()
	{
		if (!_isUpdateEnabled || _currentCamera == null || _targetControl == null)
		{
			return;
		}

		if (_isInTransition)
		{
			_isInTransition = !_currentCamera.UpdateTransition(Time.deltaTime);
		}
		else
		{
			_currentCamera.Execute(Time.deltaTime);
		}
	}

	private void SetCamera(CameraComponent camera, bool withTransition)
	{
		if (camera == null)
		{
			return;
		}

		_currentCamera = camera;
		Transform target = _targetControl != null ? _targetControl.ControlledObject.transform : null;
		if (withTransition)
		{
			_isInTransition = true;
			camera.StartWithTransition(target);
		}
		else
		{
			_isInTransition = false;
			camera.StartNow(target);
		}
	}

	private bool IsTarget(Collider other)
	{
		return _targetControl != null && _isUpdateEnabled && Sellaria_Collider.GetComponentFromCollider<ChaseBelnonoMC>(other) == _targetControl.ControlledObject;
	}

	private CameraComponent FindCamera(string cameraName)
	{
		NamedCamera namedCamera = _namedCameras.Find(p => p.Name == cameraName);
		return namedCamera != null ? namedCamera.Camera : null;
	}

	private void OnChangeCamera(Collider other, string cameraName)
	{
		if (IsTarget(other))
		{
			SetCamera(FindCamera(cameraName), true);
		}
	}

	private void OnInterestPoint(Collider other, Transform interestPoint, string cameraName)
	{
		if (IsTarget(other))
		{
			CameraComponent camera = FindCamera(cameraName);
			CA_LerpCameraWithInterestPoint interestCamera = camera as CA_LerpCameraWithInterestPoint;
			if (interestCamera != null)
			{
				interestCamera.Init(interestPoint);
			}
			SetCamera(camera, true);
		}
	}

	private void OnBackToNormal(Collider other)
	{
		if (IsTarget(other) && _currentCamera != _normalCamera)
		{
			SetCamera(_normalCamera, true);
		}
	}
}
