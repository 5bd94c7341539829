/*
 * Holds the character until a StartRun event arrives; Execute tries only that one transition each
 * frame and does nothing else.
 */
using UnityEngine;
using Prime31;


public class ToxicityChallengeMCState_Idle : State
{
	ToxicityChallengeMCControl mo_Control;
	ToxicityChallengeMC mo_ControlledObject;

	public void Start()
	{
		mo_Control = GetComponent<ToxicityChallengeMCControl>();
		DebugTools.Assert(mo_Control != null, string.Format("{0} has no mo_Control for state {1}\n", DebugTools.GetHierarchy(gameObject), GetStateName()));
		mo_ControlledObject = mo_Control.ControlledObject;
		DebugTools.Assert(mo_ControlledObject != null, string.Format("{0} has no mo_ControlledObject for state {1}\n", DebugTools.GetHierarchy(gameObject), GetStateName()));
	}

	public override bool In()
	{
		return false;
	}

	public override bool Execute()
	{
		// Only StartRun is checked, so hits, jumps and pickups are ignored while idle.
		if (GetSM().ExecuteTransitions((uint)ToxicityChallengeMC.eEvents.StartRun))
		{
			return false;
		}

		return true;
	}

	public override void FixedExecute()
	{

	}

	public override void Out()
	{

	}
}
