/*
 * Wraps the Tapjoy plugin in a persistent singleton. Start creates the plugin instance if none
 * exists, subscribes to its static events once per process, and connects on Android or iOS.
 * ShowOfferWall opens the offer wall, or raises OnAdViewDone at once when offline or when ads are
 * disabled. Whenever a view closes, ViewClosed clears the view flags, spends the whole points
 * balance to turn it into coins, and raises OnAdViewDone. _tapPointsBeingSpent holds the amount in
 * flight between the spend request and SpendTapPointsSucceeded.
 */
using UnityEngine;

public class StoreTapjoy : MonoBehaviour
{
	// events used by outside scripts
	public delegate void AdViewDoneHandler();
	public event AdViewDoneHandler OnAdViewDone;
	
	public TapjoyPlugin TapjoyPluginPrefab;
	/// <summary>
	/// Static, so it outlives each component and the events are not subscribed twice.
	/// </summary>
	static bool isAlreadySetCallbacks;

	private string _iOSApplicationID = "YOUR_IOS_APP_ID";
	private string _iOSSecretKey = "YOUR_IOS_SECRET_KEY";
	
	private string _androidApplicationID = "YOUR_ANDROID_APP_ID";
	private string _androidSecretKey = "YOUR_ANDROID_SECRET_KEY";
	
	public bool isAdsDisabled = true;

	private bool displayFullscreenAdOnLoaded = true;
	public bool PrecacheFullscreenAds;
	
	private bool isStartupInterstialDone = false;
	
	public bool isAdViewOpen = false;
	public bool isAdLoading = false;

	// The points of the spend request in flight, turned into coins once it succeeds.
	private int _tapPointsBeingSpent = 0;

	public static StoreTapjoy _instance = null;
	
	/// <summary>
	/// Lazily creates a GameObject carrying this component, with ads disabled and the startup
	/// interstitial marked done. Start later sets _instance to the running component.
	/// </summary>
	public static StoreTapjoy Instance
	{
		get
		{
			if (_instance == null)
			{
				GameObject go = new GameObject( "TapJoy", typeof( StoreTapjoy ) );
				_instance = go.GetComponent( typeof( StoreTapjoy ) ) as StoreTapjoy;
				_instance.isStartupInterstialDone = true;
				_instance.isAdsDisabled = true;
				
			}
			return _instance;
		}
	}
	/// <summary>
	/// True until a fullscreen ad load or failure clears it while PrecacheFullscreenAds is set.
	/// </summary>
	public bool IsWaitingToShowAd
	{
		get
		{
			return displayFullscreenAdOnLoaded;
		}
	}
	public bool IsStartupInterstialDone
	{
		get
		{
			return this.isStartupInterstialDone;
		}
		private set
		{
			this.isStartupInterstialDone = value;
		}
	}
	public bool IsAdViewOpen
	{
		get
		{
			return this.isAdViewOpen;
		}
		private set
		{
			this.isAdViewOpen = value;
		}
	}
	public bool IsAdLoading
	{
		get
		{
			return this.isAdLoading;
		}
		private set
		{
			this.isAdLoading = value;
		}
	}

	void Awake()
	{
		// Keeps the component alive across scene loads.
		GameObject.DontDestroyOnLoad( this.gameObject );
	}
 
