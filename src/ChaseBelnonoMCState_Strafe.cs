using UnityEngine;

/// <summary>
/// State: strafing (on ground). Lane changes are carried out by the run state's strafe timer, so this
/// state runs like the run state and hands back to it at once.
/// </summary>
public class ChaseBelnonoMCState_Strafe : State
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

	public override bool Execute()
	{
		// Transitions? (all but Strafe)
		if (GetSM().ExecuteTransitions(0xFEF7u))
		{
			return false;
		}

		mo_Control.UpdateRun();
		GetSM().ChangeState(typeof(ChaseBelnonoMCState_Run));

		return false;
	}

	public override void FixedExecute()
	{
		mo_Control.FixedUpdateRun();
	}
}
