// TEMPORARY shim for the Chase Belnono work, deleted at merge: stands for the Burstly stand-in the lead developer
// writes, with only the members CA_TallyScreen uses. It shows nothing.
public class BurstlyPlugin
{
	public enum AdType
	{
		BANNER,
		Banner
	}

	private static BurstlyPlugin _instance = new BurstlyPlugin();

	public static BurstlyPlugin Instance { get { return _instance; } }

	public void ShowAd(string publisherId, string zoneId, AdType adType)
	{
	}

	public void HideAd(AdType adType)
	{
	}
}
