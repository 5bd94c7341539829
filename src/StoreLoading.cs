/*
 * Shows or hides the store loading overlay, toggling its own GameObject together with the native
 * activity indicator.
 */
using UnityEngine;
public class StoreLoading : MonoBehaviour
{
	public void SetVisible(bool visible)
	{
		base.gameObject.SetActive(visible);
		if (visible)
		{
			IndicatorPluginBinding.IndicatorShow();
		}
		else
		{
			IndicatorPluginBinding.IndicatorHide();
		}
	}
}
