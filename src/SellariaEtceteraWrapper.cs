/*
 * Returns false and shows a localized Android alert when Unity reports no network; otherwise
 * returns true silently.
 */
using UnityEngine;
using Prime31;

public class SellariaEtceteraWrapper : MonoBehaviour
{
	public static bool CheckInternetAvailability()
	{
		// Only NotReachable fails; any carrier or local network counts as available.
		if(Application.internetReachability == NetworkReachability.NotReachable)
		{
			EtceteraAndroid.showAlert(	Localization.instance.Get("StoreIapViewNoInternetErrorTitle"), 
										Localization.instance.Get("NoNetwork"), 
										Localization.instance.Get("ButtonOk"));
			
			return false;
		}
		
		return true;
	}
}
