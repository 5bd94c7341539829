using UnityEngine;

/// <summary>
/// This class is used to keep track of elapsed time.
/// </summary>
public class Chrono
{
	private float mf_Time; /// Time counter.
	private bool mb_IsStarted;

	/// <summary>
	/// Initializes a new instance of the <see cref="Chrono"/> class and stops it.
	/// </summary>
	public Chrono()
	{
		mb_IsStarted = false;
	}

	/// <summary>
	/// Adds time to the chrono if it is started.
	/// </summary>
	/// <param name='af_ElapsedTime'>
	/// Elapsed time in seconds.
	/// </param>
	public void Update( float af_ElapsedTime )
	{
		if ( mb_IsStarted )
			mf_Time += af_ElapsedTime;
	}

	/// <summary>
	/// Starts the chrono.
	/// </summary>
	public void Start()
	{
		mb_IsStarted = true;
	}

	/// <summary>
	/// Resets timer to 0, doesn't stop a chrono.
	/// </summary>
	public void Reset()
	{
		// This clears the time only. A running chrono keeps counting, so call Stop as well to halt
		// it.
		mf_Time = 0;
	}

	public void Stop()
	{
		mb_IsStarted = false;
	}

	/// <summary>
	/// Gets the total time the chrono was running before reset.
	/// </summary>
	/// <returns>
	/// The time in seconds.
	/// </returns>
	public float GetTime()
	{
		return mf_Time;
	}

	public float GetTimeInPeriod( float af_Period )
	{
		// This is the remainder of the time over the period; the int cast truncates. A time of 7.5
		// with a period of 2 gives 1.5.
		return mf_Time - (int)( mf_Time / af_Period ) * af_Period;
	}

	public float GetTimePercentInPeriod( float af_Period )
	{
		// This is the same remainder as a 0..1 fraction: 7.5 with a period of 2 gives 0.75.
		return ( mf_Time - (int)( mf_Time / af_Period ) * af_Period ) / af_Period;
	}
}
