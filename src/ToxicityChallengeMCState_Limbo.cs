/*
 * Pauses the character while the game offers a save-me: entry starts the offer, and each frame
 * polls for the player's answer.
 */
using UnityEngine;
using Prime31;


public class ToxicityChallengeMCState_Limbo : State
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
		ManagerSingleton<GameManager>.Instance.StartSaveMe();
		return false;
	}

	public override bool Execute()
	{
		// Accepting returns to Run, stops the urchin effect and clears the count so the
		// three-urchin check in HitUrchin does not fire again; declining leads to Death. With
		// neither event, the state keeps waiting.
		if (mo_ControlledObject.CheckEvent(ToxicityChallengeMC.eEvents.SaveMe))
		{
            mo_Control.ChangeState(typeof(ToxicityChallengeMCState_Run));
            mo_Control.StopUrchin(true);
			mo_Control.TotalNumUrchins = 0;
		}
		else if (mo_ControlledObject.CheckEvent(ToxicityChallengeMC.eEvents.DeclineSaveMe))
		{
			mo_Control.ChangeState(typeof(ToxicityChallengeMCState_Death));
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
