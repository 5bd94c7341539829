using UnityEngine;

/// <summary>
/// A screen or popup. Open shows it and runs its opening transition; Close runs its closing
/// transition, then hides it. A transition lasts _transitionTime seconds of game time, unless a
/// subclass decides when it is finished, and ends on the window's first Update after that.
/// Open while opening or open changes nothing (the transition is not restarted); Open while
/// closing, or Close while opening, turns the window around with a whole new transition.
/// </summary>
public class UIWindow : MonoBehaviour
{
	[SerializeField] private float _transitionTime = 0.25f;

	private WindowState _state = WindowState.Closed;
	private float _transitionEndTime;

	public bool IsClosed
	{
		get { return _state == WindowState.Closed; }
	}

	public bool IsClosedOrClosing
	{
		get { return _state == WindowState.Closed || _state == WindowState.Closing; }
	}

	public bool IsInTransition
	{
		get { return _state == WindowState.Opening || _state == WindowState.Closing; }
	}

	public virtual bool IsTransitionFinished()
	{
		return Time.time >= _transitionEndTime;
	}

	public virtual void Open()
	{
		gameObject.SetActive( true );
		if ( IsClosedOrClosing )
		{
			StartTransition( WindowState.Opening );
		}
	}

	public virtual void Close()
	{
		if ( !IsClosedOrClosing )
		{
			StartTransition( WindowState.Closing );
		}
	}

	/// <summary>
	/// Called by the HUD data the window registered with, when that data changes.
	/// </summary>
	public virtual void UpdateHUD()
	{
	}

	/// <summary>
	/// A window that is showing when it starts without having been opened (placed active in its
	/// scene) counts as open.
	/// </summary>
	protected virtual void Start()
	{
		if ( _state == WindowState.Closed )
		{
			_state = WindowState.Opened;
		}
	}

	protected virtual void Update()
	{
		if ( IsInTransition && IsTransitionFinished() )
		{
			if ( _state == WindowState.Opening )
			{
				_state = WindowState.Opened;
			}
			else
			{
				_state = WindowState.Closed;
				gameObject.SetActive( false );
			}
		}
	}

	private void StartTransition( WindowState ae_State )
	{
		_state = ae_State;
		_transitionEndTime = Time.time + _transitionTime;
	}
}
