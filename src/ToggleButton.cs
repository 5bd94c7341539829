/*
 * A button that flips a ToggleableValue when one assigned touch is released inside its zone, and
 * shows the value's state name on an optional text mesh. Start writes the initial name. Update
 * runs the same up and down touch states as the other buttons, returning to up once all assigned
 * touches are gone.
 */
using UnityEngine;

public class ToggleButton : InputControl
{
	enum eState
	{
		ke_Up,
		ke_Down
	}

	private eState me_state;
	public ToggleableValue mo_ToggleableValue;
	public TextMesh mo_Text;

	protected override void Awake()
	{
		base.Awake();
		DebugTools.Assert( mo_ToggleableValue != null, string.Format("ToggleButton {0} has no mo_ToggleableValue\n", gameObject.name) );
	}
	
	protected override void Start ()
	{
		base.Start();
		me_state = eState.ke_Up;

		if (mo_Text != null)
		{
			mo_Text.text = mo_ToggleableValue.GetCurrentToggleStateName();
		}
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
	}
	
	protected override void Update ()
	{
		base.Update();
		
		switch( me_state )
		{
		case eState.ke_Up:
		{
			// Scan for touch input
			if (AssignedTouches != null && AssignedTouches.Count > 0)
			{
				me_state = eState.ke_Down;
			}
			break;
		}
		case eState.ke_Down:
		{
			if( AssignedTouches.Count > 0 )
			{
				if( AssignedTouches.Count == 1 )
				{
					if( AssignedTouches[0].GetTouchInfo().IsReleased() )
					{
						if( IsTouchInZone( AssignedTouches[0].GetTouchInfo().GetPosition() ) )
						{
							// The label is rewritten only when ToggleValue returns true.
							if( mo_ToggleableValue.ToggleValue() )
							{
								if (mo_Text != null)
								{
									mo_Text.text = mo_ToggleableValue.GetCurrentToggleStateName();
								}
							}
							me_state = eState.ke_Up;
						}
					}
				}
			}
			else
			{
				me_state = eState.ke_Up;
			}
			break;
		}
		}
	}
}
