/*
 * Slows the character to a stop over one second after death, then sets the fail animation and ends
 * the game as a loss.
 */
using UnityEngine;

public class ToxicityChallengeMCState_Death : State
{
	private ToxicityChallengeMCControl mo_Control;
	private ToxicityChallengeMC mo_ControlledObject;

	private Timer mo_StateTimer;
	private float mf_StateTime = 1.0f;
	
	private float mf_StartSpeed;

	public new void Start()
	{
		mo_Control = GetComponent<ToxicityChallengeMCControl>();
		DebugTools.Assert(mo_Control != null, string.Format("{0} has no mo_Control for state {1}\n", DebugTools.GetHierarchy(gameObject),GetStateName()));
		mo_ControlledObject = mo_Control.ControlledObject;
		DebugTools.Assert(mo_ControlledObject != null, string.Format("{0} has no mo_ControlledObject for state {1}\n", DebugTools.GetHierarchy(gameObject),GetStateName()));

		mo_StateTimer = new Timer(mf_StateTime);
	}
	
	public override bool In ()
	{
		mo_StateTimer.Reset();
		// The speed on entry is where the slowdown starts.
		mf_StartSpeed = mo_ControlledObject.RunSpeed;
		
		return false;
	}

	public override bool Execute ()
	{
		// The timer is advanced only until it is done, so the fail flag and EndGame(false) fire
		// once, on the frame it finishes.
		if(!mo_StateTimer.IsDone())
		{
			mo_StateTimer.Update(Time.deltaTime);
			
			if(mo_StateTimer.IsDone())
			{
				mo_ControlledObject.Animator.SetBool("Fail", true);
				ManagerSingleton<GameManager>.Instance.EndGame(false);
			}
		}
		
		// Speed falls linearly: half a second in, a start speed of 8 gives 4. FixedUpdateRun keeps
		// moving the character at the reduced speed.
		mo_ControlledObject.RunSpeed = Mathf.Lerp(mf_StartSpeed, 0.0f, mo_StateTimer.GetPercentTimeElapsed());
		mo_Control.FixedUpdateRun();
		mo_ControlledObject.Animator.SetFloat("Moving Speed", mo_ControlledObject.RunSpeed);
		
		return true;
	}

	public override void FixedExecute ()
	{
	}

	public override void Out()
	{
		// Clears the fail flag so a later entry can set it again.
		mo_ControlledObject.Animator.SetBool("Fail", false);
	}
}
