using UnityEngine;

/// <summary>
/// One finger on the screen, from the frame it goes down to the frame after it lifts. Update reads
/// it once a frame; the Is* tests tell what happened during the last Update.
/// </summary>
public abstract class TouchInfo
{
	/// <summary>
	/// A finger that moves this far from where it went down, as a share of the screen height, swipes.
	/// </summary>
	protected const float kf_SwipeMinDistanceScreenRatio = 0.05f;

	protected Vector2 mv2_StartPosition;
	protected Vector2 mv2_Position;
	protected bool mb_Pressed;
	protected bool mb_Released;
	protected bool mb_Swiped;
	protected bool mb_WasSwiped;
	protected bool mb_Exists = true;
	private Vector2 mv2_SwipeDirection;

	public Vector2 GetPosition()
	{
		return mv2_Position;
	}

	/// <summary>
	/// The finger went down during the last Update.
	/// </summary>
	public bool IsPressed()
	{
		return mb_Pressed;
	}

	/// <summary>
	/// The finger lifted during the last Update.
	/// </summary>
	public bool IsReleased()
	{
		return mb_Released;
	}

	/// <summary>
	/// The finger became a swipe during the last Update; each touch swipes at most once.
	/// </summary>
	public bool IsSwiped()
	{
		return mb_Swiped;
	}

	/// <summary>
	/// The finger became a swipe before the last Update.
	/// </summary>
	public bool WasSwiped()
	{
		return mb_WasSwiped;
	}

	/// <summary>
	/// The finger lifted without ever swiping.
	/// </summary>
	public bool IsTapped()
	{
		return mb_Released && !mb_Swiped && !mb_WasSwiped;
	}

	/// <summary>
	/// The normalised direction from where the finger went down to where it was when it swiped.
	/// </summary>
	public Vector2 GetSwipeDirection()
	{
		return mv2_SwipeDirection;
	}

	public Vector2 GetDeltaPosFromStart()
	{
		return mv2_Position - mv2_StartPosition;
	}

	/// <summary>
	/// False from the Update after the finger lifted.
	/// </summary>
	public bool Exists()
	{
		return mb_Exists;
	}

	public virtual void Update()
	{
		mb_Pressed = false;
		mb_WasSwiped |= mb_Swiped;
		mb_Swiped = false;
		if ( mb_Released )
		{
			mb_Exists = false;
		}
	}

	/// <summary>
	/// Called by Update once the new position is known.
	/// </summary>
	protected void CheckSwipe()
	{
		Vector2 lv2_Delta = GetDeltaPosFromStart();
		if ( !mb_WasSwiped && lv2_Delta.magnitude >= Screen.height * kf_SwipeMinDistanceScreenRatio )
		{
			mb_Swiped = true;
			mv2_SwipeDirection = lv2_Delta.normalized;
		}
	}
}
