using System;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Transform))]
[AddComponentMenu("BRIVERIO/Controls/Joystick")]
public class InputController : InputControl
{
	// Sets the maximum length a RayCast to test for collisions will cast from the camera to the touch location
	public const float kf_CollisionRayLength = 200f;

	/// <summary>
	/// Mouse buttons are not read in this file; touch input comes only from Input.touches.
	/// </summary>
	private const int ki_NumMouseButtons = 2;
	private const int ki_TouchListInitialSize = 10;
	/// <summary>
	/// Most controls hold one touch at a time, so each control's assignment list starts with room
	/// for a single entry.
	/// </summary>
	private const int ki_AssignmentTouchListInitialSize = 1;

	// The current mode the controls are in
	private InputControl.eControlMode me_CurrentMode = InputControl.eControlMode.ke_None;

	// Camera to use when the touch is not on an inputsprite
	public Camera mo_DefaultCamera;

	// Static instance
	private static InputController mo_Instance;

	// Active Axis values
	private Vector2[] mv2_Axis;
	/// <summary>
	/// Parallel to mv2_Axis and indexed by eAxis; an axis only counts as set this frame once
	/// SetAxis has marked it true.
	/// </summary>
	private bool[] mb_AxisValid;

	// Accelerometer 
	private Vector3 mv3_AccelerometerValue = Vector3.zero;
	/// <summary>
	/// When false, UpdateAccelerometer is skipped and mv3_AccelerometerValue keeps its last reading
	/// instead of dropping to zero.
	/// </summary>
	private bool mb_UseAccelerometer = true;
    /// <summary>
    /// Kept in the range -1 to 1 by SimulateTilt; Z drives it toward -1 and X toward +1.
    /// </summary>
    public float SimulatedTiltAmount = 0.0f;
    public float SimulatedTiltRecovery = 1.0f;
    public float SimulatedTileSpeed = 1.0f;


    /// <summary>
    /// These two constants are not used by UpdateAccelerometer, which sets its own filter factor.
    /// </summary>
    const float kf_AccelerometerUpdateInterval = 1.0f / 60.0f;
	const float kf_AccelerometerLowPassKernelWidthInSeconds = 0.1f;

	// Currently available touch info
	private List<TouchInfo> mto_Touches;

	/// <summary>
	/// While false, touches already being tracked keep updating and being cleaned up, but no new
	/// touch gets assigned.
	/// </summary>
	public bool mb_Enabled = true;

	public LayerMask mo_ClickableLayers;

	// The number of touches that can be mapped to a gameplay action for an InputControl
	public int mi_NumMappableTouches = 1;

	/// <summary>
	/// Maps each control to the touches it owns, together with the camera the hit was found
	/// through; a touch can appear under several controls.
	/// </summary>
	private Dictionary<InputControl, List<sAssignedTouch>> mto_AssignedTouchMap;
	/// <summary>
	/// Scratch map that is cleared and refilled on every CleanInvalidTouches pass, kept between
	/// frames so its lists are reused.
	/// </summary>
	private Dictionary<InputControl, List<sAssignedTouch>> mto_AssignedTouchToRemoveMap;
	// Helpers used to clean 
	private List<InputControl> mto_InputControlsToRemove;

	// List of touches that are new this frame
	private List<TouchInfo> mto_NewTouches;

	// List of touches to remove this frame
	private List<TouchInfo> mto_TouchesToRemove;

	// Class that tracks buttons
	private Buttons mo_Buttons;

	// Touch targets
	private TouchTargets mo_TouchTargets;

	/// <summary>
	/// Pairs a touch with the camera whose raycast hit the control, so the control can convert the
	/// touch through that same camera.
	/// </summary>
	public struct sAssignedTouch
    {
        private TouchInfo mo_TouchInfo;
        private Camera mo_Camera;

        public sAssignedTouch( TouchInfo o_TouchInfo, Camera o_Camera )
        {
            mo_TouchInfo = o_TouchInfo;
            mo_Camera    = o_Camera;
        }

        public TouchInfo GetTouchInfo()
        {
            return mo_TouchInfo;
        }

        public Camera GetCamera ()
        {
            return mo_Camera;
        }
    }

    public struct sTouchCollision
    {
        public InputControl o_CollidedControl;
        public RaycastHit o_HitInfo;
        public Camera o_Camera;
    }

