/*
 * End state for the runner. In reads the win flag once, starts the Win or Fail animation and snaps
 * the shadow. A winner is made kinematic and pinned to Belnono's snap point each frame. A loser
 * keeps following the track spline in FixedExecute while a constant deceleration brings him to a
 * stop.
 */
using UnityEngine;

/// <summary>
/// State: the end sequence. A winner stays on Belnono's back; a loser brakes to a stop on the track
/// within the end sequence's braking distance.
/// </summary>
public class ChaseBelnonoMCState_End : State
{
	private ChaseBelnonoMCControl mo_Control;
	private ChaseBelnonoMC mo_ControlledObject;

	private bool mb_Win;
	private float mf_Deceleration;

	public void Start()
	{
		mo_Control = GetComponent<ChaseBelnonoMCControl>();
		DebugTools.Assert(mo_Control != null, DebugTools.GetHierarchy(gameObject) + " has no mo_Control for state " + GetStateName() + "\n");

		mo_ControlledObject = mo_Control.ControlledObject;
		DebugTools.Assert(mo_ControlledObject != null, DebugTools.GetHierarchy(gameObject) + " has no mo_ControlledObject for state " + GetStateName() + "\n");
	}

	public override bool In()
	{
		// Read only here, so a flag change during the end sequence does not switch the branch that
		// Execute and FixedExecute take.
		mb_Win = mo_Control.StatusFlags.GetFlag(ChaseBelnonoMCControl.eStatusFlags.ke_Win);

		mo_ControlledObject.po_Animator.SetBool(mb_Win ? "Win" : "Fail", true);
		mo_ControlledObject.SnapShadow(true);

		if (mb_Win)
		{
			mo_ControlledObject.SetKinematic(true);
		}
		else
		{
			mo_ControlledObject.SplineFollowerPhysic.Init();
			// Stops after the braking distance: v^2 = 2 a d.
			float lf_Distance = Mathf.Max(ChaseBelnonoGameManager.Instance.EndFailSequenceEndBreakingDistance, 0.01f);
			// Uses the speed on entry: RunSpeed 10 and distance 5 give 100 / 10 = 10 per second
			// squared, a stop after 1 second.
			mf_Deceleration = mo_ControlledObject.RunSpeed * mo_ControlledObject.RunSpeed / (2.0f * lf_Distance);
		}

		return false;
	}

	public override bool Execute()
	{
		if (mb_Win)
		{
			// Set every frame because the snap point moves with Belnono.
			mo_ControlledObject.SetPosition(mo_Control.po_Belnono.CharacterSnapPosition.position);
			mo_ControlledObject.SetRotation(mo_Control.po_Belnono.CharacterSnapPosition.rotation);
		}

		return true;
	}

	public override void FixedExecute()
	{
		if (!mb_Win)
		{
			// Each physics step moves RunSpeed toward zero by the deceleration times the fixed
			// step.
			mo_ControlledObject.RunSpeed = Tools.MoveToTargetValue(mo_ControlledObject.RunSpeed, 0.0f, mf_Deceleration * Time.fixedDeltaTime);
			mo_ControlledObject.SplineFollowerPhysic.FixedExecute(AssetBundleJSONDataLoader<ChaseBelnonoMC_Data>.Instance.FollowNodeDistance, mo_ControlledObject.RunSpeed, mo_ControlledObject.po_RigidBody, true, 0.0f);
		}
	}
}
