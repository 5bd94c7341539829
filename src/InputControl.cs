/*
 * Touch zones on colliders, which InputController routes touches to and which read those touches
 * back through the shared singleton. Awake caches the transform and collider and folds the
 * configured control modes into a bit mask. The zone and press queries then read this control's
 * list of assigned touches held by InputController.GetInstance(), so that instance must exist
 * before they run. Subclasses override the empty Unity callbacks and call the base versions.
 */
using System.Collections.Generic;
using UnityEngine;

// Abstracted control zone that can generate data internally and send it to the InputController one step before the standard game logic processes input
public class InputControl : MonoBehaviour
{
	public enum eControlMode
	{
		ke_None = -1,
		ke_Normal,
		ke_Cutscene,
		ke_Pause,
		ke_Count
	}

	public enum eAxis
	{
		ke_None = -1,
		ke_A,
		ke_B,
		ke_C,
		/// <summary>
		/// ke_Count (3) sizes InputController's axis arrays, so a new axis must be added before it.
		/// </summary>
		ke_Count
	}

	// Component caching
	protected Transform mo_Transform;

	// Keeps the touch from being passed on to the controls behind this one
	public bool mb_TakeTouch;

	// Mapped Axis
	public eAxis me_MappedAxis = eAxis.ke_None;
	/// <summary>
	/// StandardButton reports a completed press under this ID through InputController.ButtonDown.
	/// </summary>
	public Buttons.eButtonID me_MappedButton = Buttons.eButtonID.ke_None;

	private Collider mo_Collider;
	/// <summary>
	/// Must be assigned before Awake reads its Length; a repeated mode is harmless because it sets
	/// the same bit.
	/// </summary>
	public eControlMode[] mte_ActiveControlModes;
	private int mi_ActiveControlModesFlags;

	// These control areas act as a destination for a touch.  these are called the touch zones
	// Virtual Joystick
	// VirtualDpad
	// Pan Region
	// Zoom Region
	// Buttons
	protected virtual void Awake()
	{
		mo_Transform = transform;

		// Record control mode information
		for (int i=0; i<mte_ActiveControlModes.Length; ++i)
		{
			// Each mode sets the bit at its enum value, so ke_Normal and ke_Pause give 1 | 4 = 5.
			mi_ActiveControlModesFlags |= (1 << ((int)mte_ActiveControlModes[i]));
		}
		// Cached once; GetCollider, EnableCollider and both zone tests use this reference, so a
		// collider added later is not seen.
		mo_Collider = GetComponent<Collider>();
	}

	protected virtual void Start()
	{
	}

	protected virtual void OnDestroy()
	{
	}

	public Collider GetCollider()
	{
		return mo_Collider;
	}

	protected virtual void Update()
	{
	}

	protected virtual void FixedUpdate()
	{
	}

	protected virtual void LateUpdate()
	{
	}
	

	public bool HasTouchInZone()
	{
		// Every camera is tried, last first, against every tracked touch; the first ray that meets
		// the collider's axis-aligned bounds, not its exact shape, gives true.
		for (int i = Camera.allCameras.Length - 1; i >= 0; --i) {
			Camera lo_Camera = Camera.allCameras[i];

            foreach( TouchInfo lo_Touch in InputController.GetInstance().GetTouchList() )
		    {
                Ray lo_Ray = lo_Camera.ScreenPointToRay( lo_Touch.GetPosition() );
				
				Bounds lo_TouchZoneBounds = GetCollider().bounds;
				
				if (lo_TouchZoneBounds.IntersectRay(lo_Ray))
				{
					return true;
				}
            }
        }

		return false;
	}

    /// <summary>
    /// Same bounds test as HasTouchInZone but for one given screen position; the buttons use it to
    /// check that a release still lies over the zone.
    /// </summary>
    public bool IsTouchInZone(Vector2 av2_touchPosition)
    {
        // Do a raycast to test the touch
        for (int i = Camera.allCameras.Length - 1; i >= 0; --i)
        {
            Camera lo_Camera = Camera.allCameras[i];

            Ray lo_Ray = lo_Camera.ScreenPointToRay(av2_touchPosition);
			
			Bounds lo_TouchZoneBounds = GetCollider().bounds;
			
			if (lo_TouchZoneBounds.IntersectRay(lo_Ray))
			{
				return true;
			}
        }

        return false;
    }

	public List <InputController.sAssignedTouch> AssignedTouches
	{
		get
		{
			// Looked up on each access; null until the controller has assigned a touch to this
			// control, and the list returned is the controller's own, which it edits as touches
			// end.
			return InputController.GetInstance().GetAssignedTouches(this);
		}
	}

	bool IsInActiveMode()
	{
		int li_CurrentModeFlag = (1 << (int)InputController.GetInstance().CurrentMode);
		if ((li_CurrentModeFlag & mi_ActiveControlModesFlags) > 0)
		{
			return true;
		}
		return false;
	}

	public virtual void SetAxis(eAxis axis, Vector2 value)
	{
		// Invert both axes
		value.x = -value.x;
		// The negated value goes to this control's mapped axis; with ke_None the controller stores
		// nothing.
		value.y = -value.y;

		// Set the correct axis
		InputController.GetInstance().SetAxis(me_MappedAxis, value);

	}

	public void EnableCollider( bool ab_Enable )
	{
		// Physics raycasts in InputController.CollideTouchPoint do not hit disabled colliders, so
		// new touches stop being routed here.
		mo_Collider.enabled = ab_Enable;
	}

	public bool IsColliderEnabled()
	{
		return mo_Collider.enabled;
	}

	public bool HasTouchPressed()
	{
		// Returns true on the first assigned touch that is pressed; false when none is assigned.
		if (AssignedTouches != null)
		{
			foreach (InputController.sAssignedTouch ls_AssignedTouch in AssignedTouches)
			{
				TouchInfo lo_Touch = ls_AssignedTouch.GetTouchInfo();
				if (lo_Touch.IsPressed())
				{
					return true;
				}
			}
		}

      return false;
  }

  public bool GetTouchPressDir(out Vector2 side)
  {
      side = Vector2.zero; 
      if (AssignedTouches != null)
      {
          foreach (InputController.sAssignedTouch ls_AssignedTouch in AssignedTouches )
          {
              TouchInfo lo_Touch = ls_AssignedTouch.GetTouchInfo();
              if (lo_Touch.IsPressed())
              {
                  // Offset from the screen centre constant: a touch 120 pixels right of and 20
                  // below it gives (120, -20).
                  side = lo_Touch.GetPosition() - GamelibConstants.kCenterScreenPosition;
                  return true;
              }
          }
      }

      return false;
  }

  public bool GetTouchSwipped( out Vector2 direction )
  {
      direction = Vector2.zero;
      if (AssignedTouches != null)
      {
          foreach (InputController.sAssignedTouch ls_AssignedTouch in AssignedTouches)
          {
              TouchInfo lo_Touch = ls_AssignedTouch.GetTouchInfo();
              // Only the first swiped touch in assignment order is reported.
              if (lo_Touch.IsSwiped())
              {
                  direction = lo_Touch.GetSwipeDirection();
                  return true;
              }
          }
      }

		return false;
	}
}
