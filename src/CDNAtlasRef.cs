using System;
using UnityEngine;

/// <summary>
/// Sits on an NGUI atlas prefab and swaps its replacement atlas for one from a bundle.
/// </summary>
[AddComponentMenu("NGUI/UI/CDNAtlasRef")]
public class CDNAtlasRef : MonoBehaviour, ICDNAssetInterface 
{
    UIAtlas atlasSrc;

    public string  AtlasName   { get { return this.gameObject.name ; } private set { } }
    public UIAtlas Atlas
    {
        get
        {
            return this.gameObject.GetComponent<UIAtlas>();
        }
        private set
        {
            ;
        }
    }


    public string AssetName { get { return AtlasName; } }

    public string GameObjectName { get { return this.gameObject.name; } }

    /// <summary>
    ///     Called when the asset has been loaded.
    /// </summary>
    /// <param name='bundleInfo'>
    ///     The bundle infos loaded (to access the Asset object from disk, and the cached object if needed.
    ///     /!\ DO NOT KEEP A REFERENCE ON THAT OBJECT /!\ ONLY ACCESS IT HERE ! CALL bundleInfo.UnloadBundle() AT THE END.
    /// </param>
    /// <param name='customData'>The custom data you may have passed in LoadXXX().</param>
    public void OnAssetLoaded(BundleInfo bundleInfo, object customData)
    {
        DebugLogCDNAtlasRef(string.Format("OnAtlasLoaded - bundleInfo.Name : {0} - atlasName : {1}", bundleInfo.Name, AtlasName));
        if (bundleInfo.Asset == null)
        {
            Debug.LogError(String.Format("CDNAtlas - OnAtlasLoaded asset name ({0}), but bundleInfo.Asset is null", AtlasName));
            bundleInfo.UnloadBundle();
            return;
        }

        GameObject go      = bundleInfo.Asset as GameObject;
        if (go == null)
        {
            Debug.LogError(String.Format("CDNAtlas - OnAtlasLoaded asset name ({0}), go is null : {1}",AtlasName, go));
            bundleInfo.UnloadBundle();
            return;
        }

        UIAtlas atlasSrc = go.GetComponent<UIAtlas>();
        if (atlasSrc == null)
        {
            Debug.LogError(String.Format("CDNAtlas - OnAtlasLoaded : {0}, go is valid : {1} but atlas component not found",AtlasName ,go));
            bundleInfo.UnloadBundle();
            return;
        }

        // we don't want to set it if newly loaded atlas is the same as the current
        if (Atlas != null && (Atlas.replacement == null || atlasSrc.spriteMaterial.mainTexture.name != Atlas.replacement.spriteMaterial.mainTexture.name))
        {
            Atlas.replacement = atlasSrc;
        }
        bundleInfo.UnloadBundle();
    }

    /// <summary>
    ///     Called when the asset loading has failed.
    /// </summary>
    /// <param name='bundleInfo'>
    ///     The bundle infos loaded (to access the cached object info if needed).
    /// </param>
    /// <param name='customData'>The custom data you may have passed in LoadXXX().</param>
    public void OnAssetLoadFailed(BundleInfo bundleInfo, BundleInfo.ErrorCode errorCode, string error, object customData)
    {
        DebugLogCDNAtlasRef(string.Format("OnAtlasLoadFailed - {0} - error : {1}", bundleInfo, error));
    }

    public void Restore()
    {
    }

    public static void DebugLogCDNAtlasRef(string message)
	{
        if (BundleConfig.Instance.IsVerbose)
            Debug.Log(string.Format("CDNAtlasRef {0}", message));
	}
}
