/*
 * Ground running state. In() re-applies the current position, initialises spline physics and
 * starts the run sound. Each frame it first tries the allowed transitions and otherwise defers to
 * the controller's run update, and Out() stops the sound.
 */
using UnityEngine;

/// <summary>
/// State: running/standing (on ground)
/// </summary>
public class ChaseBelnonoMCState_Run : State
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
		// Set Position.
		mo_ControlledObject.SetPosition(mo_ControlledObject.GetPosition());
	
		mo_ControlledObject.SplineFollowerPhysic.Init();

		mo_ControlledObject.po_RunSample.Play();

		return false;
	}
	
	public override bool Execute()
	{	
		// Transitions?
		if (GetSM().ExecuteTransitions(0xFEFFu))
		{
			return false;
		}
		
		mo_Control.UpdateRun();
		
		return true;		
	}
	
	public override void FixedExecute()
	{
		mo_Control.FixedUpdateRun();
	}

	public override void Out()
	{
		mo_ControlledObject.po_RunSample.Stop();
	}
}
