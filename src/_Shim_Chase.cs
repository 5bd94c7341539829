// TEMPORARY shims for the Chase Belnono work, deleted at merge. They stand for classes other helpers write in
// parallel (the interstitials and the share popup), with only the members CA_TallyScreen uses. Nothing is tested
// through them: they show nothing and are done at once.
using UnityEngine;

// Stands for BurstlyInterstitial (src/BurstlyInterstitial.cs, brought in by the lead developer).
public class BurstlyInterstitial : MonoBehaviour
{
	public bool IsDone { get { return true; } }

	public void ShowAd(System.Action onStart, System.Action onEnd)
	{
	}
}

// Stands for ELVOFENPromoterInterstitial (written by the lead developer).
public class ELVOFENPromoterInterstitial : MonoBehaviour
{
	public bool IsDone { get { return true; } }

	public void ShowAd(System.Action onStart, System.Action onEnd)
	{
	}
}

// Stands for SharePopup (src/SharePopup.cs, brought in by the social helper).
public class SharePopup : MonoBehaviour
{
	public delegate void SharePopupClickDelegate();

	public static void ShowPopup(SharePopupClickDelegate delegateEvent)
	{
	}
}

// Stands for BurstlyIds (src/BurstlyIds.cs, brought in by the lead developer).
public class BurstlyIds
{
	public enum ZoneIdTypes
	{
		EndLevelMenuBanner
	}

	private static BurstlyIds _instance = new BurstlyIds();

	public static BurstlyIds Instance { get { return _instance; } }

	public string PublisherId { get { return string.Empty; } }

	public string GetZoneIdString(ZoneIdTypes zoneIdType)
	{
		return string.Empty;
	}

	public BurstlyPlugin.AdType GetAdType(ZoneIdTypes zoneIdType)
	{
		return BurstlyPlugin.AdType.BANNER;
	}
}

// Stands for ToxicityChallengeGameManager (the Toxicity Challenge issue): there is none in a Chase run.
public class ToxicityChallengeGameManager : GameManager
{
	public static new ToxicityChallengeGameManager Instance { get { return null; } }

	public int GetScoreForStar(int star)
	{
		return 0;
	}
}

// Stands for StoreMenu (the store issue).
public class StoreMenu : UIWindow
{
	public static PowerupType StartBoostToShow = PowerupType.None;
}

// Stands for StoreItemCapsule (the store issue).
public class StoreItemCapsule : MonoBehaviour
{
	public enum ItemType
	{
		SecondChance
	}
}
