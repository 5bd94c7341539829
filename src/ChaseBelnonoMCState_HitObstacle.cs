using UnityEngine;

/// <summary>
/// State: stunned by an obstacle. The runner is hurt (the hurt and protection window starts), loses
/// his speed and takes no input for a moment while he keeps following the track.
/// </summary>
public class ChaseBelnonoMCState_HitObstacle : State
{
	private const float kf_StunTime = 1.0f;

	private ChaseBelnonoMCControl mo_Control;
	private ChaseBelnonoMC mo_ControlledObject;

	private Timer mo_StateTimer;

	public void Start()
	{
		mo_Control = GetComponent<ChaseBelnonoMCControl>();
		DebugTools.Assert(mo_Control != null, DebugTools.GetHierarchy(gameObject) + " has no mo_Control for state " + GetStateName() + "\n");

		mo_ControlledObject = mo_Control.ControlledObject;
		DebugTools.Assert(mo_ControlledObject != null, DebugTools.GetHierarchy(gameObject) + " has no mo_ControlledObject for state " + GetStateName() + "\n");

		mo_StateTimer = new Timer(kf_StunTime);
	}

	public override bool In()
	{
		mo_StateTimer.Reset();

		mo_Control.Hurt();
		mo_Control.StatusFlags.SetFlag(ChaseBelnonoMCControl.eStatusFlags.ke_Stunned);

		// The obstacle was counted as dodged when its block was spawned.
		GameData.Instance.IncreaseCatchBelnonoObstacleDodged(-1);

		mo_ControlledObject.RunSpeed *= 1.0f - AssetBundleJSONDataLoader<ChaseBelnonoMC_Data>.Instance.SpeedPercentLossPerObstacle;

		mo_ControlledObject.po_Animator.SetBool("Hurt", true);
		mo_ControlledObject.po_SoundBank.Play("Impact");

		return false;
	}

	public override bool Execute()
	{
		// Transitions? (Death, End)
		if (GetSM().ExecuteTransitions(0x0003u))
		{
			return false;
		}

		mo_StateTimer.Update(Time.deltaTime);
		if (mo_StateTimer.IsDone())
		{
			GetSM().ChangeState(typeof(ChaseBelnonoMCState_Run));

			return false;
		}

		return true;
	}

	public override void FixedExecute()
	{
		mo_Control.FixedUpdateRun();
	}

	public override void Out()
	{
		mo_Control.StatusFlags.ClearFlag(ChaseBelnonoMCControl.eStatusFlags.ke_Stunned);
		mo_ControlledObject.po_Animator.SetBool("Hurt", false);
	}
}
