/*
 * Loads one bundle by name and exposes the PathComponent found on its prefab. Callers run Init,
 * poll IsLoadingFinished, then read Path. Path stays null when the load fails or the prefab lacks
 * the component, and the bundle is unloaded once the component has been taken.
 */
using UnityEngine;
using System;

public class CDNLoadingPathInfo : ICDNAssetInterface
{
    public bool IsLoadingFinished;
    public PathComponent Path;

    string _assetName;
    public String AssetName { get{ return _assetName;}}
    public String GameObjectName { get{ return _assetName;}}

    public void Reset()

    {
        Path = null;
        IsLoadingFinished = false;
        // Init does not register this object, so in that case Unregister only logs in verbose mode
        // and returns.
        ManagerSingleton<CDNBundleManager>.Instance.Unregister(this);
    }

	public void Init(string assetName)
    {
        _assetName = assetName;        
        IsLoadingFinished = false;
        Path = null;

        UnityService<BundleDownloadManager>.Instance.LoadBundleAndDependencies(AssetName, false, OnAssetLoaded, OnAssetLoadFailed);
	}


	public void OnAssetLoaded(BundleInfo bundleInfo, System.Object customData)
	{	        
		GameObject go      = bundleInfo.Asset as GameObject;
		// Without a GameObject, pollers stop waiting and see a null Path, and the bundle is released.
		if (go == null)
        {
			Debug.LogError(String.Format("CDNAssetInfo - OnAssetLoaded, go is null"));
			IsLoadingFinished = true;
			bundleInfo.UnloadBundle();
			return;
		}

		Path = go.GetComponent<PathComponent>();
		if (Path == null) 
        {
			Debug.LogError(String.Format("CDNAssetInfo - OnAssetLoaded : {0}, go is valid : {1} but asset component not found : PathComponent",go.name, go));
		}
        
        IsLoadingFinished = true;
        bundleInfo.UnloadBundle();
	}

	public void OnAssetLoadFailed(BundleInfo bundleInfo, BundleInfo.ErrorCode errorCode, string error, System.Object customData)
	{
        Debug.LogError(errorCode + " | " + error);
        // Failure only ends the wait; Path stays null, as Init left it.
        IsLoadingFinished = true;
	}
}
