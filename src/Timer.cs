/*
 * Counts down from a start time to zero as Update is fed elapsed seconds, skipping while paused,
 * and keeps the value from before the last Update so JustPassed and JustPassedTimeElapsed can tell
 * whether a mark was crossed in that step.
 */
using UnityEngine;

/// <summary>
/// This class handles a timer.
/// </summary>
public class Timer
{
	private float mf_Time;
	private float mf_Timer;
	/// <summary>
	/// Time left before the last Update; Reset sets it equal to mf_Timer so that no mark counts as
	/// just passed.
	/// </summary>
	private float mf_PreviousTimer;
	private bool mb_Paused;

	public Timer( float af_Time )
	{
		mf_Time = af_Time;
		Reset();
	}

	public Timer()
	{
	}

	public void Update( float af_ElapsedTime )
	{
		if ( !IsPaused() )
		{
			mf_PreviousTimer = mf_Timer;
			mf_Timer = Mathf.Max( mf_Timer - af_ElapsedTime, 0.0f );
		}
	}

	public bool IsDone()
	{
		return mf_Timer == 0;
	}

	public void Start( float af_Time )
	{
		mf_Time = af_Time;
		Reset();
	}

	public void Reset()
	{
		mf_Timer = mf_Time;
		mf_PreviousTimer = mf_Time;
	}

	public float GetTimeLeft()
	{
		return mf_Timer;
	}

	public float GetPercentTimeLeft()
	{
		return mf_Timer / mf_Time;
	}

	public void SetPercentTimeLeft( float af_Percent )
	{
		mf_Timer = af_Percent * mf_Time;
	}

	public float GetTimeElapsed()
	{
		return mf_Time - mf_Timer;
	}

	public float GetPercentTimeElapsed()
	{
		return 1 - mf_Timer / mf_Time;
	}

	public bool JustPassed( float af_time )
	{
		// With mf_PreviousTimer 5 and mf_Timer 3, marks 4 and 3 give true but 5 gives false.
		return af_time >= mf_Timer && af_time < mf_PreviousTimer;
	}

	public bool JustPassedTimeElapsed( float af_time )
	{
		return af_time <= mf_Time - mf_Timer && af_time > ( mf_Time - mf_PreviousTimer );
	}

	public void Stop()
	{
		mf_Timer = 0;
	}

	public string GetSecondsLeftString()
	{
		return ( (float)(int)GetTimeLeft() ).ToString();
	}

	public string GetTimeLeftString()
	{
		return Tools.GetTimeString_MMSS( GetTimeLeft() );
	}

	public void SetPause( bool ab_Pause )
	{
		mb_Paused = ab_Pause;
	}

	public void TogglePause()
	{
		mb_Paused = !mb_Paused;
	}

	public bool IsPaused()
	{
		return mb_Paused;
	}

	public float GetTimePercentInPeriod( float af_Period )
	{
		return ( GetTimeElapsed() - (int)( GetTimeElapsed() / af_Period ) * af_Period ) / af_Period;
	}

	public void AddTime( float af_Time )
	{
		// Raises the time left, capped at the full time.
		mf_Timer = Mathf.Min( mf_Time, mf_Timer + af_Time );
	}
}