	void Start()
	{
		if ( Application.platform == RuntimePlatform.Android ) 
		{
			// Attaches the thread to the JVM before any plugin calls on Android.
			AndroidJNI.AttachCurrentThread();
		}
		
		if ( TapjoyPlugin.Instance == null ) 
		{
			TapjoyPlugin.Instance = ( Instantiate( this.TapjoyPluginPrefab ) as TapjoyPlugin );	
		}
		
		TapjoyPlugin.EnableLogging( true );
		
		// unity registers events twice, that's why we use this static condition
		if ( StoreTapjoy.isAlreadySetCallbacks == false ) 
		{
			TapjoyPlugin.connectCallSucceeded+= ConnectCallSucceeded;
			TapjoyPlugin.connectCallFailed+= ConnectCallFailed;

			TapjoyPlugin.getTapPointsSucceeded+= GetTapPointsSucceeded; 
			TapjoyPlugin.getTapPointsFailed+= GetTapPointsFailed;
			
			TapjoyPlugin.spendTapPointsSucceeded+= SpendTapPointsSucceeded; 
			TapjoyPlugin.spendTapPointsFailed+= SpendTapPointsFailed;
			
			TapjoyPlugin.awardTapPointsSucceeded+= AwardTapPointsSucceeded;
			TapjoyPlugin.awardTapPointsFailed+= AwardTapPointsFailed;
			
			TapjoyPlugin.tapPointsEarned += TapPointsEarned;
			
			// adverts
			TapjoyPlugin.getFullScreenAdSucceeded+= GetFullScreenAdSucceeded;
			TapjoyPlugin.getFullScreenAdFailed+= GetFullScreenAdFailed;
	
			TapjoyPlugin.getDailyRewardAdSucceeded+= GetDailyRewardAdSucceeded;
			TapjoyPlugin.getDailyRewardAdFailed+= GetDailyRewardAdFailed;
	
			TapjoyPlugin.getDisplayAdSucceeded+= GetDisplayAdSucceeded;
			TapjoyPlugin.getDisplayAdFailed+= GetDisplayAdFailed;
			
			TapjoyPlugin.videoAdStarted+= VideoAdStarted;
			TapjoyPlugin.videoAdFailed+= VideoAdFailed;
			TapjoyPlugin.videoAdCompleted+= VideoAdCompleted;
			
			TapjoyPlugin.showOffersFailed+= ShowOffersFailed;
			TapjoyPlugin.viewOpened+= ViewOpened;
			TapjoyPlugin.viewClosed+= ViewClosed;

			StoreTapjoy.isAlreadySetCallbacks = true;
		}
		
		// connect to the tapjoy service
		if ( Application.platform == RuntimePlatform.Android ) 
		{
			TapjoyPlugin.RequestTapjoyConnect( _androidApplicationID, _androidSecretKey );
		} 
		else if ( Application.platform == RuntimePlatform.IPhonePlayer ) 
		{
			TapjoyPlugin.RequestTapjoyConnect( _iOSApplicationID, _iOSSecretKey );
		}

		_instance = this;
	}
 
	private void OnApplicationPause( bool pause ) 
	{
		Debug.Log("TapJoy OnApplicationPause: pause=" + pause);
	}
	
	public void ConnectCallSucceeded() 
	{
		Debug.Log("TapJoy ConnectCallSucceeded");
	}
	
	public void ConnectCallFailed() 
	{
		Debug.Log("TapJoy ConnectCallFailed");
	}
	
	public void GetTapPointsSucceeded( int amount ) 
	{
		Debug.Log ( "TapJoy GetTapPointsSucceeded: " + amount );
	}
	
	public void GetTapPointsFailed() 
	{
		Debug.Log("TapJoy GetTapPointsFailed");
	}
	
	public void SpendTapPointsSucceeded( int amountLeft ) 
	{
		Debug.Log("TapJoy SpendTapPointsSucceeded, amount left: " + amountLeft);

		// Credits the amount recorded when the spend was requested, not amountLeft, then resets
		// it.
		GameData.Instance.AddCoins( _tapPointsBeingSpent, true );
		GameData.Save();
		_tapPointsBeingSpent = 0;
	}
	
	public void SpendTapPointsFailed() 
	{
		Debug.Log("TapJoy SpendTapPointsFailed");
	}
	
	public void AwardTapPointsSucceeded() 
	{
		Debug.Log("TapJoy AwardTapPointsSucceeded");
	}
	
	public void AwardTapPointsFailed() 
	{
		Debug.Log("TapJoy AwardTapPointsFailed");
	}
	
	public void TapPointsEarned( int amountEarned ) 
	{	
		Debug.Log("TapJoy TapPointsEarned, amount earned meanwhile: " + amountEarned);
	}
	
	public void ShowOfferWall() 
	{
		// Callers waiting on OnAdViewDone still get it when the wall can't be shown.
		if ( !GUIHelper.CheckInternetAvailability() || this.isAdsDisabled == true ) 
		{
			// Ads are disabled for now, so fire off the is done event
			if ( OnAdViewDone != null )
			{
				OnAdViewDone();
			}
			return;
		}
		
		Debug.Log("TapJoy ShowOfferWall");

		// Mutes game audio while the wall is open; ViewClosed restores it only for
		// OFF_DEVICE_OFFERWALL.
		ManagerSingleton<AudioManager>.Instance.VolumeFactorForAd = 0.0f;
		this.IsAdViewOpen = true;
	
		TapjoyPlugin.ShowOffers();
	}

