/*
 * Persistent singleton that feeds downloaded bundles into the local bundle library and loads them
 * for registered asset holders and atlas prefabs. Files reported by AmpsWrapper are parsed into
 * name, tags and version and added to the library, which is saved when the global download ends.
 * ReloadBundles walks every registered ICDNAssetInterface and then the current scene's atlas list,
 * waiting for each load's callback, and finally sets IsBundleLoadingFinished. The _requested list
 * links each waiting coroutine to the callbacks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;

public class CDNBundleManager : ManagerSingleton<CDNBundleManager>
{
    public bool IsLoaded = false;
    /// <summary>
    /// False while a ReloadBundles pass runs; true once every asset and atlas in that pass has been
    /// handled.
    /// </summary>
    public bool IsBundleLoadingFinished;
    /// <summary>
    /// Atlas prefab names used by the last atlas pass; OnDestroy walks them again to call Restore.
    /// </summary>
    List<String> _atlasNames = new List<String>();
    List<ICDNAssetInterface> _assetsInfos = new List<ICDNAssetInterface>();
    /// <summary>
    /// Asset names with a load in flight. An entry is added when a load starts,
    /// LoadBundleAndDependencies waits while its name is listed, and the callbacks remove it.
    /// </summary>
    List<String> _requested = new List<String>();

    /// <summary>
    /// Entry point for a loading pass; clearing the flag first lets callers wait on
    /// IsBundleLoadingFinished.
    /// </summary>
    public void ReloadBundles()
    {
        IsBundleLoadingFinished = false;
        StartCoroutine(StartAssetsLoading());
    }

    void Start()
    {
        UnityService<BundleDownloadManager>.Instantiate();
        UnityService<BundleLibrary>.Instantiate();

        StartCoroutine(LoadBundles());
    }

    public IEnumerator LoadBundles()
    {
        while (!UnityService<BundleLibrary>.Instance.LocalBundleDictionaryLoaded)
        {
            yield return null;
        }

        IsLoaded = true;
    }

    public void Initialize() { }

    protected override void Init()
    {
        base.Init();
        ManagerSingletonPlugins<AmpsWrapper>.Instance.BundleFileReceivedEvent += DownloadedBundleFileReceived;
        ManagerSingletonPlugins<AmpsWrapper>.Instance.GlobalDownloadDidFinishEvent += GlobalDownloadDidFinishEvent;
        // Keeping the GameObject across scene loads keeps these subscriptions and the registered
        // list alive.
        DontDestroyOnLoad(this.gameObject);
    }

    void OnDestroy()
    {
        foreach (string atlasName in _atlasNames)
        {
            GameObject go      = Resources.Load(atlasName) as GameObject;
            if (go == null)
                continue;
            CDNAtlasRef atlasRef = go.GetComponent<CDNAtlasRef>();
            atlasRef.Restore();
        }
    }

    void GlobalDownloadDidFinishEvent()
    {
        IsLoaded = true;

        // The library's local dictionary is saved once all files are in, and then audio source
        // references are refreshed.
        UnityService<BundleLibrary>.Instance.SaveLocalDictionary();
        ManagerSingleton<AudioManager>.Instance.AudioRootNode.TraverseUpdateAudioSourceRefs();
    }

    void DownloadedBundleFileReceived(string fileName, string filePath)
    {
		string extension = Path.GetExtension(filePath);
        // Take a file path ending /Foo_hd.3.unity3d, with fileName Foo and an underscore as the
        // tags character. The extension is .unity3d, so the path without it ends Foo_hd.3. The
        // version is the text after the last dot, 3, and the tags run from just after Foo_ up to
        // that dot, giving hd.
        string pathWithoutExtension = filePath.Remove(filePath.LastIndexOf(extension));

        //check the version from the end
        int versionDotIndex = pathWithoutExtension.LastIndexOf(".") + 1;
        string version = pathWithoutExtension.Substring(versionDotIndex, pathWithoutExtension.Length - versionDotIndex);

        int versionNumber = 0;
        // A name whose last dotted part is not an integer is rejected and never added to the
        // library.
        if (!int.TryParse(version, out versionNumber))
        {

            Debug.LogError("File version invalid : " + version + " (" + pathWithoutExtension + ") - " + filePath);
			return;
        }

        //we have the version now retrieve the tags
        int tagsIndex = pathWithoutExtension.LastIndexOf(fileName + BundleConfig.Instance.TagsDetectionCharacter) + fileName.Length + 1;

        string tags = null;
        // LastIndexOf returning -1 leaves the name's length here, which means no tags were found.
        if (tagsIndex != fileName.Length)
        {
            // versionDotIndex points just past the version dot, so subtracting 1 more leaves the
            // dot out of the tags.
            tags = pathWithoutExtension.Substring(tagsIndex, versionDotIndex - tagsIndex - 1);
        }

        // Parsing uses the raw path; only the stored path has the local file URL prefix removed.
        filePath = filePath.Replace("file://localhost", string.Empty);

        List<string> listDependencies = new List<string>();

        //Checking the dependencies :
        if (fileName.Contains("PF_TC_") || fileName.Equals("ToxicityChallenge_GameplaySetup"))
        {
            // Bundles whose name contains PF_TC_, and the gameplay setup bundle, list the shared
            // texture bundle as a dependency so that it loads with them.
            listDependencies.Add("DEP_TC_Textures");
        }

        UnityService<BundleLibrary>.Instance.AddLocalBundleInfo(fileName, tags, filePath, BundleInfo.BundleTypes.NotAvailable, versionNumber, null, listDependencies, true);
    }

    void OnAssetLoaded(BundleInfo bundleInfo, object customData)
    {
        // customData is the ICDNAssetInterface given to the download manager when the load
        // started, so the holder handles the result before the list entry is cleared.
        ICDNAssetInterface cdnAssetInterface = customData as ICDNAssetInterface;
        if (cdnAssetInterface != null)
        {
            cdnAssetInterface.OnAssetLoaded(bundleInfo, customData);
        }

        // Removing the ID ends the wait in LoadBundleAndDependencies only when the bundle ID
        // matches the asset name that was listed.
        _requested.Remove(bundleInfo.ID);

        bundleInfo.UnloadBundle();
    }

    void OnAssetLoadFailed(BundleInfo bundleInfo, BundleInfo.ErrorCode errorCode, string error, object customData)
    {
        // The entry to remove comes from the bundle ID. When no bundle info came back it comes
        // from the holder's AssetName, or else from customData if that is a string.
        string errorInfo = bundleInfo != null ? bundleInfo.ID : "Unknown bundle ID"; ;
        ICDNAssetInterface cdnAssetInterface = customData as ICDNAssetInterface;
        if (cdnAssetInterface != null)
        {
            cdnAssetInterface.OnAssetLoadFailed(bundleInfo, errorCode, error, customData);
            if (bundleInfo == null)
            {
                errorInfo = cdnAssetInterface.AssetName;
            }
        }
        else if(customData is string)
        {
            errorInfo = customData as string;
        }

        _requested.Remove(errorInfo);

        if (bundleInfo != null)
        {
            bundleInfo.UnloadBundle();
        }
    }

    CDNAtlasConfig.PerSceneConfig GetSceneConfig()
    {
        // SceneConfigs entries are matched against the loaded level name. The first match wins,
        // and null means the default list is used.
        foreach (CDNAtlasConfig.PerSceneConfig config in CDNAtlasConfig.Instance.SceneConfigs)
        {
            if (config.Scene == Application.loadedLevelName)
            {
                return config;
            }
        }
        return null;
    }

    IEnumerator StartLoadingAtlasRefs()
    {
        string names = "\n";

        CDNAtlasConfig.PerSceneConfig config = GetSceneConfig();
        if(config == null)
        {
            _atlasNames = CDNAtlasConfig.Instance.AtlasNames;
            foreach (String atlasRefPath in _atlasNames)
            {
                names += atlasRefPath + "\n";

                // Each atlas is loaded to completion by stepping its enumerator here, which passes
                // its yields up to the running coroutine.
                IEnumerator enumerator = LoadAtlas(atlasRefPath);
                while (enumerator.MoveNext())
                {
                    yield return enumerator.Current;
                }
            }
        }
        else
        {
            _atlasNames = config.AtlasNames;
            foreach (String atlasRefPath in config.AtlasNames)
            {
                names += atlasRefPath + "\n";

                IEnumerator enumerator = LoadAtlas(atlasRefPath);
                while (enumerator.MoveNext())
                {
                    yield return enumerator.Current;
                }
            }
        }

        
        if (BundleConfig.Instance.IsVerbose)
            Debug.LogWarning("CDNBundleManager loaded atlases: " + names);
    }

    IEnumerator LoadAtlas(string atlas)
    {
        // Atlas names are Resources paths to prefabs that carry a CDNAtlasRef; the bundle looked
        // up is the one named after that prefab.
        GameObject go = Resources.Load(atlas) as GameObject;

        if (go == null)
            yield break;

        CDNAtlasRef atlasRef = go.GetComponent<CDNAtlasRef>();

        // In the check below, && binds tighter than ||. The load is skipped when no bundle info
        // exists, or when the bundle carries the retina tag but the current display is not retina.
        BundleInfo bundleInfo = UnityService<BundleLibrary>.Instance.GetBundleInfo(atlasRef.AtlasName, true);

        // if bundle does not exist, we don't try to load bundle.
        if (bundleInfo == null || bundleInfo.LocalTags.Contains(BundleConfig.Instance.RetinaTag) && !BundleConfig.Instance.CurrentRetinaDisplay)
        {
            yield break;
        }

        IEnumerator enumerator = LoadBundleAndDependencies(atlasRef);
        while (enumerator.MoveNext())
        {
            yield return enumerator.Current;
        }
    }

    IEnumerator LoadBundleAndDependencies(ICDNAssetInterface cdnAssetInterface)
    {
        while (!UnityService<BundleLibrary>.Instance.LocalBundleDictionaryLoaded)
        {
            yield return null;
        }

        // A name already listed is not requested again, and the second caller returns without
        // waiting.
        if (!_requested.Contains(cdnAssetInterface.AssetName))
        {
            _requested.Add(cdnAssetInterface.AssetName);
            UnityService<BundleDownloadManager>.Instance.LoadBundleAndDependencies(cdnAssetInterface.AssetName, false, OnAssetLoaded, OnAssetLoadFailed, cdnAssetInterface);

            while (_requested.Contains(cdnAssetInterface.AssetName))
                yield return null;
        }
    }

    IEnumerator StartAssetsLoading()
    {
        // Assets are loaded one after another; each one finishes before the next is requested.
        // A copy is walked, as assets register and unregister while it waits.
        foreach (ICDNAssetInterface assetInfo in _assetsInfos.ToArray())
        {
            IEnumerator enumerator = LoadBundleAndDependencies(assetInfo);
            while (enumerator.MoveNext())
                yield return null;
        }

        // Atlas prefabs are loaded only after every registered asset has been handled.
        IEnumerator loadingAtlasRefs = StartLoadingAtlasRefs();

        while (loadingAtlasRefs.MoveNext())
            yield return null;

        IsBundleLoadingFinished = true;	

		// Once the flag is set, assets that are no longer referenced are released and a garbage
		// collection is run.
		Resources.UnloadUnusedAssets();
		GC.Collect();
	}

    public void Register(ICDNAssetInterface assetInfo)
    {
        // Duplicates are detected by AssetName, so two components naming the same asset cannot
        // both register; the later one is refused with an error.
        if (_assetsInfos.Exists(p => p.AssetName == assetInfo.AssetName))
        {
            Debug.LogError(String.Format("CDNBundleManager - Register - You registered CDNAssetInfo {0} twice", assetInfo.GameObjectName));
            return;
        }
        _assetsInfos.Add(assetInfo);
    }

    public void Unregister(ICDNAssetInterface assetInfo)
    {
        // Unlike Register, this compares by reference, and an object that is not listed only
        // produces a log in verbose mode.
        if (!_assetsInfos.Exists(p => (p == assetInfo)))
        {
            if (BundleConfig.Instance.IsVerbose)
                Debug.LogError(String.Format("CDNBundleManager - CDNAssetInfo {0} unregistered twice", assetInfo.GameObjectName));
            return;
        }

        _assetsInfos.Remove(assetInfo);
    }

	public void StartLoadBundleAndDependenciesRoutine(String assetName, BundleInfo.OnBundleLoadSucceededDelegate onSucceed, BundleInfo.OnBundleLoadFailedDelegate onFailed)
    {
        StartCoroutine(LoadBundleAndDependenciesRoutine(assetName, onSucceed, onFailed));
    }

    /// <summary>
    /// Unlike the private overload, this neither records the name in _requested nor waits for a
    /// result; the given callbacks receive it directly.
    /// </summary>
    public IEnumerator LoadBundleAndDependenciesRoutine(String assetName, BundleInfo.OnBundleLoadSucceededDelegate onSucceed, BundleInfo.OnBundleLoadFailedDelegate onFailed)
    {
        while (!UnityService<BundleLibrary>.Instance.LocalBundleDictionaryLoaded)
        {
            yield return null;
        }

        UnityService<BundleDownloadManager>.Instance.LoadBundleAndDependencies(assetName, false, onSucceed, onFailed);
    }

    /// <summary>
    /// Calls to this method are removed at compile time unless DEBUG_AMPS is defined.
    /// </summary>
    [System.Diagnostics.Conditional("DEBUG_AMPS")]
    public static void DebugLog(string message)
    {
        if (BundleConfig.Instance.IsVerbose)
            Debug.Log("CDNBundleManager " + message);
    }
}
