/*
 * Runs a jump. On entry it enables kinematic spline following with vertical motion and adds a jump
 * speed bonus, which Out removes again. It sets the upward velocity to the configured jump speed
 * plus the platform's current vertical speed. Each frame it tries the lane, coin and powerup
 * transitions, then the hurt and urchin transitions. It returns to Run once 0.25 s have passed and
 * the character is grounded, and it keeps lane change and spline following updated.
 */
using UnityEngine;
using Prime31;


public class ToxicityChallengeMCState_Jump : State
{
	float mf_StateTime = 0.25f;
	ToxicityChallengeMCControl mo_Control;
	ToxicityChallengeMC mo_ControlledObject;

	Timer mo_StateTimer;
	/// <summary>
	/// True while a hurt or urchin event that was already present at the start of the jump is still
	/// being reported.
	/// </summary>
	bool mb_IsInHurtZone;
	/// <summary>
	/// Latches true once the character has left that zone, so a jump started inside an obstacle
	/// cannot re-trigger Hurt from it, while later hits still can.
	/// </summary>
	bool mb_CanGoToHurtState;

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
        mo_ControlledObject.SetKinematic(true);
        mo_ControlledObject.SplineFollowerPhysic.IgnoreY = false;
        mo_StateTimer.Reset();
        mo_ControlledObject.SplineFollowerPhysic.Init();

        mb_IsInHurtZone = mo_ControlledObject.EventReceiver.CheckEvent<ToxicityChallengeMCEventList.eEvents>(
                ToxicityChallengeMCEventList.eEvents.ke_Hurt)
                        || mo_ControlledObject.EventReceiver.CheckEvent<ToxicityChallengeMCEventList.eEvents>(
                        ToxicityChallengeMCEventList.eEvents.ke_HitUrchin);
        mb_CanGoToHurtState = !mb_IsInHurtZone;

		mo_ControlledObject.Animator.SetBool("Jump", true);
        mo_ControlledObject.RunSpeed += mo_ControlledObject.JumpRunSpeedBonus;

		// Vertical speed of the spline over the last fixed step; for example, a rise of 0.1 in a
		// 0.02 s step adds 5 to the jump velocity.
		float platformSpeed = (mo_Control.SplinePosition.y - mo_Control.PreviousSplinePosition.y) / Time.fixedDeltaTime;
		mo_Control.YVelocity = AssetBundleJSONDataLoader<ToxicityGameManager_Data>.Instance.JumpStartYVelocity + platformSpeed;

		mo_ControlledObject.po_SoundBank.Play("Jump");
		return false;
	}

	public override bool Execute()
	{
		if (GetSM().ExecuteTransitions((uint)(ToxicityChallengeMC.eEvents.RequestingNextLane) |
										(uint)(ToxicityChallengeMC.eEvents.PickUpCoin) |
										(uint)ToxicityChallengeMC.eEvents.PickUpPowerup))
		{
			return false;
		}

		if (mb_IsInHurtZone)
        {
			mb_IsInHurtZone = (mo_ControlledObject.EventReceiver.CheckEvent<ToxicityChallengeMCEventList.eEvents>(
								ToxicityChallengeMCEventList.eEvents.ke_Hurt)
								|| mo_ControlledObject.EventReceiver.CheckEvent<ToxicityChallengeMCEventList.eEvents>(
								ToxicityChallengeMCEventList.eEvents.ke_HitUrchin));

			mb_CanGoToHurtState |= !mb_IsInHurtZone;
		}

		if (mb_CanGoToHurtState)
        {
			if (GetSM().ExecuteTransitions((uint)(ToxicityChallengeMC.eEvents.Hurt)
											| (uint)(ToxicityChallengeMC.eEvents.HitUrchin)))
			{
				return false;
			}
		}

        mo_StateTimer.Update(Time.deltaTime);

        if (mo_StateTimer.IsDone() && mo_Control.Grounded)
        {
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

	public override void Out()
	{
		mo_ControlledObject.Animator.SetBool("Jump", false);
        // This must mirror the addition in In, or the bonus would build up over repeated jumps.
        mo_ControlledObject.RunSpeed -= mo_ControlledObject.JumpRunSpeedBonus;
    }
}
