/*
 * Keeps the character stopped before the race: entry sets run speed and the animator's speed to
 * zero, and Execute waits until the game has started and is not finishing before switching to Run.
 */
using UnityEngine;
using Prime31;


public class ToxicityChallengeMCState_Start : State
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
		mo_ControlledObject.RunSpeed = 0.0f;
		mo_ControlledObject.Animator.SetFloat("Moving Speed", mo_ControlledObject.RunSpeed);
        return false;
	}

	public override bool Execute()
	{
        if(ToxicityChallengeGameManager.Instance.IsGameStarted && !ToxicityChallengeGameManager.Instance.IsGameFinishedOrFinishing)
		{
            GetSM().ChangeState(typeof(ToxicityChallengeMCState_Run));
            return false;
		}

		return true;
	}

	public override void FixedExecute()
	{

	}

	public override void Out()
	{
        // Setting the target here lets the fixed update in Run accelerate from zero toward top
        // speed, as long as no urchin is attached.
        mo_ControlledObject.TargetRunSpeed = mo_ControlledObject.TopSpeed;
	}
}
