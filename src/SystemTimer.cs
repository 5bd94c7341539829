using UnityEngine;

/// <summary>
/// This class handles a timer.<br />
/// It is independent of the game and always running.
/// Useful for removing particles or effects or for speech duration.
/// </summary>
public class SystemTimer
{
	/// <summary>
	/// mf_Time is the duration, and mf_StartTime is the real-time moment of the last Start or
	/// Reset.
	/// </summary>
	private float mf_Time;
	private float mf_StartTime;

	/// <summary>
	/// Initializes a timer to 0.
	/// </summary>
	public SystemTimer()
	{
	}

	/// <summary>
	/// Initializes a timer and starts it.
	/// </summary>
	public SystemTimer( float af_Time )
	{
		Start( af_Time );
	}

	/// <summary>
	/// Returns true if the time is finished.
	/// </summary>
	public bool IsDone()
	{
		// The timer is done once the real time since the start reaches the duration. A duration of
		// 0 is done at once.
		return mf_Time <= ( Time.realtimeSinceStartup - mf_StartTime );
	}

	/// <summary>
	/// Starts the timer with the given time.
	/// </summary>
	public void Start( float af_Time )
	{
		//... This forces the client to check if time is > 0 before using a SystemTimer.
		DebugTools.Assert( af_Time >= 0, "Invalid time : " + af_Time + ", SystemTimer time must be >= 0!" );

		mf_StartTime = Time.realtimeSinceStartup;
		mf_Time = af_Time;
		Reset();
	}

	/// <summary>
	/// Resets the timer.
	/// </summary>
	public void Reset()
	{
		mf_StartTime = Time.realtimeSinceStartup;
	}

	/// <summary>
	/// Returns the time that is left before reaching the maximum time of the timer.<br />
	/// Guaranteed to be never negative.
	/// </summary>
	public float GetTimeLeft()
	{
		// The clamp keeps this at 0 or above. A duration of 3 after 5 seconds gives 0.
		return Mathf.Max( 0, mf_Time - ( Time.realtimeSinceStartup - mf_StartTime ) );
	}

	/// <summary>
	/// Returns the time that passed since the last restart of the timer.
	/// </summary>
	public float GetElapsedTime()
	{
		// Time left is clamped, so the elapsed time never goes past the duration.
		return mf_Time - GetTimeLeft();
	}

	/// <summary>
	/// Same as GetTimeLeft but as a percentage of the maximum time.
	/// </summary>
	public float GetPercentTimeLeft()
	{
		return GetTimeLeft() / mf_Time;
	}

	/// <summary>
	/// Same as GetElapsedTime but as a percentage of the maximum time.
	/// </summary>
	public float GetPercentTimeElapsed()
	{
		return GetElapsedTime() / mf_Time;
	}
}
