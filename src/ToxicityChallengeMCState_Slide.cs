/*
 * Runs a timed slide. Entry adds a slide speed bonus, sets the slide animation and collider and
 * plays a sound; Out undoes the bonus, the animation and the collider, so the two must stay
 * paired. Each frame it tries the lane, jump, pickup, hurt and urchin transitions before advancing
 * the timer, and it returns to Run when the timer expires.
 */
using UnityEngine;
using Prime31;


public class ToxicityChallengeMCState_Slide : State
{
	ToxicityChallengeMCControl mo_Control;
	ToxicityChallengeMC mo_ControlledObject;
	Timer mo_StateTimer;

	public void Start()
	{
		mo_Control = GetComponent<ToxicityChallengeMCControl>();
		DebugTools.Assert(mo_Control != null, string.Format("{0} has no mo_Control for state {1}\n", DebugTools.GetHierarchy(gameObject), GetStateName()));
		mo_ControlledObject = mo_Control.ControlledObject;
		DebugTools.Assert(mo_ControlledObject != null, string.Format("{0} has no mo_ControlledObject for state {1}\n", DebugTools.GetHierarchy(gameObject), GetStateName()));

		// The slide length is read from the configured data only once, here; after that the timer
		// is only reset on each entry.
		mo_StateTimer = new Timer(AssetBundleJSONDataLoader<ToxicityGameManager_Data>.Instance.SlideTime);
	}

	public override bool In()
	{
        mo_ControlledObject.SetKinematic(true);
        mo_ControlledObject.SplineFollowerPhysic.IgnoreY = false;

		mo_StateTimer.Reset();
		mo_ControlledObject.SplineFollowerPhysic.Init();

		mo_ControlledObject.RunSpeed += mo_ControlledObject.SlideRunSpeedBonus;
        mo_ControlledObject.Animator.SetBool("Slide", true);
		mo_ControlledObject.SetColliderType(ToxicityChallengeMC.ColliderType.Slide);
		mo_ControlledObject.po_SoundBank.Play("Slide");
		return false;
	}

	public override bool Execute()
	{
		if (GetSM().ExecuteTransitions((uint)(ToxicityChallengeMC.eEvents.RequestingNextLane) |
										(uint)(ToxicityChallengeMC.eEvents.Jump) |
										(uint)(ToxicityChallengeMC.eEvents.PickUpCoin) |
										(uint)ToxicityChallengeMC.eEvents.PickUpPowerup |
										(uint)ToxicityChallengeMC.eEvents.Hurt |
										(uint)ToxicityChallengeMC.eEvents.HitUrchin))
		{
			return false;
		}

		mo_StateTimer.Update(Time.deltaTime);

		// Leaving returns before the lane change and spline updates, so they are skipped on the
		// last frame.
		if (mo_StateTimer.IsDone())
		{
			GetSM().ChangeState(typeof(ToxicityChallengeMCState_Run));
			return false;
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
		mo_ControlledObject.Animator.SetBool("Slide", false);
		mo_ControlledObject.SetColliderType(ToxicityChallengeMC.ColliderType.Normal);
		mo_ControlledObject.RunSpeed -= mo_ControlledObject.SlideRunSpeedBonus;
	}
}
