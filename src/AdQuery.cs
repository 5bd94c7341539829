/// <summary>
/// One ad shown by an interstitial. It is done once Finish has run, and also when it was never
/// shown at all.
/// </summary>
public abstract class AdQuery
{
	protected bool _isDone = true;

	public virtual bool IsDone
	{
		get { return _isDone; }
	}

	public virtual void Hide()
	{
	}

	protected virtual void Finish()
	{
		_isDone = true;
	}
}
