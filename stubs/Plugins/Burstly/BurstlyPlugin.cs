// SDK stand-in: the Burstly ad plug-in. It is an ad service, so it reaches no ad network and shows nothing: each ad
// it is asked for fails to load on the next frame, which ends the caller's ad query.
using System;
using System.Collections.Generic;
using UnityEngine;

public class BurstlyPlugin : MonoBehaviour
{
	public enum AdType
	{
		Interstitial,
		Banner
	}

	private static BurstlyPlugin _instance;

	public event Action<string> OnInterstitialAdDismissedEvent;
	public event Action<string> OnInterstitialAdLoadFailedEvent;
	public event Action<string> OnFailedToDisplayInterstitialAdEvent;
	public event Action<string> OnInterstitialAdPresentedEvent;
	public event Action<string> OnInterstitialAdDClickEvent;
	public event Action<string> OnBannerAdDismissedEvent;
	public event Action<string> OnBannerAdLoadFailedEvent;
	public event Action<string> OnFailedToDisplayBannerAdEvent;

	// Ads asked for and not answered yet: zone id and type.
	private readonly List<KeyValuePair<string, AdType>> _requests = new List<KeyValuePair<string, AdType>>();

	public static BurstlyPlugin Instance
	{
		get
		{
			if ( _instance == null )
			{
				GameObject lo_Object = new GameObject( "BurstlyPlugin" );
				DontDestroyOnLoad( lo_Object );
				_instance = lo_Object.AddComponent<BurstlyPlugin>();
			}
			return _instance;
		}
	}

	public static bool IsValid()
	{
		return _instance != null;
	}

	public void ShowAd( string publisherId, string zoneId, AdType type )
	{
		Debug.Log( "Burstly: " + type + " in zone '" + zoneId + "' (no ad network)" );
		_requests.Add( new KeyValuePair<string, AdType>( zoneId, type ) );
	}

	public void HideAd( AdType type )
	{
	}

	private void Update()
	{
		List<KeyValuePair<string, AdType>> lk_Requests = new List<KeyValuePair<string, AdType>>( _requests );
		_requests.Clear();
		foreach ( KeyValuePair<string, AdType> lo_Request in lk_Requests )
		{
			Action<string> lo_Failed = lo_Request.Value == AdType.Interstitial ? OnInterstitialAdLoadFailedEvent : OnBannerAdLoadFailedEvent;
			if ( lo_Failed != null )
			{
				lo_Failed( lo_Request.Key );
			}
		}
	}
}
