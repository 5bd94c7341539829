// SDK stand-in: the Tapjoy offer-wall plug-in. It is an ad and reward service, so it reaches no server: the
// connection fails, the offer wall and ads show nothing (the wall opens and closes on the next frame), and no reward
// points are earned. Points spent leave the balance.
using System;
using UnityEngine;

public enum TapjoyViewType
{
	FULLSCREEN_AD,
	OFF_DEVICE_OFFERWALL
}

public class TapjoyPlugin : MonoBehaviour
{
	public static event Action connectCallSucceeded;
	public static event Action connectCallFailed;
	public static event Action<int> getTapPointsSucceeded;
	public static event Action getTapPointsFailed;
	public static event Action<int> spendTapPointsSucceeded;
	public static event Action spendTapPointsFailed;
	public static event Action awardTapPointsSucceeded;
	public static event Action awardTapPointsFailed;
	public static event Action<int> tapPointsEarned;
	public static event Action getFullScreenAdSucceeded;
	public static event Action getFullScreenAdFailed;
	public static event Action getDailyRewardAdSucceeded;
	public static event Action getDailyRewardAdFailed;
	public static event Action getDisplayAdSucceeded;
	public static event Action getDisplayAdFailed;
	public static event Action videoAdStarted;
	public static event Action videoAdFailed;
	public static event Action videoAdCompleted;
	public static event Action showOffersFailed;
	public static event Action<TapjoyViewType> viewOpened;
	public static event Action<TapjoyViewType> viewClosed;

	private static int s_Points;

	public static TapjoyPlugin Instance { get; set; }

	public static void EnableLogging( bool enable )
	{
	}

	public static void RequestTapjoyConnect( string appId, string secretKey )
	{
		PluginMessages.Send( () => connectCallFailed?.Invoke() );
	}

	public static void ShowOffers()
	{
		PluginMessages.Send( () => viewOpened?.Invoke( TapjoyViewType.OFF_DEVICE_OFFERWALL ) );
		PluginMessages.Send( () => viewClosed?.Invoke( TapjoyViewType.OFF_DEVICE_OFFERWALL ) );
	}

	public static void ShowDailyRewardAd()
	{
	}

	public static void ShowDisplayAd()
	{
	}

	public static int QueryTapPoints()
	{
		return s_Points;
	}

	public static void SpendTapPoints( int points )
	{
		if ( points > s_Points )
		{
			PluginMessages.Send( () => spendTapPointsFailed?.Invoke() );
			return;
		}
		s_Points -= points;
		int li_Points = s_Points;
		PluginMessages.Send( () => spendTapPointsSucceeded?.Invoke( li_Points ) );
	}
}
