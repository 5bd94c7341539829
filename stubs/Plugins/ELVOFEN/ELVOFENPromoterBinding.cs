// SDK stand-in: the ELVOFEN promoter, which shows the publisher's own ads. It is an ad service, so it shows
// nothing: an ad it is asked for is logged and at once reported done (it never waits).
using UnityEngine;

public class ELVOFENPromoterBinding
{
	public enum AdType
	{
		BootSplash,
		BootInterstitial,
		EndGameInterstitial
	}

	private static ELVOFENPromoterBinding _instance;

	public static ELVOFENPromoterBinding Instance
	{
		get { return _instance ?? ( _instance = new ELVOFENPromoterBinding() ); }
	}

	// True while an ad is on screen.
	public bool isWaitingELVOFEN { get; private set; }

	public void ShowAd( AdType type )
	{
		Debug.Log( "ELVOFEN promoter: " + type + " (no ad is shown)" );
		isWaitingELVOFEN = false;
	}
}
