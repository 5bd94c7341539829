/*
 * Plays a two-second stumble after an obstacle hit. On entry it starts the hurt animation, sound
 * and particles, ends any speed boost, snaps the spline follower to the nearest point and records
 * the run speed. Fixed updates slow the character from that speed to zero over the first 40% of
 * the state. A separate one-second timer clears the hurt animation flag. When the state timer
 * expires, the character returns to Run, and Out resets the target speed to top speed so Run can
 * accelerate again.
 */
using UnityEngine;
using Prime31;


public class ToxicityChallengeMCState_Hurt : State
{
	const float kf_StartTimePercent = 0.1f;
	const float kf_StopTimePercent = 0.4f;
	const int ki_NumTapsToRecover = 3;
	float mf_HurtAnimTime = 1;
	float mf_StateTime = 2;
	ToxicityChallengeMCControl mo_Control;
	ToxicityChallengeMC mo_ControlledObject;
	Timer mo_StateTimer;

	Timer mo_HurtAnimTimer;
	/// <summary>
	/// This is the run speed captured on entry, and both slowdown branches work from this value
	/// rather than the current speed.
	/// </summary>
	float mf_OriginalRunSpeed;

	public void Start()
	{
		mo_Control = GetComponent<ToxicityChallengeMCControl>();
		DebugTools.Assert(mo_Control != null, string.Format("{0} has no mo_Control for state {1}\n", DebugTools.GetHierarchy(gameObject), GetStateName()));
		mo_ControlledObject = mo_Control.ControlledObject;
		DebugTools.Assert(mo_ControlledObject != null, string.Format("{0} has no mo_ControlledObject for state {1}\n", DebugTools.GetHierarchy(gameObject), GetStateName()));

		mo_StateTimer = new Timer(mf_StateTime);
		mo_HurtAnimTimer = new Timer(mf_HurtAnimTime);
	}

	public override bool In()
	{
		mo_ControlledObject.Animator.SetBool("Hurt", true);
		mo_ControlledObject.po_SoundBank.Play("Impact");
        mo_Control.ParticleDictionary.Play("Smack");
		mo_ControlledObject.CachedCollector.EndPowerup(PowerupType.SpeedBoost);
		mo_StateTimer.Reset();
		mo_HurtAnimTimer.Reset();
		mf_OriginalRunSpeed = mo_ControlledObject.RunSpeed;

		mo_ControlledObject.SplineFollowerData.SetNearestPosition(mo_ControlledObject.GetPosition(), 0);

		GameData.Instance.IncreaseCatchBelnonoObstacleDodged(-1);
		mo_Control.Hurt(2.2f);
		return true;
	}

	public override bool Execute()
	{
		mo_ControlledObject.Animator.SetFloat("Moving Speed", 1);

		if (!mo_HurtAnimTimer.IsDone())
		{
			mo_HurtAnimTimer.Update(Time.deltaTime);
			if (mo_HurtAnimTimer.IsDone())
			{
				mo_ControlledObject.Animator.SetBool("Hurt", false);
			}
		}

		mo_StateTimer.Update(Time.deltaTime);
		mo_ControlledObject.SplineFollowerPhysic.Update(AssetBundleJSONDataLoader<ChaseBelnonoMC_Data>.Instance.FollowNodeDistance);

		if (mo_StateTimer.IsDone())
		{
			GetSM().ChangeState(typeof(ToxicityChallengeMCState_Run));
			return false;
		}

		return true;
	}

	public override void FixedExecute()
	{
		if (mo_StateTimer.GetPercentTimeElapsed() < kf_StartTimePercent)
		{
			mo_ControlledObject.RunSpeed = mf_OriginalRunSpeed;
		}

		// Example: original speed 10, loss 0.2 and top speed 20 give a floor of max(10 - 4, 0) =
		// 6. At 25% elapsed the factor is (0.25 - 0.1) / 0.3 = 0.5, so the speed is 8. Before 10%,
		// Lerp clamps the negative factor and keeps the original speed. Past 40%, the speed is
		// held at 0 until the state ends.
		if (mo_StateTimer.GetPercentTimeElapsed() < kf_StopTimePercent)
		{
			mo_ControlledObject.RunSpeed = Mathf.Lerp(mf_OriginalRunSpeed, Mathf.Max((mf_OriginalRunSpeed -
									AssetBundleJSONDataLoader<ChaseBelnonoMC_Data>.Instance.SpeedPercentLossPerObstacle *
									mo_ControlledObject.TopSpeed), 0), (mo_StateTimer.GetPercentTimeElapsed() - kf_StartTimePercent) / (kf_StopTimePercent - kf_StartTimePercent));
		}
		else
		{
			mo_ControlledObject.RunSpeed = 0;
		}

		mo_Control.FixedUpdateRun();
	}

	public override void Out()
	{
		mo_ControlledObject.Animator.SetBool("Hurt", false);
		mo_ControlledObject.TargetRunSpeed = mo_ControlledObject.TopSpeed;
	}
}
