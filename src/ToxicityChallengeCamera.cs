/*
 * Drives the chase camera through four states. StartGame puts it in RunCam and resets the
 * smoothing and end-sequence values, and the camera stays disabled until the first RunCam
 * LateUpdate snaps it into place. In RunCam it follows goal points from the camera and look-at
 * splines, pulls back when the character runs below top speed, eases toward the goals and shifts
 * sideways by lane. WinCam and FailCam blend it toward the character's win or fail camera while
 * turning the matching pivot.
 */
using UnityEngine;

public class ToxicityChallengeCamera : Sellaria_Camera 
{
	public Transform Target;
	public ToxicityChallengeMC MC;
	public Camera Camera;
	
	public float CameraDistance = -16;
	public float CameraLookAtDistance = 4;
	public float YOffset = 1;
	public float YOffsetFrom = 3.5f;
	public float YOffsetAt = 2;
	public float SlowMCFactor = 1.2f;
	public float SlowMCFactorAtY = 0.5f;
	public float DeltaTimeFactor = 3;
	
	public enum CameraStates
	{
		InitCam,
		RunCam,
		FailCam,
		WinCam,
	}
	
	public CameraStates CameraState;
	
	private Transform _cachedTransform;
	
	private Vector3 _position = Vector3.zero;
	private Vector3 _positionLookAt = Vector3.zero;
	
	private float _laneOffset;
	public float LaneOffset = 1.5f;
	public float LaneOffsetTime = 0.75f;
	
	private bool _firstUpdate = true;
	
	private float _failCamPivotAngle = 180.0f;
	private float _failCamPositionRatio = 0.0f;
	private float _failCamRotationRatio = 0.0f;
	
	private float _winCamPivotAngle = 180.0f;
	private float _winCamPositionRatio = 0.0f;
	private float _winCamRotationRatio = 0.0f;
	
	/// <summary>
	/// Set in Awake, so the instance that woke most recently is the one returned.
	/// </summary>
	private static ToxicityChallengeCamera _instance;
	public static ToxicityChallengeCamera Instance
	{
		get{return _instance;}
	}

	public void StartGame()
	{
		_firstUpdate = true;
		
		CameraState = CameraStates.RunCam;
		
		_firstUpdate = true;
		_laneOffset = 0.0f;
	
		_failCamPivotAngle = 180.0f;
		_failCamPositionRatio = 0.0f;
		_failCamRotationRatio = 0.0f;

		_winCamPivotAngle = 180.0f;
		_winCamPositionRatio = 0.0f;
		_winCamRotationRatio = 0.0f;
		
		Camera.enabled = false;
	}
	
	protected override void Awake ()
	{
		base.Awake ();
		
		_instance = this;
		
		_cachedTransform = transform;
		
		Camera.enabled = false;
		
		_splineFollowerData = new SplineFollowerData();
		_splineFollowerData.SplineType = SplineType.eCameraSpline;
		_splineFollowerDataAt = new SplineFollowerData();
		_splineFollowerDataAt.SplineType = SplineType.eCameraLookAtSpline;

		CameraState = CameraStates.InitCam;
	}
	
	private Vector3 _positionIn;
	private Vector3 _positionOut;
	private Vector3 _positionOutAt;
	
	private SplineFollowerData _splineFollowerData;
	private SplineFollowerData _splineFollowerDataAt;
	public void OnDrawGizmos()
	{
		if(Application.isPlaying && Application.isEditor)
		{
			Gizmos.color = Color.red;
			Gizmos.DrawSphere(_positionIn, 0.5f);
			Gizmos.color = Color.green;
			Gizmos.DrawSphere(_positionOut, 1.0f);
			Gizmos.color = Color.cyan;
			Gizmos.DrawSphere(_positionOutAt, 1.0f);
		}
	}
	
