/*
 * Drives normal running. On entry it resumes kinematic spline following and picks a footstep loop
 * from the urchin count. Each frame it passes the run speed to the animator and tries the lane,
 * jump, slide, pickup, hurt and urchin transitions, while fixed updates move the run speed toward
 * the target. Out stops all three loops, so whichever one is playing ends with the state.
 */
using UnityEngine;
using Prime31;


public class ToxicityChallengeMCState_Run : State
{
	ToxicityChallengeMCControl mo_Control;
	ToxicityChallengeMC mo_ControlledObject;

    bool runNormaly;

	public void Start()
	{
		mo_Control = GetComponent<ToxicityChallengeMCControl>();
		DebugTools.Assert(mo_Control != null, string.Format("{0} has no mo_Control for state {1}\n", DebugTools.GetHierarchy(gameObject), GetStateName()));
		mo_ControlledObject = mo_Control.ControlledObject;
		DebugTools.Assert(mo_ControlledObject != null, string.Format("{0} has no mo_ControlledObject for state {1}\n", DebugTools.GetHierarchy(gameObject), GetStateName()));
	}

	public override bool In()
	{
		mo_ControlledObject.SplineFollowerPhysic.Init();
        mo_ControlledObject.SplineFollowerPhysic.IgnoreY = false;

        mo_ControlledObject.SetKinematic(true);

        runNormaly = false;

        //sounds
        switch(mo_Control.TotalNumUrchins)
        {
            case 0:
                mo_ControlledObject.po_RunSample.Play();
                runNormaly = true;
                break;
            case 1:
                mo_ControlledObject.po_LimbRunSample.Play();
                break;
            case 2:
                mo_ControlledObject.po_LimbWalkSample.Play();
                break;
            default:
                break;
        }

        return false;
	}

	public override bool Execute()
	{
		mo_ControlledObject.Animator.SetFloat("Moving Speed", mo_ControlledObject.RunSpeed);

		if (GetSM().ExecuteTransitions((uint)(ToxicityChallengeMC.eEvents.RequestingNextLane) |
										(uint)(ToxicityChallengeMC.eEvents.Jump) |
										(uint)(ToxicityChallengeMC.eEvents.Slide) |
										(uint)(ToxicityChallengeMC.eEvents.PickUpCoin) |
										(uint)(ToxicityChallengeMC.eEvents.PickUpPowerup) |
										(uint)(ToxicityChallengeMC.eEvents.Hurt) |
										(uint)(ToxicityChallengeMC.eEvents.HitUrchin)))
		{
			return false;
		}

        // Once the animator's Limp value drops below 0.5, the limping loops are swapped for the
        // normal one, and runNormaly keeps this to once per entry.
        if (mo_ControlledObject.Animator.GetFloat("Limp") < 0.5f && !runNormaly)
        {
            runNormaly = true;

            mo_ControlledObject.po_LimbRunSample.Stop();
            mo_ControlledObject.po_LimbWalkSample.Stop();

            mo_ControlledObject.po_RunSample.Play();
        }

		mo_ControlledObject.SplineFollowerPhysic.Update(ToxicityChallengeMC.kFollowNodeDistance);
		mo_Control.UpdateLaneChange();
		return true;
	}

	public override void FixedExecute()
	{
		// Speed rises only while it is below the target, with no urchin attached and no lane
		// change under way, with a step of acceleration times the fixed step (e.g. 5 × 0.02 =
		// 0.1). It is held during a lane change, and it snaps to the target when at or above it or
		// when an urchin is attached.
		if (mo_ControlledObject.TargetRunSpeed > mo_ControlledObject.RunSpeed && !mo_Control.HasUrchin)
		{
			if (!mo_Control.IsChangingLane())
			{
				mo_ControlledObject.RunSpeed = Tools.MoveToTargetValue(mo_ControlledObject.RunSpeed, mo_ControlledObject.TargetRunSpeed, mo_ControlledObject.GetAcceleration() * Time.fixedDeltaTime);
			}
		}
		else
		{
			mo_ControlledObject.RunSpeed = mo_ControlledObject.TargetRunSpeed;
		}

		mo_Control.FixedUpdateRun();
	}

	public override void Out()
	{
        mo_ControlledObject.po_RunSample.Stop();

        mo_ControlledObject.po_LimbRunSample.Stop();
        mo_ControlledObject.po_LimbWalkSample.Stop();
    }
}
