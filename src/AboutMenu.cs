/*
 * Settings sub-screen that fills a localized label with the running engine version and returns to
 * the Settings scene on Escape or the back button, unless WebManager or GUIHelper reports
 * activity. The support and site buttons open their pages only when GUIHelper's internet check
 * passes, logging a page view first through AnalyticsEvent.showWebPage.
 */
using UnityEngine;

public class AboutMenu : UIWindow
{
    public bool IsBusy { get { return ManagerSingleton<WebManager>.Instance.IsActive() || GUIHelper.IsActive; } }
    public SellariaLocalize createdWithUnityText;

    #region UIWindow Methods
    protected override void Start()
    {
        if(createdWithUnityText != null)
        {
            // The array is created and slot 0 is filled with Application.unityVersion before the
            // label uses RuntimeParams.
            createdWithUnityText.RuntimeParams = new object[1];
            createdWithUnityText.RuntimeParams[0] = Application.unityVersion;
        }
    }

    protected override void Update()
    {
        base.Update();
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            OnBackClicked();
        }
    }
    #endregion

    #region OnClick Methods
    public void OnBackClicked()
    {
        // Blocking back while busy keeps the scene from changing while a web page or GUIHelper is
        // still active.
        if (IsBusy)
            return;

        GameFlowManager.LoadScene("Settings", "LoadingScreen_Black");
    }

    public void OnClickCustomerSupport()
    {
        if(!GUIHelper.CheckInternetAvailability()) return;
        if (Debug.isDebugBuild)
        {
            Debug.Log("Customer Support");
        }
        AnalyticsEvent.showWebPage("Customer Support", "http://support.studio.example/");
    }

    public void OnClickVisitUs()
    {
        if(!GUIHelper.CheckInternetAvailability()) return;
        if (Debug.isDebugBuild)
        {
            Debug.Log("Visit Us");
        }
        AnalyticsEvent.showWebPage("Visit Us", "http://www.studio.example/index");
    }
    #endregion
}
