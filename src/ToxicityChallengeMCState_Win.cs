/*
 * Brakes the character to a stop near the end of the spline after a win. Entry works out how long
 * braking should take from the remaining distance. Fixed updates move the speed from its start
 * value to 15 over the first half of that time, then down to 4.5. Braking ends when the timer
 * expires or the next step would overrun the spline's end; at that point the win animation and the
 * DoneBreaking flag are set.
 */
using UnityEngine;
using Prime31;

public class ToxicityChallengeMCState_Win : State
{
    private const float kMinSpeed = 4.5f;
    private const float kHalfWaySpeed = 15f;
    private const float kDistanceBeforeEndToBrake = 5f;

	ToxicityChallengeMCControl mo_Control;
	ToxicityChallengeMC mo_ControlledObject;

    float _startRunSpeed;
    Timer _timeRequiredToStop;

	public void Start()
	{
		mo_Control = GetComponent<ToxicityChallengeMCControl>();
		DebugTools.Assert(mo_Control != null, string.Format("{0} has no mo_Control for state {1}\n", DebugTools.GetHierarchy(gameObject), GetStateName()));
		mo_ControlledObject = mo_Control.ControlledObject;
		DebugTools.Assert(mo_ControlledObject != null, string.Format("{0} has no mo_ControlledObject for state {1}\n", DebugTools.GetHierarchy(gameObject), GetStateName()));

        _timeRequiredToStop = new Timer();
    }

	public override bool In()
	{
        _startRunSpeed = mo_ControlledObject.RunSpeed;
        float distanceWeHaveTogetOurBrakedAnimationAtTheEnd = ToxicityChallengeGameManager.Instance.EndSequenceStartBreakingDistance(true);
        float distanceWeHaveTogetoOurMinBrakingSpeed = mo_ControlledObject.SplineFollowerData.GetSpline().GetMaxSplineDistance() - kDistanceBeforeEndToBrake - distanceWeHaveTogetOurBrakedAnimationAtTheEnd;
        // This is twice the distance over a sum of speed terms, that is, the distance divided by
        // half of that sum. Example: a start speed of 20 and a distance of 100 give 15 + 4.5 + 2.5
        // + 5.25 = 27.25, so the time is 200 / 27.25 ≈ 7.3 s.
        float timeRequiredToBrake = ((2f * distanceWeHaveTogetoOurMinBrakingSpeed) / (Mathf.Min(_startRunSpeed, kHalfWaySpeed) + kMinSpeed + Mathf.Abs(_startRunSpeed - kHalfWaySpeed) / 2f + 5.25f));
        _timeRequiredToStop.Start(timeRequiredToBrake);

		return false;
	}

	public override bool Execute()
	{
		mo_Control.UpdateLaneChange();
		return true;
	}

	public override void FixedExecute()
	{
        if (!_timeRequiredToStop.IsDone())
        {
            _timeRequiredToStop.Update(Time.fixedDeltaTime);
            if (_timeRequiredToStop.GetPercentTimeElapsed() < 0.5f)
            {
                mo_ControlledObject.RunSpeed = Mathf.Lerp(_startRunSpeed, kHalfWaySpeed, _timeRequiredToStop.GetPercentTimeElapsed() / 0.5f);
            }
            else
            {
                mo_ControlledObject.RunSpeed = Mathf.Lerp(kHalfWaySpeed, kMinSpeed, (_timeRequiredToStop.GetPercentTimeElapsed() - 0.5f) / 0.5f);
            }
            float distanceLeft = mo_ControlledObject.SplineFollowerData.GetSpline().GetMaxSplineDistance() - mo_ControlledObject.SplineFollowerData.SplineDistance;
            // This is the speed that would cover exactly the remaining distance in one fixed step;
            // for example, 0.1 left at 0.02 s gives 5, and any faster run speed would pass the
            // end.
            float wouldBeSpeed = distanceLeft / Time.fixedDeltaTime;
            if (_timeRequiredToStop.IsDone() || mo_ControlledObject.RunSpeed > wouldBeSpeed)
            {
                mo_ControlledObject.Animator.SetBool("Win", true);
                mo_ControlledObject.RunSpeed = 0;
                mo_ControlledObject.StatusFlags.SetFlag(ToxicityChallengeMC.eStatusFlags.DoneBreaking);

            }
            else
            {
                mo_Control.FixedUpdateRun();
            }
        }
    }

	public override void Out()
	{
		mo_ControlledObject.Animator.SetBool("Win", false);
	}
}
