using UnityEngine;

/// <summary>
/// A timer that has a maximum amount of time and then can automatically be restarted. At the same time, it can also provide means 
/// to retrieve some values of the timer that can be useful.<br />
/// Keeps track of real time that occurs even when the game is paused.
/// </summary>
public class RealTimeTimer
{
	[SerializeField]
	private bool _autoRestart;
	/// <summary>
	/// _endTime stays 0 until Restart, so a new timer reports no time left.
	/// </summary>
	private float _endTime;
	[SerializeField]
	private float _maxTime = 1f;

	/// <summary>
	/// Creates a timer with a maximum time <paramref name="maxTime"/>. 
	/// </summary>
	/// <param name="maxTime">Maximum time of the timer.</param>
	/// <param name="autoRestart">If true the timer will automatically restart as soon as it reaches his maximum 
	/// time, if false you need to manually restart it with the Restart() method. Default = false</param>
	public RealTimeTimer( float maxTime, bool autoRestart = false )
	{
		_maxTime = maxTime;
		_autoRestart = autoRestart;
	}

	/// <summary>
	/// Restarts the timer.
	/// </summary>
	/// <param name="newMaxTime">If not -1 the maximum time of the timer will be set to this value. 
	/// By default the timer keeps the same maximum time. </param>
	public void Restart( float newMaxTime = -1 )
	{
		if ( newMaxTime != -1 )
			_maxTime = newMaxTime;

		// This stores an absolute end point on the real-time clock, so game pauses don't affect
		// it.
		_endTime = Time.realtimeSinceStartup + _maxTime;
	}

	/// <summary>
	/// Returns true if the time is finished.
	/// </summary>
	public bool IsFinished()
	{
		float time = GetTimeLeft();
		bool isFinished = (time <= 0f);

		// With auto restart on, checking has a side effect. The next period starts from this call,
		// not from when the last one ended, so lateness isn't carried over.
		if ( isFinished && _autoRestart )
			Restart();

		return isFinished;
	}

	/// <summary>
	/// Returns the time that is left before reaching the maximum time of the timer.
	/// </summary>
	public float GetTimeLeft()
	{
		float time = _endTime - Time.realtimeSinceStartup;
		return Mathf.Max( time, 0f );
	}

	/// <summary>
	/// Returns the time that passed since the last restart of the timer.
	/// </summary>
	public float GetElapsedTime()
	{
		// Time left never drops below 0, so elapsed time is capped at the maximum. With a max of 5
		// and 2 left, it gives 3.
		return _maxTime - GetTimeLeft();
	}

	/// <summary>
	/// Same as GetTimeLeft but as a percentage of the maximum time.
	/// </summary>
	public float GetPercentTimeLeft()
	{
		return GetTimeLeft() / _maxTime;
	}

	/// <summary>
	/// Same as GetElapsedTime but as a percentage of the maximum time.
	/// </summary>
	public float GetPercentTimeElapsed()
	{
		return GetElapsedTime() / _maxTime;
	}
}
