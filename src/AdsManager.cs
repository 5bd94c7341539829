/*
 * Lazily created single instance holding counters of pre-, mid- and post-game interstitial shows
 * and show attempts; callers read and set them through the properties, and nothing here changes
 * them.
 */
using UnityEngine;

//==============================================================================
public class AdsManager 
{
	// Instance
	static AdsManager _sInstance = null;  
	public static AdsManager Instance
	{
		get
		{
			if( _sInstance == null ) _sInstance = new AdsManager();
			return _sInstance;
		}
	}

	public int BurstlyPreGameInterstitialShowCount { get; set; }
	public int BurstlyPostGameInterstitialShowCount { get; set; }
	public int BurstlyPostGameInterstitialShowAttemptCount { get; set; }
	public int BurstlyMidGameInterstitialShowCount { get; set; }
	public int BurstlyMidGameInterstitialShowAttemptCount { get; set; }
}
