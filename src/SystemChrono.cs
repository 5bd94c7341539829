using UnityEngine;

/// <summary>
/// This class is used to keep track of elapsed time.<br />
/// It never stops time, even when the game physics are paused.
/// </summary>
public class SystemChrono
{
	private float mf_Time; /// Time counter.

	/// <summary>
	/// Start and reset the chrono.
	/// </summary>
	public void Start()
	{
		// This stores the start moment instead of adding up updates. No per-frame call is needed,
		// and the chrono can't be paused.
		mf_Time = Time.realtimeSinceStartup;
	}

	/// <summary>
	/// Resets timer to 0.
	/// </summary>
	public void Reset()
	{
		// Reset does the same as Start.
		mf_Time = Time.realtimeSinceStartup;
	}

	/// <summary>
	/// Gets the total time the chrono was running before reset.
	/// </summary>
	/// <returns>
	/// The time in seconds.
	/// </returns>
	public float GetTime()
	{
		return Time.realtimeSinceStartup - mf_Time;
	}

	/// <summary>
	/// Gets the time in the given period.
	/// </summary>
	public float GetTimeInPeriod( float af_Period )
	{
		// This is the remainder of the elapsed time over the period: 7.5 seconds with a period of
		// 2 gives 1.5.
		return GetTime() - (int)( GetTime() / af_Period ) * af_Period;
	}

	/// <summary>
	/// Gets the time as a fraction of the given period.
	/// </summary>
	public float GetTimePercentInPeriod( float af_Period )
	{
		return ( GetTime() - (int)( GetTime() / af_Period ) * af_Period ) / af_Period;
	}
}
