/*
 * Loads one bundle by name and exposes the TrackGenerator found on its prefab. After Init, callers
 * poll IsLoadingFinished and then read TrackGenerator. It is null if loading failed or the prefab
 * has no such component, and the bundle is unloaded once the component has been taken.
 */
using UnityEngine;
using System;

public class CDNLoadingTrackGeneratorInfo : ICDNAssetInterface
{
    public bool IsLoadingFinished;
    public TrackGenerator TrackGenerator;

    string _assetName;
    public String AssetName { get{ return _assetName;}}
    public String GameObjectName { get{ return _assetName;}}

    public void Reset()
    {
        TrackGenerator  = null;
        IsLoadingFinished = false;
        // Init does not register this object, so in that case Unregister only logs in verbose mode
        // and returns.
        ManagerSingleton<CDNBundleManager>.Instance.Unregister(this);
    }

    public void Init(string assetName)
    {
        _assetName = assetName;        
        IsLoadingFinished = false;
        TrackGenerator  = null;

        UnityService<BundleDownloadManager>.Instance.LoadBundleAndDependencies(AssetName, false, OnAssetLoaded, OnAssetLoadFailed);
    }


    public void OnAssetLoaded(BundleInfo bundleInfo, System.Object customData)
    {      
        GameObject go      = bundleInfo.Asset as GameObject;
        // Without a GameObject, pollers stop waiting and see a null TrackGenerator, and the bundle
        // is released.
        if (go == null)
        {
            Debug.LogError(String.Format("CDNAssetInfo - OnAssetLoaded, go is null"));
            IsLoadingFinished = true;
            bundleInfo.UnloadBundle();
            return;
        }

        TrackGenerator  = go.GetComponent<TrackGenerator>();
        if (TrackGenerator  == null) 
        {
            Debug.LogError(String.Format("CDNAssetInfo - OnAssetLoaded : {0}, go is valid : {1} but asset component not found : TrackGenerator",go.name, go));
        }

        IsLoadingFinished = true;
        bundleInfo.UnloadBundle();
    }

    public void OnAssetLoadFailed(BundleInfo bundleInfo, BundleInfo.ErrorCode errorCode, string error, System.Object customData)
    {
        // Failure sets only the flag, with no log, leaving TrackGenerator null as Init left it.
        IsLoadingFinished = true;
    }
}
