/*
 * Drives the asset update scene: Start asks for an update check, and the answer together with the
 * static options set by the caller decides whether to leave at once, prompt the player, or
 * download the items queued in sFileToDownload or, when none are queued, all assets. During a
 * download Update mirrors the ratio into the label and slider, and once it ends offers a retry
 * after failures or leaves after a one-second pause. ExitScene loads sNextSceneName and resets the
 * static options, so later visits skip the splash view and the prompt unless a caller sets them
 * again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DownloadingScreen : UIWindow {

    public static bool sShowSplashDisplay = true;
    public static bool sPromptToDownload = true;

    [SerializeField]
    private UILabel _progressionLabel;
    [SerializeField]
    private UISlider _progressionSlider;
    [SerializeField]
    private GameObject _activateObject;
    [SerializeField]
    private GameObject _firstDisplayObject;
    [SerializeField]
    private GameObject _displayObject;
    [SerializeField]
    private GameObject _loadingIndicatorPosition;
    [SerializeField]
    private Camera _loadingIndicatorCamera;

    private string _formatter;
    private bool _disableUpdate = false;
    public static string sNextSceneName = "Movie";
    public static string sNextLoadingSceneName = "LoadingScreen_Black";

    public static List<string> sFileToDownload = new List<string>();
    public static bool NotifyOnNetworkDown = false;
    public static bool CheckForUpdateOnly = false;

    private int _errorCount = 0;
    private bool _waitForUserAnswer = true;
    private bool _allowRestart = true;
	[SerializeField]
	private UILabel _loadingLabel;
    int _downloadBON = -1;

    /// <summary>
    /// A missing localization key is logged, but its returned value is still used. The ratio is
    /// reset and the update-check callback registered before Start triggers the check.
    /// </summary>
    protected void Awake()
    {
        bool valueNotFound;
        _formatter = SellariaLocalization.Instance.GetValue("DownloadingScreen_Ratio_Label", out valueNotFound);
        if (valueNotFound)
        {
            Debug.LogError(string.Format("SellariaLocalize - key DownloadingScreen_Ratio_Label not found in {0}", SellariaLocalization.Instance.CurrentLanguage));
        }
        string initValue = SellariaLocalization.Instance.GetValue("DownloadingScreen_CheckingServer", out valueNotFound);
        if (valueNotFound)
        {
            Debug.LogError(string.Format("SellariaLocalize - key DownloadingScreen_CheckingServer not found in {0}", SellariaLocalization.Instance.CurrentLanguage));
        }

        if (_progressionLabel)
        {
            _progressionLabel.text = initValue;
        }

        ManagerSingletonPlugins<AmpsWrapper>.Instance.CurrentDownloadRatio = 0;
        UpdateValue(ManagerSingletonPlugins<AmpsWrapper>.Instance.CurrentDownloadRatio);

        _waitForUserAnswer = true;
        AmpsWrapper.CheckForUpdateResult += CheckForUpdateResult;
 
        _firstDisplayObject.SetActive(sShowSplashDisplay);
        _displayObject.SetActive(!sShowSplashDisplay);
        _activateObject.SetActive(false);
		
		_loadingLabel.text = "Loading...";
    }

    /// <summary>
    /// Counts failed files reported during a download; Update reads the count once the download
    /// ends.
    /// </summary>
    protected void fileDownloadFailed()
    {
        _errorCount++;
    }

    /// <summary>
    /// One-shot: it unsubscribes itself and stops the activity indicator first. A new asset leads
    /// to the download decision, through a confirmation popup when sPromptToDownload is set; with
    /// none, it leaves at once if NotifyOnNetworkDown is set and the device is offline, otherwise
    /// after the delayed exit.
    /// </summary>
    protected void CheckForUpdateResult(bool isNewAssetAvailable)
    {
        AmpsWrapper.CheckForUpdateResult -= CheckForUpdateResult;
        Handheld.StopActivityIndicator();

        Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.DontShow);

        if (CheckForUpdateOnly)
        {
            ExitScene();
        }
        else
        {
            if (isNewAssetAvailable)
            {
                if (sPromptToDownload)
                {
                    PopupMenu.ShowPopup(SellariaLocalization.Instance.GetValue("Popup_ValidateDownload_Title"),
                                            SellariaLocalization.Instance.GetValue("Popup_ValidateDownload_Content"),
                                            PopupMenuClickDelegate);
                }
                else
                {
                    PopupMenuClickDelegate(true);
                }
            }
            else if (NotifyOnNetworkDown && !GUIHelper.CheckInternetAvailability())
            {
                ExitScene();
            }
            else
            {
                Debug.Log("AMPS -- There is no new asset available OR there is no internet connection and you didn't wanted to notify the user.");
                _disableUpdate = true;
                StartCoroutine(DelayExitScene());
            }
        }
    }

    override protected void Start()
    {
        base.Start();

        Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.Large);
        Handheld.StartActivityIndicator();

        ManagerSingleton<AmpsGameManager>.Instance.CheckForUpdate();
        _disableUpdate = false;
    }

    /// <summary>
    /// val is a percentage: 45 is shown through the localized format and sets the slider to 0.45.
    /// </summary>
    protected void UpdateValue(float val)
    {
        if (_progressionLabel && _formatter != null)
        {
            _progressionLabel.text = System.String.Format(_formatter, val);
        }

        if (_progressionSlider)
        {
            _progressionSlider.sliderValue = (val/100.0f);
        }
    }

    /// <summary>
    /// Idle while an exit is pending or an answer is awaited. Until the download ends it only
    /// refreshes progress; then it drops the failure listener and, if any file failed, resets the
    /// count and reuses the download popup as a retry prompt, otherwise starts the delayed exit.
    /// </summary>
    override protected void Update()
    {
        base.Update();

        if (_disableUpdate)
        {
            return;
        }

        if (_waitForUserAnswer)
        {
            return;
        }

        if (!ManagerSingletonPlugins<AmpsWrapper>.Instance.IsDownloadFinished)
        {
            UpdateValue(ManagerSingletonPlugins<AmpsWrapper>.Instance.CurrentDownloadRatio);
            return;
        }

        AmpsEventListener.downloadFileFailed -= fileDownloadFailed;

        if (_errorCount > 0 && _allowRestart)
        {
            _waitForUserAnswer = true;
            _errorCount = 0;
            bool valueNotFound;
            PopupMenu.ShowPopup(SellariaLocalization.Instance.GetValue("Error_Download_Title", out valueNotFound),
                                    SellariaLocalization.Instance.GetValue("Error_Download_Content", out valueNotFound),
                                    PopupMenuClickDelegate);
        }
        else
        {
            _disableUpdate = true;
            StartCoroutine(DelayExitScene());
        }
    }

    /// <summary>
    /// On the splash view the bar is forced to 100 percent, logging when the reported ratio
    /// differs, and stays so through the one-second wait.
    /// </summary>
    IEnumerator DelayExitScene()
    {
        if (sShowSplashDisplay)
        {
            if (ManagerSingletonPlugins<AmpsWrapper>.Instance.CurrentDownloadRatio != 100)
            {
                Debug.Log("Warning - download finished but AmpsWrapper.Instance.CurrentDownloadRatio != 100%...");
            }
            UpdateValue(100);
        }

        yield return new WaitForSeconds(1);
        ExitScene();
    }

    /// <summary>
    /// Hides the indicator, starts loading the next scene, then resets the statics: no splash, no
    /// prompt, an empty file list, notify when offline, full download mode.
    /// </summary>
    private void ExitScene()
    {
        IndicatorPluginBinding.IndicatorHide();
        GameFlowManager.LoadScene(sNextSceneName, sNextLoadingSceneName);

        sShowSplashDisplay = false;
        sFileToDownload.Clear();
        sPromptToDownload = false;
        NotifyOnNetworkDown = true;
        CheckForUpdateOnly = false;
    }

    /// <summary>
    /// Answers both the download confirmation and the retry prompt. Yes with a connection
    /// subscribes the failure counter and starts the queued or full download, leaving at once if a
    /// queued download cannot start. Yes while offline with queued items leaves without marking the
    /// download finished; every other case marks it finished and leaves.
    /// </summary>
    public void PopupMenuClickDelegate(bool isUserWantToDownload)
    {
        _waitForUserAnswer = false;

        if (isUserWantToDownload)
        {
            if (GUIHelper.CheckInternetAvailability())
            {
                _activateObject.SetActive(true);
                //Get a hold on the instance. We only care about SceneUpdateCheck while the scene is running.
                AmpsWrapper ampsWrapper = ManagerSingletonPlugins<AmpsWrapper>.Instance;

                AmpsEventListener.downloadFileFailed += fileDownloadFailed;
                _loadingLabel.text = "Downloading...";

                if (sFileToDownload.Count > 0)
                {
                    if(!ManagerSingleton<AmpsGameManager>.Instance.DownloadAsset(sFileToDownload))
                    {
                        _disableUpdate = true;
                        AmpsEventListener.downloadFileFailed -= fileDownloadFailed;
                        ManagerSingletonPlugins<AmpsWrapper>.Instance.GlobalDownloadFinish();
                        ExitScene();
                        return;
                    }
                }
                else
                {
                    ManagerSingleton<AmpsGameManager>.Instance.DownloadAssets();
                }

                // The splash view uses the indicator's default placement; the other view places it
                // over _loadingIndicatorPosition.
                if (sShowSplashDisplay)
                {
                    IndicatorPluginBinding.IndicatorShow();
                }
                else
                {
                    StartCoroutine(DisplayIndicator());
                }
                return;
            }

            if (sFileToDownload.Count > 0)
            {
                ExitScene();
                return;
            }
        }

        _disableUpdate = true;
        ManagerSingletonPlugins<AmpsWrapper>.Instance.GlobalDownloadFinish();
        ExitScene();
    }

    IEnumerator DisplayIndicator()
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        // The position is passed as screen fractions: a marker at x = 540 on a 1080-pixel-wide
        // screen gives 0.5.
        float widthRatio = _loadingIndicatorCamera.WorldToScreenPoint(_loadingIndicatorPosition.transform.position).x / Screen.width;
        float heightRatio = _loadingIndicatorCamera.WorldToScreenPoint(_loadingIndicatorPosition.transform.position).y / Screen.height;

        IndicatorPluginBinding.IndicatorShow(widthRatio, heightRatio);
    }
}
