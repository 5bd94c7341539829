using UnityEngine;

/// <summary>
/// Interstitial operations.
/// </summary>
public abstract class Interstitial : MonoBehaviour {
	/// <summary>
	/// Interstitial both started and completed.
	/// </summary>
	public delegate void OnStartHandler();
	/// <summary>
	/// Each handler has a one-shot field for the current ShowAd call and a public event for
	/// permanent listeners; both are called.
	/// </summary>
	public delegate void OnEndHandler();
	private OnStartHandler _onStart = null;
	private OnEndHandler _onEnd = null;
	
	/// <summary>
	/// Called when interstitial both started and completed.
	/// </summary>
	public event OnStartHandler OnStart;
	public event OnEndHandler OnEnd;
	
	/// <summary>
	/// Interstitial query.
	/// </summary>
	protected AdQuery _query = null;
	
	/// <summary>
	/// Create the ad query. Should be implemented to return proper query.
	/// </summary>
	protected abstract void CreateAdQuery();
	
	/// <summary>
	/// Whether the interstitial is done.
	/// </summary>
	public bool IsDone { 
		get { return _query == null; } 
	}
	
	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake() {
		// just in case - we want start hidden
		if (_query == null) gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Destroy this instance.
	/// </summary>
	void OnDestroy() {
		// hide popup, if one is showing
		if (_query != null) InternalHideAd();
	}
	
	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update() {
		// if we are done - then just stop
		if (_query != null && _query.IsDone) End();

		// Burstly queries need to be polled every frame for their time check.
		if (_query != null && _query is BurstlyAdQuery)
			((BurstlyAdQuery)_query).CheckTime();
	}
	
	/// <summary>
	/// Raises the end display event.
	/// </summary>
	private void End() {
		// clear
		_query = null;
		
		// hide
		gameObject.SetActive(false);

		// Hide activity indicator and revert back to no style
		Handheld.StopActivityIndicator();
		Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.DontShow);

		// The one-shot callback runs before the event subscribers.
		if (_onEnd != null) _onEnd();
		if (OnEnd != null) OnEnd();
	}
	
	/// <summary>
	/// Shows an ad.
	/// </summary>
	/// <param name="onStart">Callback on start.</param>
	public void ShowAd(OnStartHandler onStart) {
		_onStart = onStart;
		_onEnd = null;
		InternalShowAd();
	}
	
	/// <summary>
	/// Shows an ad.
	/// </summary>
	/// <param name="onEnd">Callback on end.</param>
	public void ShowAd(OnEndHandler onEnd) {
		_onStart = null;
		_onEnd = onEnd;
		InternalShowAd();
	}
	
	/// <summary>
	/// Shows an ad.
	/// </summary>
	/// <param name="onStart">Callback on start.</param>
	/// <param name="onEnd">Callback on end.</param>
	public void ShowAd(OnStartHandler onStart, OnEndHandler onEnd) {
		_onStart = onStart;
		_onEnd = onEnd;
		InternalShowAd();
	}
	
	/// <summary>
	/// Shows an ad.
	/// </summary>
	public void ShowAd() {
		_onStart = null;
		_onEnd = null;
		InternalShowAd();
	}
	
	/// <summary>
	/// Shows an ad.
	/// </summary>
	private void InternalShowAd() {
		// callback
		if (_onStart != null) _onStart();
		// Start callbacks fire before the query exists, so they cannot read _query.
		if (OnStart != null) OnStart();
		
		// create the ad query
		CreateAdQuery();
		
		// activate - we already checking for null
		gameObject.SetActive(true);
		// A query that is already done ends at once, so callers always receive OnEnd.
		if (_query.IsDone) End();
	}
	
	/// <summary>
	/// Hides the ad.
	/// </summary>
	private void InternalHideAd() {
		// Defensive: Hide activity indicator and revert back to no style, even if the triggered "End" method will also do this.
		Handheld.StopActivityIndicator();
		Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.DontShow);
		// This requires a live query; it must not be called after End has cleared _query.
		_query.Hide();
	}	
}