	/// <summary>
	/// Only one InputController may exist; GetInstance returns the last one that ran Awake, and
	/// every control depends on it.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		// Track the singleton instance
		DebugTools.Assert(mo_Instance == null, string.Format("{0} There is already an instance of InputController\n", gameObject.name));
		mo_Instance = this;

		// Create collections
		mto_AssignedTouchMap = new Dictionary<InputControl,List<sAssignedTouch>>();
		mto_Touches = new List<TouchInfo>(ki_TouchListInitialSize);
		mto_NewTouches = new List<TouchInfo>(ki_TouchListInitialSize);
		mto_TouchesToRemove = new List<TouchInfo>(ki_TouchListInitialSize);
		mto_AssignedTouchToRemoveMap = new Dictionary<InputControl, List<sAssignedTouch>>();
		mto_InputControlsToRemove = new List<InputControl>();

		mo_Buttons = new Buttons();
		mo_TouchTargets = new TouchTargets();

		// Both axis arrays are sized by ke_Count, so ke_None (-1) must never be used to index
		// them.
		mv2_Axis = new Vector2[(int)InputControl.eAxis.ke_Count];
		mb_AxisValid = new bool[(int)InputControl.eAxis.ke_Count];

		// Set up the default camera
		if (mo_DefaultCamera == null)
		{
			// This runs only when no camera was assigned in the inspector; touches that hit no
			// control are assigned with this camera.
			mo_DefaultCamera = Camera.mainCamera;
		}
	}

	protected override void Start()
	{
		base.Start();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		// The instance is cleared without checking that it is this object, so destroying a second
		// InputController also clears the first.
		mo_Instance = null;
	}

	public static InputController GetInstance()
	{
		return mo_Instance;
	}

	public override void SetAxis(InputControl.eAxis ae_Axis, Vector2 v2_Value)
	{
		// ke_None means the control has no mapped axis, so the value is dropped.
		if (ae_Axis != InputControl.eAxis.ke_None)
		{
			mv2_Axis[(int)ae_Axis].x = v2_Value.x;
			mv2_Axis[(int)ae_Axis].y = v2_Value.y;
			mb_AxisValid[(int)ae_Axis] = true;
		}
	}

	public bool HasAxisValue(InputControl.eAxis ae_Axis)
	{
		// ke_None (-1) is not filtered here and would index out of range.
		return mb_AxisValid[(int)ae_Axis];
	}

	public Vector2 GetAxis(InputControl.eAxis ae_Axis)
	{
		return mv2_Axis[(int)ae_Axis];
	}

	public void ResetAxis()
	{
		for (int i=0; i<(int)InputControl.eAxis.ke_Count; ++i)
		{
			mv2_Axis[i].x = mv2_Axis[i].y = 0;
			mb_AxisValid[i] = false;
		}
	}

	public int GetClickableLayerMask()
	{
		return (int)mo_ClickableLayers;
	}

	/// <summary>
	/// Read-only view of the live list; CleanInvalidTouches and Update change it each frame, so it
	/// must not be iterated across frames.
	/// </summary>
	public System.Collections.IEnumerable GetTouchList()
	{
		return mto_Touches.AsReadOnly();
	}

	void AddTouch(TouchInfo ao_Touch)
	{
		mto_Touches.Add(ao_Touch);
	}

	public void SetCurrentMode(InputControl.eControlMode ae_Mode)
	{
		me_CurrentMode = ae_Mode;
	}

	public InputControl.eControlMode CurrentMode
	{
		get
		{
			return me_CurrentMode;
		}
	}

	public void ButtonDown(Buttons.eButtonID ae_ButtonID)
	{
		mo_Buttons.ButtonDown(ae_ButtonID);
	}

	public bool IsButtonDown(Buttons.eButtonID ae_ButtonID)
	{
		return mo_Buttons.IsButtonDown(ae_ButtonID);
	}

	void ResetButtons()
	{
		mo_Buttons.ResetButtons();
	}

	public void SendTouchTarget(TouchTargets.eTouchTargetID ae_TouchTargetID, Vector3 av3_target)
	{
		mo_TouchTargets.SendTouchTarget(ae_TouchTargetID, av3_target);
	}

	public bool HasTouchTarget(TouchTargets.eTouchTargetID ae_TouchTargetID)
	{
		return mo_TouchTargets.HasTouchTarget(ae_TouchTargetID);
	}

	public Vector3 GetTouchTarget(TouchTargets.eTouchTargetID ae_TouchTargetID)
	{
		return mo_TouchTargets.GetTouchTarget(ae_TouchTargetID);
	}

	void ResetTouchTargets()
	{
		mo_TouchTargets.Reset();
	}

	public bool pb_UseAccelerometer
	{
		get
		{
			return mb_UseAccelerometer;
		}
		set
		{
			mb_UseAccelerometer = value;
		}
	}

	/// <summary>
	/// Order matters: existing touches update first, dead touches are removed next, then per-frame
	/// axis and button state is reset before controls write new values.
	/// </summary>
	protected override void Update()
	{
		// Update the touches we are tracking
		// put it in its own foreach loop to allow the touches to update for any hack where collisions need to know
		// the information
		foreach(TouchInfo lo_TouchInfo in mto_Touches)
		{
			lo_TouchInfo.Update();
		}

		// Remove touches that we are not tracking this frame and/or phones that no longer exist
		CleanInvalidTouches();

		// Axes and buttons last exactly one frame; a control must set them again every frame to
		// keep them active.
		ResetAxis();

		ResetButtons();
		mo_Buttons.Update();

		mo_TouchTargets.Update();

		if (pb_UseAccelerometer)
		{
			UpdateAccelerometer();
		}

		// The accelerometer and buttons still update while disabled; only new touch assignment is
		// skipped.
		if (!mb_Enabled)
		{
			return;
		}

		// Collect NEW touches
		mto_NewTouches.Clear();

		foreach (Touch lk_Touch in Input.touches )
		{
			if (lk_Touch.phase == TouchPhase.Began)
			{
				// Only Began touches create a TouchInfo, so a finger already down when the scene
				// loads is never tracked.
				TouchInfo lo_TouchInfo = new TouchscreenTouch(lk_Touch.fingerId);
				mto_NewTouches.Add(lo_TouchInfo);
			}
		}

		// While a level is loading, new touches are dropped for good: they are neither assigned
		// nor added to mto_Touches.
		if (!GameFlowManager.IsLoading()) {
			// Find where touches assigned this frame
			// Do this last!!!
			foreach (TouchInfo lo_TouchInfo in mto_NewTouches)
			{
				bool lb_Assigned = false;

				// New touches are assigned to input controls
				List<sTouchCollision> lst_TouchCollisions = new List<sTouchCollision>(); ;
				if (CollideTouchPoint(lo_TouchInfo.GetPosition(), ref lst_TouchCollisions))
				{
					foreach (sTouchCollision lst_TouchCollision in lst_TouchCollisions)
					{
						// Hits are visited top camera first and nearest first, and each one is
						// assigned until a control with mb_TakeTouch stops the rest.
						AssignTouch (lo_TouchInfo, lst_TouchCollision.o_CollidedControl, lst_TouchCollision.o_Camera);

						// If the touch takes the touch we break
						if (lst_TouchCollision.o_CollidedControl.mb_TakeTouch )
						{
							lb_Assigned = true;
							break;
						}
					}
				}

				// A touch that no taking control claimed also goes to the controller, even if
				// controls behind it got it too.
				if (!lb_Assigned)
				{
					// assign to input controller by default
					AssignTouch(lo_TouchInfo, this, mo_DefaultCamera);
				}
				

				// Add the touch this frame
				AddTouch(lo_TouchInfo);
			}
		}

		base.Update();
	}

    /// <summary>
    /// This method is not called from Update; it only moves SimulatedTiltAmount toward the Z or X
    /// limit or back toward 0.
    /// </summary>
    private void SimulateTilt()
    {
        bool need_recover = true;

        if (Input.GetKey(KeyCode.Z))
        {
            need_recover = false;
            // Example: at speed 1 and 30 fps, holding Z for half a second moves the tilt from 0 to
            // about -0.5.
            SimulatedTiltAmount += -SimulatedTileSpeed * Time.smoothDeltaTime;
            if (SimulatedTiltAmount < -1.0f)
                SimulatedTiltAmount = -1.0f;
        }

        if (Input.GetKey(KeyCode.X))
        {
            need_recover = false;
            SimulatedTiltAmount += SimulatedTileSpeed * Time.smoothDeltaTime;
            if (SimulatedTiltAmount > 1.0f)
                SimulatedTiltAmount = 1.0f;
        }

        if (need_recover)
        {
            // Recovery is clamped at 0 so the value never overshoots to the other sign.
            if (SimulatedTiltAmount < 0.0f)
            {
                SimulatedTiltAmount += SimulatedTiltRecovery * Time.smoothDeltaTime;
                if (SimulatedTiltAmount > 0.0f)
                    SimulatedTiltAmount = 0.0f;
            }
            if (SimulatedTiltAmount > 0.0f)
            {
                SimulatedTiltAmount -= SimulatedTiltRecovery * Time.smoothDeltaTime;
                if (SimulatedTiltAmount < 0.0f)
                    SimulatedTiltAmount = 0.0f;
            }
        }
    }

    void UpdateAccelerometer()
    {
        // A factor of 1 makes the Lerp return Input.acceleration unchanged, so no smoothing is
        // applied.
        float lowPassFilterFactor = 1.0f;
        
        mv3_AccelerometerValue = Vector3.Lerp(mv3_AccelerometerValue, Input.acceleration, lowPassFilterFactor);
	}

	public float GetAccelerometerForceX()
	{
		// Device Y acceleration is returned, negated, as X force, which suits a landscape-held
		// device.
		return -mv3_AccelerometerValue.y;
	}

    /// <summary>
    /// Results come ordered by camera from last to first in Camera.allCameras, then by hit distance
    /// within each camera.
    /// </summary>
    public bool CollideTouchPoint(Vector2 av2_TouchPosition, ref List<sTouchCollision> ao_TouchCollisions)
    {
        // Reset the data
        ao_TouchCollisions.Clear();

        // Iterate in reverse because lower depth cameras draw on top
        for (int i = Camera.allCameras.Length - 1; i >= 0; --i)
        {
            Camera lo_Camera = Camera.allCameras[i];

            // Collide with this camera
            List<sTouchCollision> lo_NewCollisions = new List<sTouchCollision>();
            CollideTouchPoint(av2_TouchPosition, lo_Camera, ref lo_NewCollisions);
            ao_TouchCollisions.AddRange(lo_NewCollisions);
        }

        return ao_TouchCollisions.Count > 0;
    }

	public bool CollideTouchPoint(Vector2 av2_TouchPosition, Camera ao_Camera, ref List<sTouchCollision> ao_TouchCollisions)
	{
		// Reset the data
		ao_TouchCollisions.Clear();

		// Make a Ray at the touch position
		Ray lo_Ray = ao_Camera.ScreenPointToRay(av2_TouchPosition);

		// Create the Collision layer for detecting a touch on an InputSprite
		RaycastHit[] lk_hits = Physics.RaycastAll( lo_Ray, kf_CollisionRayLength, GetClickableLayerMask() & ao_Camera.cullingMask );

		// RaycastAll does not return hits in order, so they are sorted nearest first to make the
		// mb_TakeTouch break pick the front control.
		Array.Sort( lk_hits, (h1,h2)=>{ return h1.distance.CompareTo( h2.distance ); });
		foreach( RaycastHit hit in lk_hits )
		{
			// Get the InputControl if available on the hit object
			InputControl lo_InputSprite = hit.collider.gameObject.GetComponent<InputControl>();

			// Disabled controls are skipped so they never receive a touch.
			if (lo_InputSprite != null && lo_InputSprite.enabled)
			{
                // Save off the collision data to be used later
                sTouchCollision lst_TouchCollision;
                lst_TouchCollision.o_CollidedControl    = lo_InputSprite;
                lst_TouchCollision.o_Camera             = ao_Camera;
                lst_TouchCollision.o_HitInfo            = hit;

                ao_TouchCollisions.Add(lst_TouchCollision);
			}
		}

        return ao_TouchCollisions.Count > 0;
    }

    public static bool CollideTouchPoint(Vector2 av2_TouchPosition, int i_LayerMask, ref List<Vector3> av3_CollisionPoints)
    {
        // Reset the data
        av3_CollisionPoints.Clear();

        // Iterate in reverse because lower depth cameras draw on top
        for (int i = Camera.allCameras.Length - 1; i >= 0; --i)
        {
            Camera lo_Camera = Camera.allCameras[i];
            
            // Collide with this camera
            List<Vector3> lo_NewCollisions = new List<Vector3>();
            CollideTouchPoint(lo_Camera, av2_TouchPosition, i_LayerMask, ref lo_NewCollisions);
            av3_CollisionPoints.AddRange( lo_NewCollisions );
        }

        return av3_CollisionPoints.Count > 0;
    }

    public static bool CollideTouchPoint(Camera ao_Camera, Vector2 av2_TouchPosition, int i_LayerMask, ref List<Vector3> av3_CollisionPosition)
    {
		// Reset the data
		av3_CollisionPosition.Clear();

		// Make a Ray at the touch position
		Ray lo_Ray = ao_Camera.ScreenPointToRay(av2_TouchPosition);

		// Create the Collision layer for detecting a touch on an InputSprite
        RaycastHit[] lk_hits = Physics.RaycastAll( lo_Ray, kf_CollisionRayLength, i_LayerMask );
			
		Array.Sort( lk_hits, (h1,h2)=>{ return h1.distance.CompareTo( h2.distance ); });
		// Only the nearest hit point is stored for each camera, because the method returns on the
		// first element.
		foreach (RaycastHit hit in lk_hits)
		{
			av3_CollisionPosition.Add( hit.point );
			return true;
		}

        return false;
    }

    public static bool CollideTouchPoint(Camera ao_Camera, Vector2 av2_TouchPosition, int i_LayerMask, ref RaycastHit ao_HitInfo)
	{
		// Make a Ray at the touch position
		Ray lo_Ray = ao_Camera.ScreenPointToRay(av2_TouchPosition);

		// Create the Collision layer for detecting a touch on an InputSprite
		if (Physics.Raycast(lo_Ray, out ao_HitInfo, kf_CollisionRayLength, i_LayerMask))
		{
			return true;
		}

		return false;
	}

    public static bool CollideTouchPointRelativeToObject(Camera ao_Camera, Vector2 av2_TouchPosition, Vector3 av3_ObjectPosition, ref Vector3 av3_CollisionPoint)
	{
		// Depth is the straight distance from the camera to the object, not its depth along the
		// view axis, so off-centre objects come out slightly too far.
		Vector3 lv3_WorldTouchPoint = new Vector3(av2_TouchPosition.x, av2_TouchPosition.y,
		                                          (av3_ObjectPosition - ao_Camera.transform.position).magnitude);

		av3_CollisionPoint = ao_Camera.ScreenToWorldPoint(lv3_WorldTouchPoint);
		
		return true;
	}

	public static bool CollideTouchPointWithCamera(Camera ao_Camera, float af_DistanceFromCamera, Vector2 av2_TouchPosition, ref Vector3 av3_collisionPoint)
	{
		Vector3 lv3_WorldTouchPoint = new Vector3(av2_TouchPosition.x, av2_TouchPosition.y, af_DistanceFromCamera);
		av3_collisionPoint = ao_Camera.ScreenToWorldPoint(lv3_WorldTouchPoint);
		
		return true;
	}

	public void AssignTouch(TouchInfo ao_touchInfo, InputControl ao_Control, Camera ao_camera)
	{
		DebugTools.Assert (enabled, string.Format ("Tried to assign touch to disabled InputControl {0}\n", gameObject.name));

		// Get the map of assigned touched and assign the active touch to the InputControl
		sAssignedTouch ls_AssignedTouch = new sAssignedTouch (ao_touchInfo, ao_camera);

		// Assign within the assigned touch dictionary
		List<sAssignedTouch> lo_AssignedTouches;
		// The list is created the first time a control gets a touch and never removed while the
		// control exists, so an empty list means the control has no touches now.
		if (!mto_AssignedTouchMap.TryGetValue (ao_Control, out lo_AssignedTouches))
		{
			// Create a new assignment list
			lo_AssignedTouches = new List<sAssignedTouch>(ki_AssignmentTouchListInitialSize);
			mto_AssignedTouchMap.Add (ao_Control, lo_AssignedTouches);
		}

		lo_AssignedTouches.Add (ls_AssignedTouch);
	}

	public List<sAssignedTouch> GetAssignedTouches(InputControl ao_InputControl)
	{
		List<sAssignedTouch> lo_AssignedTouches;
		if (mto_AssignedTouchMap.TryGetValue(ao_InputControl, out lo_AssignedTouches))
		{
			return lo_AssignedTouches;
		}

		// Null means the control has never been assigned a touch; callers must check for null
		// before reading Count.
		return null;
	}

	void CleanInvalidTouches()
	{
		// Find input controls that no longer exist
		mto_InputControlsToRemove.Clear();
		foreach (KeyValuePair<InputControl, List<sAssignedTouch>> lo_KeyValue in mto_AssignedTouchMap)
		{
			// Unity's overloaded == treats destroyed controls as null, so controls destroyed since
			// last frame are found here.
			if (lo_KeyValue.Key == null)
			{
				mto_InputControlsToRemove.Add(lo_KeyValue.Key);
			}
		}
		// Remove invalid input controls
		foreach (InputControl lo_Key in mto_InputControlsToRemove)
		{
			mto_AssignedTouchMap.Remove(lo_Key);
			mto_AssignedTouchToRemoveMap.Remove(lo_Key);
		}

		// Reset the list of touches to remove
		mto_TouchesToRemove.Clear();

		// Find touches that must be removed (i.e. touches do not exist anymore)
		foreach (TouchInfo lo_TouchInfo in mto_Touches)
		{
			if (!lo_TouchInfo.Exists())
			{
				mto_TouchesToRemove.Add(lo_TouchInfo);
			}
		}

		// Clear all assigned touches to be removed
		foreach (KeyValuePair<InputControl, List<sAssignedTouch>> lo_KeyValue in mto_AssignedTouchToRemoveMap)
		{
			lo_KeyValue.Value.Clear();
		}

		// Find assigned touches to remove
		// Remove touches NOT IN THE LIST
		foreach (TouchInfo lo_Touch in mto_TouchesToRemove)
		{
			// Find the touch within the dictionary and removed it
			foreach (KeyValuePair<InputControl, List<sAssignedTouch>> lo_KeyValue in mto_AssignedTouchMap)
			{
				// Search assigned list
				foreach (sAssignedTouch ls_AssignedTouch in lo_KeyValue.Value)
				{
					// Touches are matched by reference, not by finger id.
					if (ls_AssignedTouch.GetTouchInfo() == lo_Touch)
					{
						// This is the data, get the to remove list from the assigned touch to remove
						List<sAssignedTouch> lo_AssignedTouch;
						if (!mto_AssignedTouchToRemoveMap.TryGetValue(lo_KeyValue.Key, out lo_AssignedTouch))
						{
							// Create a new to remove list
							lo_AssignedTouch = new List<sAssignedTouch>(ki_AssignmentTouchListInitialSize);
							mto_AssignedTouchToRemoveMap.Add(lo_KeyValue.Key, lo_AssignedTouch);
						}
						
						lo_AssignedTouch.Add(ls_AssignedTouch);
					}
				}
				
				// Remove the touch from the Touches container
				mto_Touches.Remove(lo_Touch);

				// Remove any assigned touches
				foreach (KeyValuePair<InputControl, List<sAssignedTouch>> lo_RemoveKeyValue in mto_AssignedTouchToRemoveMap)
				{
					// Remove the assigned touches from the current input control
					foreach (sAssignedTouch ls_AssignedTouch in lo_RemoveKeyValue.Value)
					{
						// The remove lists build up across the outer loop, so later passes call
						// Remove for structs already gone; Remove just returns false for those.
						mto_AssignedTouchMap[lo_RemoveKeyValue.Key].Remove(ls_AssignedTouch);
					}
				}
			}
		}
	}

	void DebugPrintTouchInfo()
	{
		// Only the current touch is logged each pass; lz_text is overwritten, not appended.
		string lz_text = "";
		foreach (Touch lk_Touch in Input.touches )
		{
			lz_text = lk_Touch.fingerId.ToString() + " " + lk_Touch.position.ToString();
			
			Debug.Log( string.Format("{0}\n", lz_text) );
		}
	}

	// Reset function to reset everything
	public void Reset()
	{
		ResetButtons();
		ResetAxis();
		ResetTouchTargets();
	}

	public void Disable()
	{
		mb_Enabled = false;
	}

	public void Enable()
	{
		mb_Enabled = true;
	}
}
