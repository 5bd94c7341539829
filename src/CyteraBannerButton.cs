/*
 * On a click, while the device is online and the parent texture has loaded, logs a page view and
 * opens the banner URL from the ad settings.
 */
using UnityEngine;

public class CyteraBannerButton : MonoBehaviour 
{

	private void OnClick()
	{
		if(GUIHelper.CheckInternetAvailability() && transform.parent.GetComponent<UITexture>().mainTexture != null)
		{
			AnalyticsEvent.SendPageViewLogEvent("Cytera Banner",AssetBundleJSONDataLoader<AdManager_Data>.Instance.CyteraBannerURL);
			AnalyticsEvent.showWebPage("Cytera Banner", AssetBundleJSONDataLoader<AdManager_Data>.Instance.CyteraBannerURL);
		}
	}
}
