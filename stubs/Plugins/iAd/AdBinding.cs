// SDK stand-in: the iAd plug-in. No ad network is reached: banners and interstitials show nothing.
public static class AdBinding
{
	public static void destroyAdBanner()
	{
	}

	public static void showInterstitial()
	{
	}
}
