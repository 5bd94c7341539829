/*
 * A button that fires an optional callback and reports its mapped button ID to InputController
 * when one touch is pressed on it and released inside its zone. Update moves from up to down when
 * any touch is assigned. It returns to up on a valid release or when all assigned touches are
 * gone, and does nothing while a scene is loading.
 */
using UnityEngine;

public class StandardButton : InputControl
{
	public delegate void ButtonCallback();
	private ButtonCallback mo_ButtonCallback;

	enum eState
	{
		ke_Up,
		ke_Down
	}
	
	private eState me_State;
	
	protected override void Awake()
	{
		base.Awake();
		
		me_State = eState.ke_Up;
	}

	protected override void Start ()
	{
		base.Start();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
	}

	public void SetButtonCallback(ButtonCallback ao_ButtonCallback)
	{
		mo_ButtonCallback = ao_ButtonCallback;
	}

	protected override void Update ()
	{
		base.Update();

		if (GameFlowManager.IsLoading())
		{
			return;
		}

		switch( me_State )
		{
		case eState.ke_Up:
		{
			// Scan for touch input
			if (AssignedTouches != null && AssignedTouches.Count > 0)
			{
				me_State = eState.ke_Down;
			}
			
			break;
		}
		case eState.ke_Down:
		{
			if( AssignedTouches.Count > 0 )
			{
				// No press fires while more than one touch is assigned; the state stays down
				// meanwhile.
				if( AssignedTouches.Count == 1 )
				{
					if( AssignedTouches[0].GetTouchInfo().IsReleased() )
					{
						if( IsTouchInZone( AssignedTouches[0].GetTouchInfo().GetPosition() ) )
						{
							me_State = eState.ke_Up;

							// Callback
							if (mo_ButtonCallback != null)
							{
								mo_ButtonCallback();
							}
							InputController.GetInstance().ButtonDown( me_MappedButton );
						}
					}
				}
			}
			else
			{
				me_State = eState.ke_Up;
			}
			
			break;
		}
		}
    }
	
	protected override void LateUpdate()
	{
	}
}
