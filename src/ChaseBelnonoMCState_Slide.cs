/*
 * Timed slide on the ground. In() resets the timer read from the slide data, applies a forward
 * impulse, and switches the animation and collider to sliding. Execute tries its own transition
 * mask first, then counts the timer down and returns to Run when it expires. Otherwise it runs the
 * normal run update, and Out() restores the animation and collider.
 */
using UnityEngine;

/// <summary>
/// State: sliding (on ground)
/// </summary>
public class ChaseBelnonoMCState_Slide : State
{
	private ChaseBelnonoMCControl mo_Control;
	private ChaseBelnonoMC mo_ControlledObject;
	
	private Timer mo_StateTimer;
	
	public void Start()
	{
		mo_Control = GetComponent<ChaseBelnonoMCControl>();
		DebugTools.Assert(mo_Control != null, DebugTools.GetHierarchy(gameObject) + " has no mo_Control for state " + GetStateName() + "\n");
		
		mo_ControlledObject = mo_Control.ControlledObject;
		DebugTools.Assert(mo_ControlledObject != null, DebugTools.GetHierarchy(gameObject) + " has no mo_ControlledObject for state " + GetStateName() + "\n");

		mo_StateTimer = new Timer(AssetBundleJSONDataLoader<ChaseBelnonoMC_Data>.Instance.SlideTime);
	}

	public override bool In()
	{	
		mo_StateTimer.Reset();

		mo_ControlledObject.SplineFollowerPhysic.Init();

		// The forward vector is normalized, so the impulse's size is exactly SlideForceForward.
		mo_ControlledObject.po_RigidBody.AddForce(Vector3.Normalize(mo_ControlledObject.GetTransform_Forward()) * AssetBundleJSONDataLoader<ChaseBelnonoMC_Data>.Instance.SlideForceForward, ForceMode.Impulse);

		mo_ControlledObject.po_Animator.SetBool("Slide", true);

		mo_ControlledObject.SetColliderType(ChaseBelnonoMC.eColliderType.ke_Slide);

		// Play belnono sfx.
		mo_ControlledObject.po_SoundBank.Play("Slide");

		return false;
	}
	
	public override bool Execute()
	{	
		// Transitions?
		if (GetSM().ExecuteTransitions(0xFEC7u))
		{
			return false;
		}

		// Update timer.
		mo_StateTimer.Update(Time.deltaTime);
		
		// Reached only when no transition fired this frame.
		if (mo_StateTimer.IsDone())
		{
			GetSM().ChangeState(typeof(ChaseBelnonoMCState_Run));
			
			return false;  // invalidates	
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
		mo_ControlledObject.po_Animator.SetBool("Slide", false);
		
		mo_ControlledObject.SetColliderType(ChaseBelnonoMC.eColliderType.ke_Normal);
	}
}
