using UnityEngine;

/// <summary>
/// Wrapper of the iAd plug-in: the menu banner and the interstitials.
/// </summary>
public class SellariaIADManager : ManagerSingletonPlugins<SellariaIADManager>
{
	public void DestroyBanner()
	{
		AdBinding.destroyAdBanner();
	}

	public void ShowInterstitial()
	{
		AdBinding.showInterstitial();
	}
}
