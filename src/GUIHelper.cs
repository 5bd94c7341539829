using UnityEngine;

/// <summary>
/// Checks for a network before an online action. Without one it tells the player in an alert
/// (PopupMenu); IsActive is true while that alert shows.
/// </summary>
public static class GUIHelper
{
	private static bool _isAlertShown;

	public static bool IsActive
	{
		get { return _isAlertShown && PopupMenu.IsValid(); }
	}

	/// <summary>
	/// False, with the alert, when the device has no network.
	/// </summary>
	public static bool CheckInternetAvailability()
	{
		if ( Application.internetReachability != NetworkReachability.NotReachable )
		{
			return true;
		}
		if ( !IsActive )
		{
			_isAlertShown = true;
			PopupMenu.ShowPopup( SellariaLocalization.Instance.GetValue( "StoreIapViewNoInternetErrorTitle" ), SellariaLocalization.Instance.GetValue( "NoNetwork" ), OnAlertClosed );
		}
		return false;
	}

	private static void OnAlertClosed()
	{
		_isAlertShown = false;
	}
}
