/*
 * Loads one bundle by name and keeps it loaded, exposing its asset and whether it was a scene
 * bundle. Callers poll IsLoadingFinished after Init. Reset clears the results and unloads the
 * bundle this object kept.
 */
using UnityEngine;
using System;

public class CDNSceneInfo : ICDNAssetInterface
{
    public bool IsLoadingFinished;
    public bool IsSceneLoaded;

    string _assetName;
    public String AssetName { get{ return _assetName;}}
    public String GameObjectName { get{ return _assetName;}}

    public UnityEngine.Object Asset;
    /// <summary>
    /// Kept so that Reset can unload the bundle later; unlike the other loaders, OnAssetLoaded does
    /// not unload it.
    /// </summary>
    BundleInfo _bundleInfo;

    public void Reset()
    {
        IsSceneLoaded     = false;
        IsLoadingFinished = false;
        Asset             = null;

        if (_bundleInfo != null)
            _bundleInfo.UnloadBundle();
    }

    public void Init(string assetName)
    {
        _assetName        = assetName;        
        IsLoadingFinished = false;
        IsSceneLoaded     = false;

        UnityService<BundleDownloadManager>.Instance.LoadBundleAndDependencies(AssetName, false, OnAssetLoaded, OnAssetLoadFailed);
    }

    public void OnAssetLoaded(BundleInfo bundleInfo, System.Object customData)
    {      
        IsSceneLoaded = bundleInfo.BundleType == BundleInfo.BundleTypes.Scene;
        Asset = bundleInfo.Asset;
        IsLoadingFinished = true;
        _bundleInfo = bundleInfo;
    }

    public void OnAssetLoadFailed(BundleInfo bundleInfo, BundleInfo.ErrorCode errorCode, string error, System.Object customData)
    {
        // A failed load finishes with no asset and IsSceneLoaded false.
        IsSceneLoaded = false;
        IsLoadingFinished = true;
    }
}
