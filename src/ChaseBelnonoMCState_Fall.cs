using UnityEngine;

/// <summary>
/// State: thrown off Belnono. The ride has ended (its Out put the runner back on the track); he lands
/// slowed down and gets back to the chase once the fall is over.
/// </summary>
public class ChaseBelnonoMCState_Fall : State
{
	private const float kf_FallTime = 1.0f;

	private ChaseBelnonoMCControl mo_Control;
	private ChaseBelnonoMC mo_ControlledObject;

	private Timer mo_StateTimer;

	public void Start()
	{
		mo_Control = GetComponent<ChaseBelnonoMCControl>();
		DebugTools.Assert(mo_Control != null, DebugTools.GetHierarchy(gameObject) + " has no mo_Control for state " + GetStateName() + "\n");

		mo_ControlledObject = mo_Control.ControlledObject;
		DebugTools.Assert(mo_ControlledObject != null, DebugTools.GetHierarchy(gameObject) + " has no mo_ControlledObject for state " + GetStateName() + "\n");

		mo_StateTimer = new Timer(kf_FallTime);
	}

	public override bool In()
	{
		mo_StateTimer.Reset();

		mo_Control.StatusFlags.SetFlag(ChaseBelnonoMCControl.eStatusFlags.ke_FallingOffBelnono);
		GameData.Instance.IncreaseFallOffOfBelnono();

		mo_ControlledObject.RunSpeed = mo_ControlledObject.TopSpeed * AssetBundleJSONDataLoader<ChaseBelnonoMC_Data>.Instance.MinRunSpeedPercent;

		mo_ControlledObject.po_Animator.SetBool("Fail", true);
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
		mo_Control.StatusFlags.ClearFlag(ChaseBelnonoMCControl.eStatusFlags.ke_FallingOffBelnono);
		mo_ControlledObject.po_Animator.SetBool("Fail", false);
	}
}
