/*
 * A button that loads a level when a single touch is released over it. Update runs a two-state
 * machine on the assigned touches. Once a release lands in the zone, it sets a flag so that the
 * scene load happens at the start of the next Update rather than the current one.
 */
using UnityEngine;

public class LoadLevelButton : InputControl
{
	enum eState
	{
		up,
		down
	}
	
	private eState me_state;
	public string msz_level;
	public string msz_loadingScreenPrefabResource;
	public TextMesh mo_buttonText;

	private bool mb_load = false;
	
	protected override void Awake()
	{
		base.Awake();
	}

	protected override void Start ()
	{
		base.Start();
		me_state = eState.up;
		DebugTools.Assert (msz_level != null, string.Format ("{0} Load Level Button does not have a level string!\n", gameObject.name));
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
	}

	protected override void Update ()
	{
		if (mb_load)
		{
			// In the frame that issues the load, the touch state machine and base Update are
			// skipped.
			GameFlowManager.LoadScene(msz_level, msz_loadingScreenPrefabResource);
			mb_load = false;
			return;
		}

		base.Update();
		
		switch( me_state )
		{
		case eState.up:
		{
			// Scan for touch input
			if (AssignedTouches != null && AssignedTouches.Count > 0)
			{
				me_state = eState.down;
			}
			break;
		}
		case eState.down:
		{
			if( AssignedTouches.Count > 0 )
			{
				if( AssignedTouches.Count == 1 )
				{
					if( AssignedTouches[0].GetTouchInfo().IsReleased() )
					{
						if( IsTouchInZone( AssignedTouches[0].GetTouchInfo().GetPosition() ) )
						{
							mb_load = true;
							me_state = eState.up;
						}
					}
				}
			}
			else
			{
				me_state = eState.up;
			}
			break;
		}
		}
    }
}
