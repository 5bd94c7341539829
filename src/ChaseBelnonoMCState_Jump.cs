using UnityEngine;

/// <summary>
/// State: jumping. An impulse up (and forward) throws the runner, gravity brings him down while he
/// keeps following the track, and he lands on the ground or back at the track's height.
/// </summary>
public class ChaseBelnonoMCState_Jump : State
{
	private ChaseBelnonoMCControl mo_Control;
	private ChaseBelnonoMC mo_ControlledObject;

	private bool mb_UsedGravity;

	public void Start()
	{
		mo_Control = GetComponent<ChaseBelnonoMCControl>();
		DebugTools.Assert(mo_Control != null, DebugTools.GetHierarchy(gameObject) + " has no mo_Control for state " + GetStateName() + "\n");

		mo_ControlledObject = mo_Control.ControlledObject;
		DebugTools.Assert(mo_ControlledObject != null, DebugTools.GetHierarchy(gameObject) + " has no mo_ControlledObject for state " + GetStateName() + "\n");
	}

	public override bool In()
	{
		mo_ControlledObject.SplineFollowerPhysic.Init();

		Rigidbody lo_Body = mo_ControlledObject.po_RigidBody;
		mb_UsedGravity = lo_Body.useGravity;
		lo_Body.useGravity = true;
		lo_Body.velocity = new Vector3(lo_Body.velocity.x, 0.0f, lo_Body.velocity.z);
		lo_Body.AddForce(Vector3.Normalize(mo_ControlledObject.GetTransform_Forward()) * AssetBundleJSONDataLoader<ChaseBelnonoMC_Data>.Instance.JumpForceForward
			+ Vector3.up * AssetBundleJSONDataLoader<ChaseBelnonoMC_Data>.Instance.JumpForceUp, ForceMode.Impulse);

		mo_ControlledObject.po_Animator.SetBool("Jump", true);

		mo_ControlledObject.po_SoundBank.Play("Jump");

		return false;
	}

	public override bool Execute()
	{
		// Transitions? (not Strafe, Jump, Slide or Run)
		if (GetSM().ExecuteTransitions(0xFEC7u))
		{
			return false;
		}

		// Landed once coming down on the ground, or at the height of the track under him.
		if (mo_ControlledObject.po_RigidBody.velocity.y <= 0.0f &&
			(mo_ControlledObject.IsGrounded() || mo_ControlledObject.GetPosition().y <= GetGroundHeight()))
		{
			GetSM().ChangeState(typeof(ChaseBelnonoMCState_Run));

			return false;
		}

		mo_Control.UpdateRun();

		return true;
	}

	public override void FixedExecute()
	{
		mo_Control.FixedUpdateRun();
	}

	public override void Out()
	{
		Rigidbody lo_Body = mo_ControlledObject.po_RigidBody;
		lo_Body.useGravity = mb_UsedGravity;
		lo_Body.velocity = new Vector3(lo_Body.velocity.x, 0.0f, lo_Body.velocity.z);

		// Back on the track's height when the fall went below it.
		Vector3 lv3_Position = mo_ControlledObject.GetPosition();
		if (lv3_Position.y < GetGroundHeight())
		{
			lv3_Position.y = GetGroundHeight();
			mo_ControlledObject.SetPosition(lv3_Position);
		}

		mo_ControlledObject.po_Animator.SetBool("Jump", false);
	}

	private float GetGroundHeight()
	{
		return mo_Control.SplineFollowerData.GetCurrentPosition().y;
	}
}
