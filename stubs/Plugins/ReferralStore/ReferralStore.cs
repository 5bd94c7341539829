// SDK stand-in: the publisher's referral store ("more games"). There is no store to show: every request answers on
// the next frame that the window was not shown.
using System;
using UnityEngine;

public static class ReferralStore
{
	public static void ShowMoreGames( Action<bool> onShown )
	{
		Debug.Log( "Referral store: nothing to show" );
		PluginMessages.Send( () => onShown( false ) );
	}
}