	public void ShowOffersFailed() 
	{
		Debug.Log("TapJoy ShowOffersFailed");
	}

	public void ShowFullScreenAd() 
	{
	}

	public void GetFullScreenAdSucceeded() 
	{
		Debug.Log("TapJoy GetFullScreenAdSucceeded");
		
		this.IsAdLoading = false;
		
		// With precaching, only the first loaded ad triggers ShowFullScreenAd; after that it is
		// only cached.
		if ( displayFullscreenAdOnLoaded == true )
		{
			if ( this.PrecacheFullscreenAds )
			{
				// We only want to show the first loaded fullscreen as caching.
				displayFullscreenAdOnLoaded = false;
			}
			
			this.ShowFullScreenAd();
		}
		
		
	}
	
	public void GetFullScreenAdFailed() 
	{
		Debug.Log("TapJoy GetFullScreenAdFailed");
		
		if ( displayFullscreenAdOnLoaded == true && PrecacheFullscreenAds )
		{
			// We only want to show the first loaded fullscreen as caching.
			
			displayFullscreenAdOnLoaded = false;
		}
	
		// Goes through ViewClosed so listeners still get OnAdViewDone and the balance is still
		// converted.
		this.ViewClosed( TapjoyViewType.FULLSCREEN_AD );
	}
	
	public void GetDailyRewardAdSucceeded() 
	{
		Debug.Log("TapJoy GetDailyRewardAdSucceeded");
		
		// A fetched daily reward ad is shown immediately; so is a fetched display ad at 949.
		TapjoyPlugin.ShowDailyRewardAd();
	}
	
	public void GetDailyRewardAdFailed() 
	{
		Debug.Log("TapJoy GetDailyRewardAdFailed");
	}
	
	public void ViewOpened( TapjoyViewType viewType ) 
	{
		Debug.Log( "TapJoy ViewOpened: " + viewType );
	}
	
	public void ViewClosed( TapjoyViewType viewType ) 
	{
		Debug.Log( "TapJoy ViewClosed: " + viewType );

		if ( viewType == TapjoyViewType.OFF_DEVICE_OFFERWALL )
		{
			// unmute for now as ads no longer support required fade	
			ManagerSingleton<AudioManager>.Instance.VolumeFactorForAd = 1.0f;
		}
		
		this.IsAdViewOpen = false;
		// Any closed view also counts as finishing the startup interstitial.
		this.IsStartupInterstialDone = true;
		
		this.ConvertTapPointsBalanceToCoins();
		
		if ( OnAdViewDone != null )
		{
			OnAdViewDone();
		}
	}
	
	/// <summary>
	/// Reward points convert to coins one for one. The full queried balance is spent, and added
	/// once the spend succeeds; a zero balance adds 0 coins.
	/// </summary>
	private void ConvertTapPointsBalanceToCoins()
	{
		int tapPoints = TapjoyPlugin.QueryTapPoints();
		Debug.Log( string.Format ( "TapJoy ConvertTapPointsBalanceToCoins: {0} coins.", tapPoints) );
		
		// Recorded before the spend request so SpendTapPointsSucceeded knows how many coins to
		// add.
		_tapPointsBeingSpent = tapPoints;
		TapjoyPlugin.SpendTapPoints( tapPoints );
		
		if ( tapPoints > 0 )
		{
			Debug.Log( "TapJoy Earned " + tapPoints + " coins" );
		}
	}
	
	public void GetDisplayAdSucceeded() 
	{
		Debug.Log("TapJoy GetDisplayAdSucceeded");
		
		TapjoyPlugin.ShowDisplayAd();
	}
	
	public void GetDisplayAdFailed() 
	{
		Debug.Log("TapJoy GetDisplayAdFailed");
	}
	
	public void VideoAdStarted() 
	{
		Debug.Log("TapJoy VideoAdStarted");
	}
	
	public void VideoAdFailed() 
	{
		Debug.Log("TapJoy VideoAdFailed");
	}
	
	public void VideoAdCompleted() 
	{
		Debug.Log("TapJoy VideoAdCompleted");
	}
}
