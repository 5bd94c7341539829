/// <summary>
/// How an urchin stuck on the runner slows it, one entry per number of urchins carried (entry 0 for
/// the first urchin): the speed falls to SpeedRatio of the top speed over SlowDownTime seconds,
/// stays there for SlowTime seconds, then comes back over RecoverTime seconds.
/// </summary>
public class UrchinSpeedInfo
{
	public float SpeedRatio = 1.0f;
	public float SlowDownTime;
	public float SlowTime;
	public float RecoverTime;

	public UrchinSpeedInfo()
	{
	}

	public UrchinSpeedInfo(float speedRatio, float slowDownTime, float slowTime, float recoverTime)
	{
		SpeedRatio		= speedRatio;
		SlowDownTime	= slowDownTime;
		SlowTime		= slowTime;
		RecoverTime		= recoverTime;
	}

	public float TotalTime
	{
		get { return SlowDownTime + SlowTime + RecoverTime; }
	}

	/// <summary>
	/// How much of the slowdown applies after that time: 0 before and after, 1 while fully slowed.
	/// </summary>
	public float GetSlowFactor(float timeElapsed)
	{
		if (timeElapsed < SlowDownTime)
		{
			return timeElapsed / SlowDownTime;
		}
		if (timeElapsed < SlowDownTime + SlowTime)
		{
			return 1.0f;
		}
		if (timeElapsed < TotalTime)
		{
			return 1.0f - (timeElapsed - SlowDownTime - SlowTime) / RecoverTime;
		}
		return 0.0f;
	}
}
