using System;
using UnityEngine;

/// <summary>
/// A timer that has a maximum amount of time and then can automatically be restarted. At the same time, it can also provide means 
/// to retrieve some values of the timer that can be useful.<br />
/// Keeps track of game time, only running when the game is running.
/// </summary>
[Serializable]
public class GameTimer
{
	[SerializeField]
	private float _maxTime;
	[SerializeField]
	private bool _autoRestart;
	/// <summary>
	/// Only _maxTime and _autoRestart are serialized. _time isn't, so a loaded timer starts at zero
	/// elapsed time.
	/// </summary>
	private float _time;

	/// <summary>
	/// Indicates if the timer is currently paused, which means it will not update elapsed time.
	/// </summary>
	[HideInInspector]
	public bool IsPaused;

	/// <summary>
	/// Creates a timer with a maximum time <paramref name="maxTime"/>. 
	/// </summary>
	/// <param name="maxTime">Maximum time of the timer.</param>
	/// <param name="autoRestart">If the timer is to automatically restart as soon as it reaches his maximum 
	/// time or if you need to manually restart it with the Restart() method on the GameTimer instance. default = true</param>
	public GameTimer( float maxTime, bool autoRestart = true )
	{
		_maxTime = maxTime;
		_autoRestart = autoRestart;
	}

	/// <summary>
	/// Returns the maximum time of the timer.
	/// </summary>
	public float GetMaxTime()
	{
		return _maxTime;
	}

	/// <summary>
	/// Restarts the timer.
	/// </summary>
	/// <param name="newMaxTime">If not -1 the maximum time of the timer will be set to this value. By default the timer keeps the same maximum time. </param>
	public void Restart( float newMaxTime = -1 )
	{
		IsPaused = false;
		_time = 0;
		// -1 means keep the current maximum. Any other value, including 0, replaces it.
		if ( newMaxTime != -1 )
			_maxTime = newMaxTime;
	}

	/// <summary>
	/// Returns a ratio between 0.0f and 1.0f to know how much time passed in the timer.
	/// </summary>
	public float GetCurrentRatio()
	{
		// A maximum of 0 counts as already complete, which avoids dividing by zero.
		if ( _maxTime == 0 )
			return 1;

		return Mathf.Clamp( _time / _maxTime, 0f, 1f );
	}

	/// <summary>
	/// Returns the remaining time ratio left in the timer.
	/// </summary>
	public float GetRatioLeft()
	{
		return 1.0f - GetCurrentRatio();
	}

	/// <summary>
	/// Returns the time that passed since the last restart of the timer, clamped to the maximum time.
	/// </summary>
	public float GetCurrentTime()
	{
		return Mathf.Clamp( _time, 0, _maxTime );
	}


	/// <summary>
	/// Returns the time that is left before reaching the maximum time of the timer.
	/// </summary>
	public float GetTimeLeft()
	{
		return _maxTime - GetCurrentTime();
	}

	/// <summary>
	/// Returns true if the maximum time of the timer was reached.
	/// </summary>
	/// <param name="elapsedTime">A time in seconds to increment the internal time of the timer. 
	/// This allows either to decrement or increment the time of the timer.</param>
	public bool UpdateTimer( float elapsedTime )
	{
		// While paused the time doesn't move, but a reached maximum is still reported.
		if ( IsPaused )
			return _time >= _maxTime;

		_time += elapsedTime;
		if ( _time >= _maxTime )
		{
			if ( _autoRestart )
			{
				// Restart sets _time to 0, so the time is saved first and the overshoot carries
				// into the next cycle. With a max of 2 and a time of 2.5, the next cycle starts at
				// 0.5.
				float time = _time;
				Restart();
				_time = time - _maxTime;
			}

			// This is true on the update that reached the maximum, even after an automatic
			// restart.
			return true;
		}
		return false;
	}

	public void TogglePause()
	{
		IsPaused = !IsPaused;
	}

	public void Finish()
	{
		_time = _maxTime;
	}

	public bool IsFinished()
	{
		return _time >= _maxTime;
	}

	public void AddTime( float time )
	{
		// AddTime lowers the elapsed time (giving more time left) and won't go below 0. RemoveTime
		// raises it, capped at the maximum.
		_time = Mathf.Max( 0f, _time - time );
	}

	public void RemoveTime( float time )
	{
		_time = Mathf.Min( _maxTime, _time + time );
	}
}
