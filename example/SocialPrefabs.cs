// The host's part: builds the share dialog the game loads from Resources ("UIWindow/ShareDialog"): the
// window with a button for each way to share and one to close it.
using UnityEngine;

public static class SocialPrefabs
{
	public static void Register()
	{
		Host.Prefabs["UIWindow/ShareDialog"] = () => UIPrefabs.Window<SharePopup>( "ShareDialog", "facebookButton:ClickFacebook", "emailButton:ClickEmail", "twitterButton:ClickTwitter", "closeButton:ClickClose" );
	}
}
