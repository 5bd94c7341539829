/*
 * Base component for an object whose asset can be replaced by one loaded from a downloaded bundle.
 * Awake registers it with CDNBundleManager, which later loads the bundle named by AssetName and
 * calls OnAssetLoaded or OnAssetLoadFailed; OnDestroy unregisters it. Subclasses supply OwnType,
 * AssetName and the load, unload and comparison hooks. This class checks the loaded object, picks
 * out the part matching OwnType and swaps it in.
 */
using UnityEngine;
using System;

[AddComponentMenu("NGUI/UI/CDNAssetInfo")]
public class CDNAssetInfo : MonoBehaviour, ICDNAssetInterface 
{
	/// <summary>
	/// Prevents a second registration, and lets OnDestroy skip Unregister when Awake never
	/// registered.
	/// </summary>
	bool BundleRegistered;
	bool _isLoaded;

    /// <summary>
    /// Indicates if the asset is still loading (neither succeeded nor failed yet).
    /// </summary>
    public bool IsLoading
    {
        get { return !_isLoaded; }
        set { _isLoaded = !value; }
    }

    /// <summary>
    /// Subclasses overriding Awake must call base.Awake, or the component never joins the manager's
    /// load list. AssetName must already work at this point, because Register compares it with
    /// every registered asset to reject duplicates.
    /// </summary>
    protected virtual void Awake()
    {
        _isLoaded = false;
        if (!BundleRegistered)
        {
            ManagerSingleton<CDNBundleManager>.Instance.Register(this);
            BundleRegistered = true;
        }
    }

    protected virtual void Start()
    {

    }

    protected virtual void OnEnable()
    {
    }

	public void OnDestroy()
	{		
        // The manager may already be destroyed, so its validity is checked before Unregister is
        // called.
        if (BundleRegistered && ManagerSingleton<CDNBundleManager>.IsValid())
		{
			BundleRegistered = false;
			ManagerSingleton<CDNBundleManager>.Instance.Unregister(this);
		}
    }

    public string GameObjectName
    {
        get { return gameObject.name; }
        private set { }
    }

    public virtual String AssetName { get {return null; } }

    protected virtual Type OwnType { get { return null; } }

    public virtual void LoadCurrentAsset(UnityEngine.Object newAsset)
    { }

    public virtual void UnloadCurrentAsset()
    { }
    
    protected virtual void LoadFailed()
    { }

    protected virtual bool IsNewAsset(UnityEngine.Object newAsset)
    {
        return true;
    }

    public virtual void OnAssetLoaded(BundleInfo bundleInfo, object customData)
    {
        // Loading counts as over as soon as a result arrives, even when the checks below reject
        // it.
        _isLoaded = true;
        DebugLogCDNAssetInfo(string.Format("OnAssetLoaded - bundleInfo.Name : {0} - GameObjectName : {1}", bundleInfo.Name, GameObjectName));
        if (bundleInfo.Asset == null)
        {
            Debug.LogError(String.Format("CDNAssetInfo - OnAssetLoaded GameObjectName ({0}), but bundleInfo.Asset is null", GameObjectName));
            bundleInfo.UnloadBundle();
            return;
        }

        UnityEngine.Object newAsset = null;
        switch (bundleInfo.BundleType)
        {
            case BundleInfo.BundleTypes.Prefab:
                GameObject go      = bundleInfo.Asset as GameObject;
                if (go == null)
                {
                    Debug.LogError(String.Format("CDNAssetInfo - OnAssetLoaded GameObjectName({0}), go is null : {1}",GameObjectName, go));
                    bundleInfo.UnloadBundle();
                    return;
                }

                // Prefab bundles carry a GameObject, and the component of OwnType on it becomes
                // the new asset: with OwnType MeshRenderer, the bundled prefab's MeshRenderer is
                // passed on.
                newAsset = go.GetComponent(OwnType);
                if (newAsset == null)
                {
                    Debug.LogError(String.Format("CDNAssetInfo - OnAssetLoaded : {0}, go is valid : {1} but asset component not found {2}",GameObjectName ,go, OwnType));
                    bundleInfo.UnloadBundle();
                    return;
                }

                break;

            case BundleInfo.BundleTypes.Texture2D:
                // A bare Texture2D bundle is only accepted when the subclass works on Texture2D;
                // otherwise the current asset is kept.
                if (OwnType == typeof(Texture2D))
                {
                    newAsset = bundleInfo.Asset;
                }
                else
                {
                    Debug.LogError(String.Format("CDNAssetInfo - OnAssetLoaded : trying to load a texture2d, but T is {0}", OwnType));
                    bundleInfo.UnloadBundle();
                    return;
                }
                break;
        }

        // Bundle types other than Prefab and Texture2D leave newAsset null and still reach this
        // check. By default IsNewAsset accepts everything, so the current asset is unloaded before
        // the new one is applied.
        if (IsNewAsset(newAsset))
        {
            UnloadCurrentAsset();
            LoadCurrentAsset(newAsset);
        }

        // The early returns above unload the bundle too.
        bundleInfo.UnloadBundle();
    }

    public virtual void OnAssetLoadFailed(BundleInfo bundleInfo, BundleInfo.ErrorCode errorCode, string error, object customData)
    {
        // A failed load also clears IsLoading so waiters stop; LoadFailed lets subclasses react.
        _isLoaded = true;
        DebugLogCDNAssetInfo(string.Format("OnAtlasLoadFailed - {0} - error : {1}", bundleInfo, error));
        LoadFailed();
    }

    public static void DebugLogCDNAssetInfo(string message)
	{
        if (BundleConfig.Instance.IsVerbose)
            Debug.Log(string.Format("CDNAssetInfo - {0}", message));
	}
}
