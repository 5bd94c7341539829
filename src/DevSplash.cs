/*
 * Runs a boot state machine: Start shows the sponsor ad if the ad settings enable it, the next
 * state waits for that ad's IsDone and shows the start interstitial if enabled, and Finish follows
 * once that one is done. Scene loading waits for it, since base.Update runs only in Finish.
 */
using UnityEngine;

public class DevSplash : SceneLoader
{
	public ELVOFENPromoterInterstitial ELVOFENPromoterSponsor;
	public ELVOFENPromoterInterstitial ELVOFENPromoterStartInterstitial;

	enum State { Start, ELVOFENPromoterSponsor, ELVOFENPromoterStartInterstitial, Finish };
	State _state;

	public override void Start()
	{
		base.Start();
		ManagerSingleton<AudioManager>.Instantiate();
		_state = State.Start;
		ManagerSingleton<AndroidSettingsManager>.Instance.ApplySettings();

		ELVOFENAnalytics elvofenAnalytics = ELVOFENAnalytics.Instance;
	}

	public override void Update()
	{
		// Escape quits the app in every state.
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			Application.Quit();
		}

		if(_state == State.Start)
		{
			if (AssetBundleJSONDataLoader<AdManager_Data>.Instance.ELVOFENPromoterBootSplashEnabled)
			{
				ELVOFENPromoterSponsor.ShowAd();				
			}
			
			_state = State.ELVOFENPromoterSponsor;
		}

		if (_state == State.ELVOFENPromoterSponsor && ELVOFENPromoterSponsor.IsDone)
		{
			if (AssetBundleJSONDataLoader<AdManager_Data>.Instance.ELVOFENPromoterBootInterstitialEnabled)
			{
				ELVOFENPromoterStartInterstitial.ShowAd();			
			}
			
			_state = State.ELVOFENPromoterStartInterstitial;
		}

		if (_state == State.ELVOFENPromoterStartInterstitial && ELVOFENPromoterStartInterstitial.IsDone)
		{
			_state = State.Finish;
		}

		if (_state == State.Finish)
		{
			base.Update();
		}
	}
}
