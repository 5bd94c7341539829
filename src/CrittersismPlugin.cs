/// <summary>
/// Starts crash reporting.
/// </summary>
public class CrittersismPlugin
{
	private static CrittersismPlugin _instance;

	public static CrittersismPlugin Instance
	{
		// The single plugin object is created on first read and reused afterwards.
		get { return _instance ?? (_instance = new CrittersismPlugin()); }
	}

	public void Init()
	{
		Crittercism.Init();
	}
}
