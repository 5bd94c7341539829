using UnityEngine;

/// <summary>
/// State: pouncing on Belnono. The runner leaps from where he is onto Belnono's back (his snap point,
/// which moves on with him): thrown up by the pounce force and pulled down by gravity, he lands when
/// he comes back to the snap point's height, and rides.
/// </summary>
public class ChaseBelnonoMCState_Pounce : State
{
	private ChaseBelnonoMCControl mo_Control;
	private ChaseBelnonoMC mo_ControlledObject;

	private Vector3 mv3_StartPosition;
	private float mf_Time;
	private float mf_FlightTime;

	public void Start()
	{
		mo_Control = GetComponent<ChaseBelnonoMCControl>();
		DebugTools.Assert(mo_Control != null, DebugTools.GetHierarchy(gameObject) + " has no mo_Control for state " + GetStateName() + "\n");

		mo_ControlledObject = mo_Control.ControlledObject;
		DebugTools.Assert(mo_ControlledObject != null, DebugTools.GetHierarchy(gameObject) + " has no mo_ControlledObject for state " + GetStateName() + "\n");
	}

	public override bool In()
	{
		mo_Control.StatusFlags.SetFlag(ChaseBelnonoMCControl.eStatusFlags.ke_Pouncing);

		mo_ControlledObject.SetKinematic(true);
		mv3_StartPosition = mo_ControlledObject.GetPosition();
		mf_Time = 0.0f;
		// Up and back down under gravity.
		mf_FlightTime = 2.0f * mo_ControlledObject.pf_PounceForceUp / Mathf.Abs(Physics.gravity.y);

		mo_ControlledObject.po_Animator.SetBool("Jump", true);
		mo_ControlledObject.po_SoundBank.Play("Jump");

		return false;
	}

	public override bool Execute()
	{
		// Transitions? (Death, End)
		if (GetSM().ExecuteTransitions(0x0003u))
		{
			return false;
		}

		mf_Time += Time.deltaTime;
		if (mf_Time >= mf_FlightTime)
		{
			GetSM().ChangeState(typeof(ChaseBelnonoMCState_RideBelnono));

			return false;
		}

		Vector3 lv3_Position = Vector3.Lerp(mv3_StartPosition, mo_Control.po_Belnono.CharacterSnapPosition.position, mf_Time / mf_FlightTime);
		lv3_Position.y += mo_ControlledObject.pf_PounceForceUp * mf_Time + 0.5f * Physics.gravity.y * mf_Time * mf_Time;
		mo_ControlledObject.SetPosition(lv3_Position);

		return true;
	}

	public override void Out()
	{
		mo_Control.StatusFlags.ClearFlag(ChaseBelnonoMCControl.eStatusFlags.ke_Pouncing);
		mo_ControlledObject.po_Animator.SetBool("Jump", false);
	}
}
