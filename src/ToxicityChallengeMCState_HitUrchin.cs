/*
 * Handles an urchin hit for a short 0.4 s window, then sends the character back to running. On
 * entry it ends any speed boost, restarts spline following, and either records the hit urchin or,
 * on a hack-fail event, forces the urchin count to three. Each frame it checks that count first:
 * three or more urchins leads to the save-me limbo when one can be used, and to death otherwise.
 * Below three, it tries the coin, powerup and writhe transitions, and then the timer decides when
 * to return to Run.
 */
using UnityEngine;
using Prime31;


public class ToxicityChallengeMCState_HitUrchin : State
{
    float mf_StateTime = 0.4f;
    ToxicityChallengeMCControl mo_Control;
    ToxicityChallengeMC mo_ControlledObject;

	Timer mo_StateTimer;

	public void Start()
	{
		mo_Control = GetComponent<ToxicityChallengeMCControl>();
		DebugTools.Assert(mo_Control != null, string.Format("{0} has no mo_Control for state {1}\n", DebugTools.GetHierarchy(gameObject), GetStateName()));
		mo_ControlledObject = mo_Control.ControlledObject;
		DebugTools.Assert(mo_ControlledObject != null, string.Format("{0} has no mo_ControlledObject for state {1}\n", DebugTools.GetHierarchy(gameObject), GetStateName()));

		mo_StateTimer = new Timer(mf_StateTime);
	}

	public override bool In()
	{
        mo_StateTimer.Reset();
        mo_ControlledObject.CachedCollector.EndPowerup(PowerupType.SpeedBoost);

        mo_ControlledObject.SplineFollowerPhysic.Init();

        if (mo_ControlledObject.CheckEvent(ToxicityChallengeMC.eEvents.HackFail))
        {
            // Forcing three makes the next Execute take the limbo-or-death branch at once, and the
            // hit animation is skipped.
            mo_Control.TotalNumUrchins = 3;
        }
        else
        {
            mo_ControlledObject.Animator.SetBool("HitUrchin", true);
            mo_Control.AddUrchin(mo_Control.UrchinHit.Get());
        }
		return false;
	}

	public override bool Execute()
	{
        if (mo_Control.TotalNumUrchins >= 3)
        {
            if (ToxicityChallengeGameManager.Instance.CanUseSaveMe())
            {
                GetSM().ChangeState(typeof(ToxicityChallengeMCState_Limbo));
            }
            else
            {
                GetSM().ChangeState(typeof(ToxicityChallengeMCState_Death));
            }
            return false;
        }

		// A successful transition returns at once, so the timer does not advance on that frame.
		if (GetSM().ExecuteTransitions((uint)(ToxicityChallengeMC.eEvents.PickUpCoin) |
										(uint)(ToxicityChallengeMC.eEvents.PickUpPowerup) |
										(uint)(ToxicityChallengeMC.eEvents.writhe)))
		{
			return false;
		}

		mo_StateTimer.Update(Time.deltaTime);

		if (mo_StateTimer.IsDone())
		{
            // ChangeState does not return here, so the lane change and spline update still run on
            // the frame the timer ends.
            GetSM().ChangeState(typeof(ToxicityChallengeMCState_Run));
        }

        mo_Control.UpdateLaneChange();
        mo_ControlledObject.SplineFollowerPhysic.Update(ToxicityChallengeMC.kFollowNodeDistance);
        return true;
	}

	public override void FixedExecute()
	{
        mo_Control.FixedUpdateRun();
	}

    public override void	Out()
    {
		mo_ControlledObject.Animator.SetBool("HitUrchin", false);
	}
}
