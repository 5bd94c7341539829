/*
 * Holds ad placement settings as public fields whose initializers are the defaults: on/off flags,
 * show intervals, and the end-level full-screen image settings. The loader base class learns where
 * the data lives through ResourcesFileName and FileName. DownloadFile forwards the file name and
 * the completion callback to the AmpsWrapper singleton's RegisterDownloadFile.
 */
using UnityEngine;

public class AdManager_Data : AssetBundleJSONDataLoader<AdManager_Data>
{
	
	protected override string ResourcesFileName
	{
		// Built from FileName, so changing FileName also moves the resources path; with the
		// current name it gives AmpsData/AdsSettings.json.
		get { return "AmpsData/"+ FileName; }
	}

	protected override string FileName
	{
		get { return "AdsSettings.json"; }
	}
	
	protected override void DownloadFile( string fileName, AssetBundleJSONDataLoader<AdManager_Data>.DataLoaded dataLoadedFun  )
	{
        // The loader's callback is adapted to an AmpsWrapperEvent.DataLoaded delegate by passing
        // its Invoke method, because the two delegate types are declared separately.
        ManagerSingletonPlugins<AmpsWrapper>.Instance.RegisterDownloadFile(fileName, new AmpsWrapperEvent.DataLoaded(dataLoadedFun.Invoke));
	}

	protected override void OnTestData() 
	{
		
	}
	
	// Burstly Settings	
	public bool		BurstlyMainMenuBannerEnabled;
	/// <summary>
	/// Booleans with no initializer, like the main menu banner flag above and IAdMenuBannerEnabled,
	/// default to false; these start true with an interval of 1.
	/// </summary>
	public bool		BurstlyPreGameInterstitialEnabled			= true;
	public int		BurstlyPreGameInterstitialInterval			= 1;
	public bool		BurstlyMidGameInterstitialEnabled			= true;
	public int		BurstlyMidGameInterstitialInterval			= 1;
	public bool		BurstlyPostGameInterstitialEnabled			= true;
	public int		BurstlyPostGameInterstitialInterval			= 1;
	public int		BurstlyMainMenuBannerInterval				= 1;
	public bool		BurstlyPauseMenuBannerEnabled				= true;
	public int		BurstlyPauseMenuBannerInterval				= 1;
	public bool		BurstlyEndLevelBannerEnabled				= true;
	public int		BurstlyEndLevelBannerInterval				= 1;
	
	// ELVOFEN Settings
	public bool		ELVOFENPromoterBootSplashEnabled					= true;
	public int		ELVOFENPromoterBootSplashInterval					= 1;
	public bool		ELVOFENPromoterBootInterstitialEnabled				= true;
	public int		ELVOFENPromoterBootInterstitialInterval				= 1;
	public bool		ELVOFENPromoterEndGameInterstitialEnabled			= true;
	public int		ELVOFENPromoterEndGameInterstitialInterval			= 1;

	// IAd Setings
	public bool		IAdMenuBannerEnabled;
	public int		IAdMenuBannerInterval						= 1;	

	// Cytera Banners
	public bool		FullScreenEndLevelImageEnabled			= true;
	public int		FullScreenEndLevelImageLevel			= 10;
	public int		FullScreenEndLevelImageSize				= 1024;
	public string	CyteraBannerURL							= "http://media-partner.example/";
	public string	FullScreenEndLevelURL					= "http://game-studio.example/en/";
	public string	FullScreenEndLevelImageURL				= "http://images2.wikia.nocookie.net/__cb20120628231313/cytera/images/5/50/Monsters%2C_Inc..jpg";
	/// <summary>
	/// Despite its name, the default value here is plain label text rather than an address.
	/// </summary>
	public string	FullScreenEndLevelLabelURL				= "Open ads";
	public bool		CyteraBannerEnabled						= true;
	public int		CyteraBannerInterval					= 1;
}