	/// <summary>
	/// Nothing moves while the game is paused or no target is set.
	/// </summary>
	protected void LateUpdate()
	{
		if(GameFlowManager.IsPaused() || Target == null)
		{
			return;
		}
		
		switch(CameraState)
		{
		case CameraStates.RunCam:
			
			// The speed ratio stretches the distance and lowers the look-at lift: RunSpeed 5 of
			// TopSpeed 10 gives factor 0.5 and speedFactor 1 + 0.5 * 1.2 = 1.6, so distance -16
			// becomes -25.6. It also gives yOffsetFactor 1 - 0.5 * 0.5 = 0.75, so a look-at lift
			// of 2 becomes 1.5.
			float factor = MC.RunSpeed / MC.TopSpeed;
			float speedFactor = 1 + (1 - factor) * SlowMCFactor;
			float yOffsetFactor = 1 - (1 - factor) * SlowMCFactorAtY;
			
			// Only _positionOut and _positionOutAt drive the camera; _positionIn is read only by
			// OnDrawGizmos.
			ManagerSingleton<TrackGenerator>.Instance.GetIntersectionSplinePlanePosition(SplineType.eCameraSpline, SplineType.eToxicityChallengeLane_03, Target.position, MC.CachedTransform.forward, CameraDistance * speedFactor, MC.SplineFollowerData.GetPath(), out _positionIn, out _positionOut);
			Vector3 target;
			ManagerSingleton<TrackGenerator>.Instance.GetIntersectionSplinePlanePosition(SplineType.eCameraLookAtSpline, SplineType.eToxicityChallengeLane_03, Target.position, MC.CachedTransform.forward, CameraLookAtDistance, MC.SplineFollowerData.GetPath(), out target, out _positionOutAt);
				
			// The lift uses the camera's own up vector from the previous frame, not world up.
			_positionOut += YOffsetFrom * _cachedTransform.up;
			_positionOutAt += YOffsetAt * yOffsetFactor * _cachedTransform.up;
			
			// The first update snaps to the goals and enables the camera, so no frame is shown
			// before it is placed.
			if(_firstUpdate)
			{
				Camera.enabled = true;
				_position = _positionOut;
				_cachedTransform.position = _position;
				_positionLookAt = _positionOutAt;
				// LookAt runs from the unlifted position and YOffset is added afterwards along
				// world up, so the lift raises the camera without aiming it again.
				_cachedTransform.LookAt (_positionLookAt);
				_cachedTransform.position = _position + Vector3.up * YOffset;
				
				_firstUpdate = false;
			}
			else
			{
				// Each frame closes this fraction of the remaining gap: at 60 fps, 0.0167 * 3 is
				// about 0.05. The clamp stops a long frame from pushing the fraction past 1 and
				// overshooting.
				factor = Mathf.Clamp(Time.deltaTime * DeltaTimeFactor, 0.0f, 1.0f);
				
				_position += (_positionOut - _position) * factor;
				_cachedTransform.position = _position;
				_positionLookAt += (_positionOutAt - _positionLookAt) * factor;
				
				_cachedTransform.LookAt(_positionLookAt);
				_cachedTransform.position = _position + Vector3.up * YOffset;
				
				if(LaneOffsetTime != 0.0f)
				{
					// Lane 3 is centred: with LaneOffset 1.5, lane 1 gives -3 and lane 5 gives +3.
					// The offset moves toward that at gap / LaneOffsetTime per second, and the
					// zero check above avoids dividing by zero by skipping the lane shift.
					float targetOffset = (MC.SplineFollowerData.GetSpline().GetSplineLane() - 3) * LaneOffset;
					float diff = (targetOffset - _laneOffset) * Time.deltaTime * (1.0f/LaneOffsetTime);
					
					_laneOffset += diff;
					_cachedTransform.position += _laneOffset * _cachedTransform.right;
				}
			}
			break;
			
		case CameraStates.WinCam:
			
			// The pivot turns from 180 to 0 degrees at 75 degrees per second, which takes about
			// 2.4 seconds.
			_winCamPivotAngle = Mathf.Max(_winCamPivotAngle - Time.deltaTime * 75.0f, 0.0f);
			MC.WinCamPivot.localRotation = Quaternion.Euler(0.0f, _winCamPivotAngle, 0.0f);
			
			// The ratios reach 1 after 12 and 32 seconds. Each lerp starts from the current
			// transform, so the approach speeds up as the ratio grows.
			_winCamPositionRatio += Time.deltaTime / 12.0f;
			_winCamRotationRatio += Time.deltaTime / 32.0f;
			
			_winCamPositionRatio = Mathf.Clamp(_winCamPositionRatio, 0.0f, 1.0f);
			_winCamRotationRatio = Mathf.Clamp(_winCamRotationRatio, 0.0f, 1.0f);
			
			_cachedTransform.position = Vector3.Lerp(_cachedTransform.position, MC.WinCam.transform.position, _winCamPositionRatio);
			_cachedTransform.rotation = Quaternion.Lerp(_cachedTransform.rotation, MC.WinCam.transform.rotation, _winCamRotationRatio);
			_cachedTransform.localScale = Vector3.Lerp(_cachedTransform.localScale, MC.WinCam.transform.localScale, _winCamRotationRatio);
			Camera.fieldOfView = Mathf.Lerp(Camera.fieldOfView, MC.WinCam.fieldOfView, _winCamRotationRatio);
			
			break;

			
		case CameraStates.FailCam:
	
			// Same sequence as WinCam, using the fail pivot and fail camera.
			_failCamPivotAngle = Mathf.Max(_failCamPivotAngle - Time.deltaTime * 75.0f, 0.0f);
			MC.FailCamPivot.localRotation = Quaternion.Euler(0.0f, _failCamPivotAngle, 0.0f);
			
			_failCamPositionRatio += Time.deltaTime / 12.0f;
			_failCamRotationRatio += Time.deltaTime / 32.0f;
			
			_failCamPositionRatio = Mathf.Clamp(_failCamPositionRatio, 0.0f, 1.0f);
			_failCamRotationRatio = Mathf.Clamp(_failCamRotationRatio, 0.0f, 1.0f);
			
			_cachedTransform.position = Vector3.Lerp(_cachedTransform.position, MC.FailCam.transform.position, _failCamPositionRatio);
			_cachedTransform.rotation = Quaternion.Lerp(_cachedTransform.rotation, MC.FailCam.transform.rotation, _failCamRotationRatio);
			_cachedTransform.localScale = Vector3.Lerp(_cachedTransform.localScale, MC.FailCam.transform.localScale, _failCamRotationRatio);
			Camera.fieldOfView = Mathf.Lerp(Camera.fieldOfView, MC.FailCam.fieldOfView, _failCamRotationRatio);
			
			break;
			
		case CameraStates.InitCam:
			break;
		}
	}

}
