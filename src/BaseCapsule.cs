/*
 * Base behaviour for a menu capsule that shows coming-soon, locked or unlocked objects and drives
 * a bundle download with a progress slider. Setting IsComingSoon or IsLocked immediately refreshes
 * the visible objects through the virtual UpdateInterface. DownloadBundle starts the download
 * through AmpsGameManager. Update then polls AmpsWrapper each frame for the ratio and the finished
 * flag, and once the download is finished it hides the slider and recomputes IsDownloaded from
 * BundleLibrary.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Capsule displayed in main menu purchase window
/// </summary>
public class BaseCapsule : MonoBehaviour
{
    public GameObject ComingSoonObject;
    public GameObject LockObject;
    public GameObject UnlockObject;
    public UISlider DownloadProgressSlider;
    public string BundleID;
    //--------------------
    // Private Attributes

    private bool _isComingSoon = false;
    private bool _isLocked = false;
    private bool _isDownloaded = false;
    private float _downloadProgress = 0;
    private bool _isDownloading = false;

    //-------------------
    // Accessors

    public bool IsComingSoon
    {
        get { return _isComingSoon; }
        set 
        { 
            _isComingSoon = value;
            UpdateInterface();
        }
    }

    public bool IsLocked
    {
        get { return _isLocked; }
        set 
        {
            _isLocked = value;
            UpdateInterface();
        }
    }

    public bool IsDownloaded
    {
        get { return _isDownloaded; }
        protected set
        {
            _isDownloaded = value;
        }
    }

    protected bool IsDownloading
    {
        get { return _isDownloading; }
        set
        {
            _isDownloading = value;
            // DownloadProgressSlider must be assigned, because Start sets IsDownloading and so
            // reaches this line even when nothing is downloading.
            DownloadProgressSlider.gameObject.SetActive(_isDownloading);
        }
    }
    //------------------
    // Standard Methods

    protected virtual void Start()
    {
        IsDownloading = false;
        UpdateDownloadedStatus();
    }

    public virtual void UpdateInterface()
    {
        if (ComingSoonObject != null)
        {
            ComingSoonObject.SetActive(_isComingSoon);
        }

        if (LockObject != null)
        {
            // Coming soon overrides the lock: a coming-soon capsule shows neither the lock nor the
            // unlock object, whatever _isLocked holds.
            LockObject.SetActive(_isLocked && !_isComingSoon);
        }

        if (UnlockObject != null)
        {
            UnlockObject.SetActive(!_isLocked && !_isComingSoon);
        }
    }

    protected virtual void Update()
    {
        if (IsDownloading)
        {
            // The wrapper's ratio runs from 0 to 100. With the weighting below, 0% shows 0.13, 50%
            // shows 0.565 and 100% shows 1.0.
            _downloadProgress = ManagerSingletonPlugins<AmpsWrapper>.Instance.CurrentDownloadRatio / 100.0f;
			// Update should use equation : UpdateRatio = 0.13(ProcessRatio) + 0.87(DownloadRatio) because update processing takes approximately 13% of the time of the downloading.
			DownloadProgressSlider.sliderValue = 0.87f*_downloadProgress + 0.13f;

            if (ManagerSingletonPlugins<AmpsWrapper>.Instance.IsDownloadFinished)
            {
                // Clearing IsDownloading first hides the slider; the status is then checked again
                // so that IsDownloaded reflects the fetched bundle.
                IsDownloading = false;
                UpdateDownloadedStatus();
            }
        }
    }

    #region Bundle Methods
    public virtual void UpdateDownloadedStatus()
    {
        // A capsule with no bundle id has nothing to fetch, so it counts as downloaded.
        if (string.IsNullOrEmpty(BundleID))
        {
            IsDownloaded = true;
        }
        else
        {
            BundleInfo bundleInfo = UnityService<BundleLibrary>.Instance.GetBundleInfo(BundleID, true);
            // The bundle counts as available if a local copy exists or a provider can supply it;
            // an unknown id yields null and therefore false.
            IsDownloaded = bundleInfo != null && (bundleInfo.HasLocalBundle || bundleInfo.HasBundleProvider);
        }
    }
    #endregion

    /// <summary>
    /// Bundle download locked by _isDownloading value. _isDownloading can be set true only by this method, else set to false.
    /// </summary>
    public virtual void DownloadBundle()
    {
        // Checking both flags keeps repeated clicks from starting a second download and skips
        // bundles that are already available.
        if(!IsDownloading && !IsDownloaded)
        {
            IsDownloading = true;
            ManagerSingleton<AmpsGameManager>.Instance.DownloadAssets();
        }
    }

    private IEnumerator EditorFakeDownloadProgress()
    {
        _downloadProgress = 0.0f;
        while(_downloadProgress < 1.0f)
        { 
            _downloadProgress = Mathf.Clamp(_downloadProgress + (0.5f * Time.deltaTime), 0.0f, 1.0f);
            yield return null;
        }
        IsDownloading = false;
        IsDownloaded = true;
    }
}
