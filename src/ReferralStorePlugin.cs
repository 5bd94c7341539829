using System;

/// <summary>
/// Opens the publisher's "more games" store; the callback tells whether it is shown.
/// </summary>
public class ReferralStorePlugin
{
	private static ReferralStorePlugin _instance;

	public static ReferralStorePlugin Instance
	{
		get { return _instance ?? (_instance = new ReferralStorePlugin()); }
	}

	public void OpenMoreGamesWindow(Action<bool> onShown)
	{
		ReferralStore.ShowMoreGames(onShown);
	}
}
