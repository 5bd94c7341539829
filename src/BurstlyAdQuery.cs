/*
 * Wraps one ad request as an AdQuery. Constructing it shows the ad for the given zone right away
 * and hooks the plugin's interstitial and banner events. Presented and clicked events only log. A
 * load or display failure calls Finish directly, while a dismissal goes through Hide so the ad is
 * taken off screen first. Finish unhooks every handler the constructor added, so the query stops
 * reacting once it is done.
 */
using UnityEngine;

public class BurstlyAdQuery : AdQuery
{
    protected const float      CLICK_TIMEOUT_TIME = 3f;
    protected const float      QUERY_TIMEOUT_TIME = 10f;

    /// <summary>
    /// Zone this query was made for; it selects the zone id string and ad type, both when showing
    /// and when hiding.
    /// </summary>
    BurstlyIds.ZoneIdTypes      _zone;

    public BurstlyAdQuery(BurstlyIds.ZoneIdTypes zone)
    {
        _zone   = zone;
        _isDone = false;

        BurstlyPlugin.Instance.ShowAd(BurstlyIds.Instance.PublisherId, BurstlyIds.Instance.GetZoneIdString(_zone), BurstlyIds.Instance.GetAdType(_zone));

        // None of the handlers compare the zone id they receive with _zone, so an event for any
        // zone reaches this query.
        BurstlyPlugin.Instance.OnInterstitialAdDismissedEvent += OnAdDismissed;
        BurstlyPlugin.Instance.OnInterstitialAdLoadFailedEvent += OnAdLoadFailed;
        BurstlyPlugin.Instance.OnFailedToDisplayInterstitialAdEvent += OnFailedToDisplayAd;
        BurstlyPlugin.Instance.OnInterstitialAdPresentedEvent += OnAdPresented;
        BurstlyPlugin.Instance.OnInterstitialAdDClickEvent += OnAdClicked;

        BurstlyPlugin.Instance.OnBannerAdDismissedEvent += OnAdDismissed;
        BurstlyPlugin.Instance.OnBannerAdLoadFailedEvent += OnAdLoadFailed;
        BurstlyPlugin.Instance.OnFailedToDisplayBannerAdEvent += OnFailedToDisplayAd;
    }

    void OnAdPresented(string aZoneId)
    {
        Debug.Log("OnAdPresented");
    }

    void OnAdClicked(string aZoneId)
    {
        Debug.Log("OnAdClicked");
    }

    void OnFailedToDisplayAd(string aZoneId)
    {
        Debug.Log("OnFailedToDisplayAd");
        Finish();
    }

    void OnAdLoadFailed(string aZoneId)
    {
        Debug.Log("OnAdLoadFailed");
        Finish();
    }

    void OnAdDismissed(string aZoneId)
    {
        Hide();
    }

    public override void Hide()
    {
        base.Hide();

        // HideAd is only called while the plugin instance still exists, but Finish runs either
        // way, so the query still completes.
        if (BurstlyPlugin.IsValid())
        {
            BurstlyPlugin.Instance.HideAd(BurstlyIds.Instance.GetAdType(_zone));
        }

        Finish();
    }

    public void CheckTime()
    {
    }

    protected override void Finish()
    {
        base.Finish();

        // unsubscribe from event
		BurstlyPlugin.Instance.OnInterstitialAdDismissedEvent -= OnAdDismissed;
		BurstlyPlugin.Instance.OnInterstitialAdLoadFailedEvent -= OnAdLoadFailed;
        BurstlyPlugin.Instance.OnFailedToDisplayInterstitialAdEvent -= OnFailedToDisplayAd;
        BurstlyPlugin.Instance.OnBannerAdDismissedEvent -= OnAdDismissed;
		BurstlyPlugin.Instance.OnBannerAdLoadFailedEvent -= OnAdLoadFailed;
        BurstlyPlugin.Instance.OnFailedToDisplayBannerAdEvent -= OnFailedToDisplayAd;
        BurstlyPlugin.Instance.OnInterstitialAdPresentedEvent -= OnAdPresented;
        BurstlyPlugin.Instance.OnInterstitialAdDClickEvent -= OnAdClicked;
    }
}
