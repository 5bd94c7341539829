/*
 * Idle state held until the controller raises the Started flag, at which point it changes to Run.
 * On leaving, it plays the intro voice line only when an animator exists and the next state
 * differs from this one.
 */
using UnityEngine;

/// <summary>
/// State: WaitingToStart (for countdown)
/// </summary>
public class ChaseBelnonoMCState_Start : State
{
	private ChaseBelnonoMCControl mo_Control;
	private ChaseBelnonoMC mo_ControlledObject;
	
	public void Start()
	{
		mo_Control = GetComponent<ChaseBelnonoMCControl>();
		DebugTools.Assert(mo_Control != null, DebugTools.GetHierarchy(gameObject) + " has no mo_Control for state " + GetStateName() + "\n");
		
		mo_ControlledObject = mo_Control.ControlledObject;
		DebugTools.Assert(mo_ControlledObject != null, DebugTools.GetHierarchy(gameObject) + " has no mo_ControlledObject for state " + GetStateName() + "\n");
		
	}
	
	public override bool In()
	{
		return false;
	}
	
	public override bool Execute()
	{
		// Start?
		if (mo_Control.StatusFlags.GetFlag(ChaseBelnonoMCControl.eStatusFlags.ke_Started))
		{
			GetSM().ChangeState(typeof(ChaseBelnonoMCState_Run));
		}
		
		return true;
	}
	
	public override void FixedExecute()
	{
	}
	
	public override void Out()
	{
		// Belnono introduction
		if (mo_ControlledObject.po_Animator != null)
		{
			// Skips the intro when the state machine re-enters the same state.
			if(GetSM().IsNextStateDifferent)
			{
				mo_ControlledObject.po_VOSoundBank.Play("Intro");
			}
		}
	}
}
