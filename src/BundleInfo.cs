/*
 * Tracks one asset bundle: its cached (local) and server (remote) metadata, where its file lives,
 * and the loading of its asset, with callbacks for whoever asked for it. The constructor calls
 * SetInfos, which splits the path, picks the cache location and settles the type; SetInfos can be
 * called again to refresh these. Callers queue callbacks with AddLoadingRequest, then run
 * LoadFromLocal or Download as a coroutine. Both first poll LoadDependencies until every
 * dependency is loaded, then go through DownloadURL and GetAssetFromAssetBundle. _www,
 * _unityAssetBundle, _unityAsset and _isLoading are shared across these steps, and the queued
 * requests are cleared once success or failure has been dispatched.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;

public class BundleInfo
{
	/// <summary>
	/// Signatures of the callbacks held in LoadingRequest; they are invoked with the CustomData
	/// that was given to AddLoadingRequest.
	/// </summary>
	public delegate void OnBundleLoadSucceededDelegate(BundleInfo bundleInfo, object customData);
	public delegate void OnBundleLoadFailedDelegate(BundleInfo bundleInfo, ErrorCode errorCode, string error, object customData);

	/// <summary>
	/// NotAvailable is 0 and doubles as "not set": SetInfos replaces it with the type inferred from
	/// the file extension.
	/// </summary>
	public enum BundleTypes
	{
		NotAvailable = 0,
		Prefab,
		Scene,
		Texture2D,
		Audio,
		Tracker,
		Mesh,
		Material
	}

	public enum ErrorCode
	{
		BundleNameDoesNotExist,
		CannotFindBundleLocally,
		WWWError,
		BundleLoadError
	}

	/// <summary>
	/// One queued caller. LoadBundle asks that the main asset be pulled out of the AssetBundle (see
	/// CanLoadBundle); the callbacks fire once and the request is then discarded.
	/// </summary>
	private struct LoadingRequest
	{
		public OnBundleLoadSucceededDelegate OnSuccess;
		public OnBundleLoadFailedDelegate OnFailure;
		public object CustomData;
		public bool LoadBundle;
	}

	private string _id;
	private string _tag;
	private string _name;

	private string _bundlePath;
	private string _bundleExtension;
	private BundleTypes _bundleType;

	/// <summary>
	/// The local fields describe the cached copy on this device, and the remote fields below
	/// describe the server copy. CommitRemoteToLocal copies the remote set over the local one.
	/// </summary>
	private int _localVersion;
	private long _localSize;
	private List<string> _localDependencies = new List<string>();
	private List<string> _localTags = new List<string>();

	private bool _hasLocalBundle;
	private bool _hasBundleProvider;
	/// <summary>
	/// Null when initial bundles ship in a Resources folder, because those are read with
	/// Resources.Load rather than from a file.
	/// </summary>
	private string _localCachePath;
	private bool _isDirectPath;
	private bool _isInitialBundle;
	private DateTime _lastUsedUTC;

	private AssetBundle _unityAssetBundle;
	private UnityEngine.Object _unityAsset;
	private WWW _www;
	private bool _isLoading = false;

	private int _remoteVersion;
	private long _remoteSize;
	private List<string> _remoteDependencies = new List<string>();
	private List<string> _remoteTags = new List<string>();
	private int _downloadFailures;

	/// <summary>
	/// Filled by AddLoadingRequest and emptied by CallSuccessDelegates or CallFailureDelegates.
	/// </summary>
	List<LoadingRequest> _loadRequests = new List<LoadingRequest>(); // until asset is loaded (i.e asset is downloaded)
	private static Dictionary<string, int> cachedTagStrings;

	public BundleInfo(string id, string tag, string bundlePath, BundleTypes bundleType, bool directPath, bool isInitialBundle, bool local, 
		int version, long size, DateTime lastUsedUTC, List<string> tags, List<string> dependencies)
	{
		_id = id;
		_tag = tag;
		// Name is the ID, plus the configured separator and the tag when a tag is given; for
		// example, id "hero" with tag "hd" gives "hero", the separator, then "hd".
		_name = id;
		if (!string.IsNullOrEmpty(tag))
			_name += BundleConfig.Instance.TagsDetectionCharacter + tag;

		SetInfos(bundlePath, bundleType, directPath, isInitialBundle, local, version, size, lastUsedUTC, tags, dependencies);
	}

	internal void SetInfos(string bundlePath, BundleTypes bundleType, bool isDirectPath, bool isInitialBundle, bool local,
		int version, long size, DateTime lastUsedUTC, List<string> tags, List<string> dependencies)
	{
		// Splits at the last dot, so "levels/intro.unity3d" gives _bundlePath "levels/intro" and
		// _bundleExtension ".unity3d". This must happen first, because the cache paths below are
		// built from BundlePath and BundleExtension.
		int lastDot = bundlePath.LastIndexOf('.');
		if (lastDot != -1)
		{
			_bundlePath = bundlePath.Substring(0, lastDot);
			_bundleExtension = Path.GetExtension(bundlePath);
		}
		else
		{
			_bundlePath = bundlePath;
			_bundleExtension = string.Empty;
		}
		_bundleType = bundleType;

		// A direct path is used as given, including its extension. Initial bundles live in
		// Resources (null path) or under RuntimeInitialBundlesPath, and every other bundle lives
		// under persistentDataPath in BundlesCacheFolder.
		if (isDirectPath)
		{
			_localCachePath = bundlePath;
		}
		else
		{
			if (isInitialBundle)
			{
				if (BundleConfig.Instance.InitialBundlesAreInResourcesFolder)
				{
					_localCachePath = null;
				}
				else
				{
					_localCachePath = BundleTools.GetBundleDirectory().FullName + "/" + BundleConfig.Instance.RuntimeInitialBundlesPath + "/" 
						+ BundlePath + BundleExtension;
				}
			}
			else
			{
				_localCachePath = UnityEngine.Application.persistentDataPath + "/" + BundleConfig.Instance.BundlesCacheFolder + "/"
					 + BundlePath + BundleExtension;
			}
		}

		// The local flag decides whether this metadata fills the local set or the remote set.
		// _isDirectPath and _isInitialBundle are only assigned for local data.
		if (local)
		{
			_hasLocalBundle = true;
			_lastUsedUTC = lastUsedUTC;
			_isDirectPath = isDirectPath;
			_isInitialBundle = isInitialBundle;
			_localTags = tags;
			_localDependencies = dependencies;
			_localSize = size;
			_localVersion = version;

			// Resources-folder initial bundles have no file on disk, so the existence checks are
			// skipped for them.
			if (!_isInitialBundle || !BundleConfig.Instance.InitialBundlesAreInResourcesFolder)
			{
				// When the expected file is missing, the bundle provider is asked for a path
				// instead. The second check below then validates whichever path won.
				if (!File.Exists(LocalCachePath) && BundleLibrary.BundleProvider != null)
				{
					_localCachePath = BundleLibrary.BundleProvider.GetPath(bundlePath);
					_hasBundleProvider = true;
				}

				// With no file found by either route, the bundle is treated as not cached: the
				// local flags, size and version are reset.
				if (!File.Exists(LocalCachePath))
				{
					if (BundleConfig.Instance.IsVerbose)
					{
						Debug.Log("Could not find cached asset at: " + LocalCachePath);
					}
					_hasLocalBundle = false;
					_hasBundleProvider = false;
					_localSize = 0;
					_localVersion = 0;
				}
				else
				{
					// A size of 0 means the size is unknown, so it is read from the file.
					if (_localSize == 0)
					{
						_localSize = (new FileInfo(LocalCachePath)).Length;
					}
				}
			}
		}
		else
		{
			_remoteTags = tags;
			_remoteDependencies = dependencies;
			_remoteSize = size;
			_remoteVersion = version;
		}

		// custom extensions for custom types
		bool isBundle = false;
		string unusedString = string.Empty;
		// Example: ".png" gives Texture2D with isBundle false, while ".tx2d" gives Texture2D with
		// isBundle true. The out bundleExtension is not needed here.
		BundleTypes customBundleType = GetTypeFromExtension(_bundleExtension, out isBundle, out unusedString);
		if (_bundleType == BundleTypes.NotAvailable) // if not set, use custom extension type
			_bundleType = customBundleType;

		// A non-initial bundle whose extension is a raw source format cannot be loaded as an
		// AssetBundle, so its type is cleared. The exception is a provider that does not use
		// normal bundles. For example, "icon.png" with no provider ends up as NotAvailable.
		if (!_isInitialBundle && !isBundle)
		{
			if (!HasBundleProvider || BundleLibrary.BundleProvider.IsNormalBundles)
			{
				_bundleType = BundleTypes.NotAvailable;
			}
		}
	}

	/// <summary>
	/// Maps a lowercased extension to a type. The packaged extensions (.unity3d, .bundle, .tx2d,
	/// .audio, .tracker, .mesh, .material) report isBundle true. Source extensions map to the same
	/// type with isBundle false and give the packaged extension they correspond to. For example,
	/// "PNG" becomes ".png", giving Texture2D, false and ".tx2d". Anything unrecognised, including
	/// an empty string (which becomes "."), gives NotAvailable and ".na".
	/// </summary>
	public static BundleTypes GetTypeFromExtension(string extension, out bool isBundle, out string bundleExtension)
	{
		extension = extension.ToLowerInvariant();
		if (!extension.StartsWith(".")) // if no extension provided this bundle is used directly (mainly for FBX)
			extension = "." + extension;

		switch (extension)
		{
			case ".unity3d":
				isBundle = true;
				bundleExtension = ".unity3d";
				return BundleTypes.Scene;

			case ".unity":
				isBundle = false;
				bundleExtension = ".unity3d";
				return BundleTypes.Scene;

			case ".bundle":
				isBundle = true;
				bundleExtension = ".bundle";
				return BundleTypes.Prefab;

			case ".prefab":
				isBundle = false;
				bundleExtension = ".bundle";
				return BundleTypes.Prefab;

			case ".tx2d":
				isBundle = true;
				bundleExtension = ".tx2d";
				return BundleTypes.Texture2D;

			// prefixes for tx2d
			case ".psd":
			case ".tiff":
			case ".jpg":
			case ".tga":
			case ".png":
			case ".gif":
			case ".bmp":
			case ".iff":
			case ".pict":
				isBundle = false;
				bundleExtension = ".tx2d";
				return BundleTypes.Texture2D;

			case ".audio":
				isBundle = true;
				bundleExtension = ".audio";
				return BundleTypes.Audio;

			// prefixes for audio
			case ".aiff":
			case ".wav":
			case ".mp3":
			case ".ogg":
				isBundle = false;
				bundleExtension = ".audio";
				return BundleTypes.Audio;

			case ".tracker":
				isBundle = true;
				bundleExtension = ".tracker";
				return BundleTypes.Tracker;

			// prefixes for tracker (.tracker)
			case ".xm":
			case ".mod":
			case ".it":
			case ".s3m":
				isBundle = false;
				bundleExtension = ".tracker";
				return BundleTypes.Tracker;

			case ".mesh":
				isBundle = true;
				bundleExtension = ".mesh";
				return BundleTypes.Mesh;

			// prefixes for mesh (.mesh)
			case ".fbx":
			case ".dae":
			case ".3ds":
			case ".dxf":
			case ".obj":
			case ".ma":
			case ".mb":
			case ".c4d":
			case ".max":
			case ".jas":
			case ".lxo":
			case ".blend":
				isBundle = false;
				bundleExtension = ".mesh";
				return BundleTypes.Mesh;

			case ".material":
				isBundle = true;
				bundleExtension = ".material";
				return BundleTypes.Material;

			case ".mat":
				isBundle = false;
				bundleExtension = ".material";
				return BundleTypes.Material;

			default:
				isBundle = false;
				bundleExtension = ".na";
				return BundleTypes.NotAvailable;
		}
	}

	public string ID { get { return _id; } }
	public string Tag { get { return _tag; } }
	public string Name { get { return _name; } }

	/// <summary>
	/// Bundle path without extension
	/// </summary>
	public string BundlePath { get { return _bundlePath; } }
	/// <summary>
	/// The extension e.X: ".unity3d" or ".tx2d""
	/// </summary>
	public string BundleExtension { get { return _bundleExtension; } }

	public BundleTypes BundleType { get { return _bundleType; } }

	public UnityEngine.Object Asset { get { return _unityAsset; } set { _unityAsset = value; } }
	public bool HasLocalBundle { get { return _hasLocalBundle; } }
	public bool HasBundleProvider { get { return _hasBundleProvider; } }
	public bool IsDirectPath { get { return _isDirectPath; } }
	public bool IsInitialAsset { get { return _isInitialBundle; } }
	public string LocalCachePath { get { return _localCachePath; } }
	public DateTime LastUsedUTC { get { return _lastUsedUTC; } }

	public int LocalVersion { get { return _localVersion; } internal set { _localVersion = value; } }
	public long LocalSize { get { return _localSize; } set { _localSize = value; } }
	public List<string> LocalDependencies { get { return _localDependencies; } internal set { _localDependencies = value; } }
	public List<string> LocalTags { get { return _localTags; } internal set { _localTags = value; } }

	/// <summary>
	/// A non-scene counts as loaded only once its main asset is extracted. A scene counts as loaded
	/// once its AssetBundle is held, and a provider scene without normal bundles counts as loaded
	/// with nothing held at all.
	/// </summary>
	public bool IsLoaded
	{
		get
		{
			return _unityAsset != null || (BundleType == BundleTypes.Scene && _unityAssetBundle != null) 
				|| (BundleType == BundleTypes.Scene && HasBundleProvider && !BundleLibrary.BundleProvider.IsNormalBundles);
		}
	}

	public bool IsLoading { get { return _isLoading; } }
	/// <summary>
	/// False once DisposeOfWWWData has released the WWW, even after a successful load.
	/// </summary>
	public bool IsDoneLoading { get { return _www != null && _www.isDone; } }

	public int RemoteVersion { get { return _remoteVersion; } set { _remoteVersion = value; } }
	public long RemoteSize { get { return _remoteSize; } set { _remoteSize = value; } }
	public List<string> RemoteDependencies { get { return _remoteDependencies; } internal set { _remoteDependencies = value; } }
	public List<string> RemoteTags { get { return _remoteTags; } internal set { _remoteTags = value; } }

	public int DownloadFailures { get { return _downloadFailures; } }
	/// <summary>
	/// With no active WWW, this reports 1 if loaded and 0 otherwise; during a transfer it reports
	/// the WWW's own progress.
	/// </summary>
	public float DownloadProgress { get { return _www == null ? IsLoaded ? 1f : 0f : _www.progress; } }

	/// <summary>
	/// Wipes the local asset if it was downloaded from a remote source. If asset is in Resources folder, it is kept.
	/// </summary>
	public void WipeLocalAsset()
	{
		WipeLocalAsset(false, false, true);
	}

	/// <summary>
	/// The steps run in order: dependencies are wiped first, then the bundle is unloaded, then the
	/// initial-bundle guard applies, and then the file is deleted. The local state is reset only
	/// when there is no provider, or when the provider's WipeAsset returns true.
	/// </summary>
	public void WipeLocalAsset(bool wipeDependencies, bool deleteEvenInitial, bool unloadAsset)
	{
		if (wipeDependencies)
		{
			foreach (string bundleName in LocalDependencies)
			{
				// Passing this as the excluded bundle means a dependency survives only if some
				// other bundle with a local copy still lists it. The recursion then wipes that
				// dependency's own dependencies the same way.
				BundleInfo info = UnityService<BundleLibrary>.Instance.GetBundleInfo(bundleName, true);
				// make sure no other bundles require this dependency, prevent infinite recursion
				if (info != null && !info.IsADependencyOnALocalBundle(this))
					info.WipeLocalAsset(true, deleteEvenInitial, unloadAsset);
			}
		}

		if (unloadAsset)
		{
			UnloadBundle(true);
		}

		if (IsInitialAsset && !deleteEvenInitial) // cannot delete initial bundles
		{
			return;
		}

		if (!HasBundleProvider && File.Exists(LocalCachePath))
			File.Delete(LocalCachePath);

		if (!HasBundleProvider || BundleLibrary.BundleProvider.WipeAsset(BundlePath))
		{
			_hasLocalBundle = false;
			_localVersion = 0;
			_localSize = 0;
			// A DateTime of zero ticks marks the bundle as never used.
			_lastUsedUTC = new DateTime(0);
		}
	}

	/// <summary>
	/// LoadAll runs at most once per held AssetBundle, because a non-null _unityAsset means
	/// extraction already happened. With no AssetBundle held, this does nothing.
	/// </summary>
	public void LoadBundle()
	{
		if (_unityAssetBundle != null && _unityAsset == null) // null means we've called LoadAll before
		{
			_unityAssetBundle.LoadAll();
			_unityAsset = _unityAssetBundle.mainAsset;
			_lastUsedUTC = DateTime.Now.ToUniversalTime();
		}
	}

	/// <summary>
	/// The asset reference is always dropped. When unloadAllLoadedObjects is true, Unity also
	/// destroys the objects already loaded from the bundle.
	/// </summary>
	public void UnloadBundle(bool unloadAllLoadedObjects = false)
	{
		_unityAsset = null;

		if (_unityAssetBundle != null) // extra check if not done by user
		{
			if (BundleConfig.Instance.IsVerbose)
			{
				Debug.Log("Unloading bundle: " + Name);
			}
			_unityAssetBundle.Unload(unloadAllLoadedObjects);
			_unityAssetBundle = null;
		}
	}

	/// <summary>
	/// Check if another of locally available bundle depends on this bundle, the one being wiped aside.
	/// </summary>
	public bool IsADependencyOnALocalBundle(BundleInfo wipedBundle = null)
	{
		// Scans every bundle in the library's nested dictionaries and matches on Name (ID plus
		// tag). Bundles without a local copy are ignored.
		foreach (KeyValuePair<string, BundleLibrary.BundleDictionary> kvp in UnityService<BundleLibrary>.Instance.BundleInfos)
		{
			foreach (KeyValuePair<string, BundleInfo> kvp2 in kvp.Value)
			{
				if (kvp2.Value != wipedBundle && kvp2.Value.HasLocalBundle && kvp2.Value.LocalDependencies.Contains(Name))
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Does nothing unless the bundle is a loaded scene. Provider scenes are opened by path plus
	/// extension, and any other scene by Name.
	/// </summary>
	public void LoadLevel()
	{
		if (IsLoaded && BundleType == BundleTypes.Scene)
		{
			if (HasBundleProvider && !BundleLibrary.BundleProvider.IsNormalBundles)
			{
				BundleLibrary.BundleProvider.LoadScene(BundlePath + BundleExtension);
				return;
			}

			Application.LoadLevel(Name);
		}
	}

	/// <summary>
	/// Follows the same branching as LoadLevel, but adds the scene to the ones already open.
	/// </summary>
	public void LoadLevelAdditive()
	{
		if (IsLoaded && BundleType == BundleTypes.Scene)
		{
			if (HasBundleProvider && !BundleLibrary.BundleProvider.IsNormalBundles)
			{
				BundleLibrary.BundleProvider.LoadSceneAdditive(BundlePath + BundleExtension);
				return;
			}

			Application.LoadLevelAdditive(Name);
		}
	}

	/// <summary>
	/// The request is kept until the next success or failure dispatch, so it should be queued
	/// before the load coroutine finishes. Its loadBundle flag is read by CanLoadBundle when the
	/// asset is extracted.
	/// </summary>
	public void AddLoadingRequest(OnBundleLoadSucceededDelegate onSuccess, OnBundleLoadFailedDelegate onFailure, object customData, bool loadBundle)
	{
		LoadingRequest loading = new LoadingRequest();
		loading.OnSuccess = onSuccess;
		loading.OnFailure = onFailure;
		loading.CustomData = customData;
		loading.LoadBundle = loadBundle;
		_loadRequests.Add(loading);
	}

	/// <summary>
	/// Check all dependencies if they need to be downloaded
	/// If updateIfAvailable is true, dependencies will be downloaded if they are available on the server with higher version numbers
	/// using a local file is skipped, they are already syncronized only
	/// </summary>
	public IEnumerable<BundleInfo> GetDependenciesToDownload(bool updateIfAvailable, bool localAssetFirst)
	{
		// so we need bundles that doesn't exist yet, or bundles that have higher version numbers
		List<BundleInfo> yielded = new List<BundleInfo>();
		// Iteration is lazy, so nothing is looked up until the result is enumerated. Dependencies
		// that the library cannot find are skipped. For example, if A depends on B and C, both of
		// which depend on D, and none is cached, the order is D, B, C.
		foreach (string dependency in RemoteDependencies)
		{
			BundleInfo assetInfoDependency = UnityService<BundleLibrary>.Instance.GetBundleInfo(dependency, localAssetFirst);
			// Bundles held by a provider are never listed. Sub-dependencies are yielded before the
			// bundle that needs them, so downloading in this order satisfies each bundle's
			// requirements first. A bundle shared by several dependencies is yielded once.
			if (assetInfoDependency != null && !assetInfoDependency.HasBundleProvider && 
				(!assetInfoDependency.HasLocalBundle || (updateIfAvailable && assetInfoDependency.LocalVersion < assetInfoDependency.RemoteVersion)))
			{
				foreach (BundleInfo subDependency in assetInfoDependency.GetDependenciesToDownload(updateIfAvailable, localAssetFirst))
				{
					if (!yielded.Contains(subDependency))
					{
						yielded.Add(subDependency);
						yield return subDependency;
					}
				}
				if (!yielded.Contains(assetInfoDependency))
				{
					yielded.Add(assetInfoDependency);
					yield return assetInfoDependency;
				}
			}
		}
	}

	/// <summary>
	/// Sums RemoteSize over the same list; with D = 100, B = 200 and C = 50 bytes, the result is
	/// 350.
	/// </summary>
	public long GetDependenciesToDownloadSize(bool updateIfAvailable, bool localAssetFirst)
	{
		long needToDownload = 0;
		foreach (BundleInfo dependency in GetDependenciesToDownload(updateIfAvailable, localAssetFirst))
		{
			needToDownload += dependency.RemoteSize;
		}
		return needToDownload;
	}

	/// <summary>
	/// Check how many tags matches the current device. The most important being Retina Display, then Language, then iDevice-Generation, then Resolution. Pr. priority's weight...
	/// </summary>
	public int CalculateBundleTagWeight()
	{
		int bundleWeight = 0;

		string currentLanguage = BundleConfig.Instance.CurrentLanguage.ToString(); // language can't change in app instance
		string currentGeneration = BundleConfig.Instance.CurrentiDeviceGeneration.ToString(); // generation can't change in app instance
		// Builds the resolution as width, delimiter, height, to match resolution tags written in
		// the same form.
		string currentResolution = BundleConfig.Instance.CurrentResolutionWidth.ToString() + BundleTags.kResolutionDelimiter + BundleConfig.Instance.CurrentResolutionHeight.ToString(); // recalculated, because in slow but rare situation can be changed during session

		foreach (string tag in _localTags)
		{
			if (tag == BundleConfig.Instance.RetinaTag)
			{
				if (BundleConfig.Instance.CurrentRetinaDisplay)
				{
					bundleWeight += BundleConfig.Instance.WeightOfRetinaDisplay;
				}
				else
				{
					// if not retina and we are constrained, we don't want this bundle at all
					if (BundleConfig.Instance.CurrentRetinaDisplayConstrained)
						return Int32.MinValue; // so don't want this bundle, ever
				}
			}
			else if (tag == currentLanguage)
			{
				bundleWeight += BundleConfig.Instance.WeightOfLanguage;
			}
			else if (BundleConfig.Instance.CurrentiDeviceGeneration != iDeviceGeneration.None &&
				tag == currentGeneration)
			{
				bundleWeight += BundleConfig.Instance.WeightOfiDeviceGeneration;
			}
			else if (tag == currentResolution)
			{
				bundleWeight += BundleConfig.Instance.WeightOfResolution;
			}
			else if (BundleConfig.Instance.CurrentTags.Contains(tag) && BundleConfig.Instance.WeightOfTags.ContainsKey(tag))
			{
				// trigger specific tags
				bundleWeight += BundleConfig.Instance.WeightOfTags[tag];
			}
		}

		// if bundle has no retina tag, it is a regular, so it must be available on non retina display, so give weight for that
		if (!_localTags.Contains(BundleConfig.Instance.RetinaTag))
		{
			if (!BundleConfig.Instance.CurrentRetinaDisplay)
				bundleWeight += BundleConfig.Instance.WeightOfRetinaDisplay;
			else if (BundleConfig.Instance.CurrentRetinaDisplayConstrained)
			{
				return Int32.MinValue;
			}
		}

		return bundleWeight;
	}

	/// <summary>
	/// Snapshots the local state for the bundle dictionary. Path rejoins BundlePath and
	/// BundleExtension, and the dependency and tag lists are copied into new lists, so later
	/// changes here do not alter the entry.
	/// </summary>
	public UnityBundleDictionary.Entry GenerateBundleDictionaryInfo()
	{
		UnityBundleDictionary.Entry entry = new UnityBundleDictionary.Entry();
		entry.ID = _id;
		entry.Tag = _tag;
		entry.Path = _bundlePath + _bundleExtension;
		entry.BundleType = _bundleType;
		entry.Version = _localVersion;
		entry.AssetFileSize = _localSize;
		entry.LastUsed = _lastUsedUTC;
		entry.LastAssetModification = new DateTime(0);
		entry.IsDirectPath = _isDirectPath;
		entry.IsInitialBundle = _isInitialBundle;
		entry.Dependencies = new List<string>();
		entry.Dependencies.AddRange(LocalDependencies);
		entry.Tags = new List<string>();
		entry.Tags.AddRange(LocalTags);
		return entry;
	}

	#region Internal

	internal IEnumerator LoadFromLocal()
	{
		if (IsLoading || IsLoaded)
		{
			Debug.LogWarning("Spamming call to AssetBundleDownload.Init() for bundle:" + Name
				+ " if you want to reset it, reallocate it with new.");
			yield break;
		}

		_isLoading = true;

		if (BundleConfig.Instance.IsVerbose)
		{
			Debug.Log("Loading: " + Name + (_isInitialBundle && BundleConfig.Instance.InitialBundlesAreInResourcesFolder
				? " resources folder: " + BundlePath : " url: file:///" + LocalCachePath));
		}

		// if we have a bundle provider, load the bundle with it!
		if (HasBundleProvider && !BundleLibrary.BundleProvider.IsNormalBundles)
		{
			// first check all bundles this bundle is depending on
			while (!LoadDependencies(true))
			{
				yield return null;
			}
			
			// Scenes are not extracted as assets; IsLoaded already reports provider scenes as
			// loaded.
			if (BundleType != BundleTypes.Scene)
			{
				_unityAsset = BundleLibrary.BundleProvider.LoadAsset(BundlePath, BundleExtension);
			}

			_lastUsedUTC = DateTime.Now.ToUniversalTime();
			_isLoading = false;
			CallSuccessDelegates();
			yield break;
		}

		// if we have a generic initial resource folder, load using Resource.Load
		if (_isInitialBundle && BundleConfig.Instance.InitialBundlesAreInResourcesFolder)
		{
			// first check all bundles this bundle is depending on
			while (!LoadDependencies(true))
			{
				yield return null;
			}

			// Resources.Load takes a path without an extension, so only BundlePath is appended.
			// The bundle bytes are expected to be stored as a TextAsset.
			string file = BundleConfig.Instance.RuntimeInitialBundlesPath + "/" + BundlePath;
			TextAsset data = Resources.Load(file) as TextAsset;
			if (data == null)
			{
				_isLoading = false;
				CallFailureDelegates(ErrorCode.BundleLoadError, "Could not load resources file at: " + file);
				yield break;
			}

			// CreateFromMemory works asynchronously, so the request is polled once per frame.
			AssetBundleCreateRequest request = AssetBundle.CreateFromMemory(data.bytes);
			while (!request.isDone)
			{
				yield return null;
			}

			if (!GetAssetFromAssetBundle(request.assetBundle))
			{
				_isLoading = false;
				UnloadBundle(true);
				CallFailureDelegates(ErrorCode.BundleLoadError, "Could not load resources file (broken bundle) at: " + file);
			}
			else
			{
				_isLoading = false;
				CallSuccessDelegates();
			}
			yield break;
		}

		// if not loaded locally, don't use WWW
		if (!File.Exists(LocalCachePath))
		{
			_isLoading = false;
			CallFailureDelegates(ErrorCode.CannotFindBundleLocally, "Couldn't find asset at: " + LocalCachePath);
			yield break;
		}

		// load normally
		foreach (object o in DownloadURL("file:///" + LocalCachePath, true, false))
		{
			yield return o;
		}
	}

	/// <summary>
	/// Leaves without setting _isLoading or calling any delegates when the call is repeated or no
	/// remote path is configured.
	/// </summary>
	internal IEnumerator Download(bool commitRemoteToLocal)
	{
		if (IsLoading || IsLoaded)
		{
			Debug.LogWarning("Spamming call to AssetBundleDownload.Init() for bundle:" + Name
				+ " if you want to reset it, reallocate it with new.");
			yield break;
		}

		if (string.IsNullOrEmpty(BundleConfig.Instance.BundleRemotePath))
		{
			Debug.LogWarning("Bundle path not set for current platform: " + Application.platform);
			yield break;
		}

		_isLoading = true;

		// With remote path R, BundlePath "ui/menu", version 3 and ".bundle", the URL is
		// R/ui/menu.3.bundle. With version 0, the version part is left out, giving
		// R/ui/menu.bundle.
		string url = BundleConfig.Instance.BundleRemotePath + '/' + BundlePath;
		if (_remoteVersion != 0)
		{
			url += '.' + _remoteVersion.ToString();
		}
		url += _bundleExtension;
		// The combined string must form an absolute URI, or the Uri constructor throws.
		url = new Uri(url).AbsoluteUri; // escapse: white spaces etc, prefix with http could be included!
		if (BundleConfig.Instance.IsVerbose)
		{
			Debug.Log("Loading: " + Name + " url: " + url);
		}

		foreach (object o in DownloadURL(url, false, commitRemoteToLocal))
		{
			yield return o;
		}
	}

	internal void CommitRemoteToLocal()
	{
		if (_www != null)
		{
			// wipe current (don't wipe dependencies), but keep the asset loaded
			WipeLocalAsset(false, false, false);

			_localVersion = _remoteVersion;
			_localSize = _www.bytes.Length;
			_localDependencies = _remoteDependencies;
			_localTags = _remoteTags;
			_isInitialBundle = false; // downloaded bundles are never initial bundles
			_hasLocalBundle = true;
		}
	}

	/// <summary>
	/// Reads _www.bytes, so it must run before DisposeOfWWWData; any missing directories on the
	/// cache path are created first.
	/// </summary>
	internal void SaveBundleToLocalCache()
	{
		if (_www != null)
		{
			string bundlePath = LocalCachePath;
			if (BundleConfig.Instance.IsVerbose)
			{
				Debug.Log("Saving to local cache " + bundlePath);
			}
			System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(bundlePath));
			File.WriteAllBytes(bundlePath, _www.bytes);
		}
	}

	/// <summary>
	/// Prefers an already extracted asset, then a held AssetBundle, then the WWW's bundle. It
	/// clears _isLoading even when it returns false.
	/// </summary>
	internal bool GetAssetFromWWW()
	{
		_isLoading = false;

		if (_unityAsset != null)
		{
			return true;
		}

		if (_unityAssetBundle != null)
		{
			return GetAssetFromAssetBundle(_unityAssetBundle);
		}

		if (_www != null)
		{
			return GetAssetFromAssetBundle(_www.assetBundle);
		}

		Debug.LogError("WWW is null in: " + Name);
		return false;
	}

	/// <summary>
	/// The bundle is stored even when no caller wants it extracted, and CanLoadBundle decides
	/// whether to extract it. If extraction throws, both references are cleared and false is
	/// returned, so IsLoaded reads false.
	/// </summary>
	internal bool GetAssetFromAssetBundle(AssetBundle assetBundle)
	{
		_isLoading = false;

		try
		{
			_unityAssetBundle = assetBundle;
			if (CanLoadBundle())
			{
				LoadBundle();
			}
		}
		catch (System.Exception e)
		{
			Debug.LogError("Failure loading: " + Name + " " + e.Message);
			_unityAssetBundle = null;
			_unityAsset = null;
			return false;
		}

		return true;
	}

	/// <summary>
	/// An unextracted bundle is unloaded here. A scene bundle counts as loaded while held, so it is
	/// kept.
	/// </summary>
	internal void DisposeOfWWWData()
	{
		if (_www != null)
		{
			// if asset isn't loaded into memory, then unload bundle to be resources friendly
			if (!IsLoaded)
			{
				UnloadBundle(true); // this will remove it from builtin cache, be resource friendly
			}

			_isLoading = false;
			_www.Dispose();
			_www = null;
		}
	}

	#endregion

	#region Private

	/// <summary>
	/// Shared by local and remote loading, this reads the local or remote dependency list to match
	/// localURL. Yielding the WWW suspends the enclosing coroutine until the transfer ends.
	/// </summary>
	IEnumerable DownloadURL(string assetURL, bool localURL, bool commitRemoteToLocal)
	{
		// first check all bundles this bundle is depending on
		while (!LoadDependencies(localURL))
		{
			yield return null;
		}

		_www = new WWW(assetURL);
		yield return _www;

		if (_www.error != null)
		{
			string error = _www.error;

			// Only server downloads count toward DownloadFailures; local read errors do not.
			if (!localURL)
			{
				_downloadFailures++;
			}

			DisposeOfWWWData();
			CallFailureDelegates(ErrorCode.WWWError, "DebugLogWWWError, www.error='" + error + "' file=" + assetURL);
			yield break;
		}

		// if this bundle is loaded locally
		if (localURL)
		{
			if (!GetAssetFromWWW())
			{
				UnloadBundle(true);
				DisposeOfWWWData();
				CallFailureDelegates(ErrorCode.BundleLoadError, "Error");
				yield break;
			}

			DisposeOfWWWData();
			CallSuccessDelegates();
		}
		else // bundle download from server
		{
			// Without a commit, nothing is extracted and the WWW is kept open. _isLoading stays
			// set until GetAssetFromWWW or DisposeOfWWWData clears it.
			if (commitRemoteToLocal) // we can choose to only use this download, rather than commit it
			{
				if (!GetAssetFromWWW())
				{
					UnloadBundle(true);
					DisposeOfWWWData();
					CallFailureDelegates(ErrorCode.BundleLoadError, "Error");
					yield break;
				}
				CommitRemoteToLocal();
			}
			
			// Success callbacks run before the bytes are written to the cache, so the cache file
			// may not exist yet while they run.
			CallSuccessDelegates();

			if (commitRemoteToLocal)
			{
				SaveBundleToLocalCache();
				DisposeOfWWWData();
			}
		}
	}

	/// <summary>
	/// Extraction is skipped only when every queued request has LoadBundle false. An empty queue
	/// counts as a preload and extracts. For example, requests with flags {false, true} extract,
	/// while {false} alone does not.
	/// </summary>
	private bool CanLoadBundle()
	{
		// if no loading request, perhaps preload
		if (_loadRequests.Count == 0)
		{
			return true;
		}
		// same goes for loading request that wants to load it (might be a preload too)
		foreach (LoadingRequest loading in _loadRequests)
		{
			if (loading.LoadBundle)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Each callback runs in its own try/catch, so one that throws does not stop the rest. The
	/// queue is cleared afterwards.
	/// </summary>
	private void CallSuccessDelegates()
	{
		foreach (LoadingRequest loading in _loadRequests)
		{
			if (loading.OnSuccess != null)
			{
				try
				{
					loading.OnSuccess(this, loading.CustomData);
				}
				catch (System.Exception e)
				{
					Debug.LogError(e);
				}
			}
		}
		_loadRequests.Clear();
	}

	/// <summary>
	/// When no request has a failure handler, the error is logged as a warning instead, so it is
	/// not lost.
	/// </summary>
	private void CallFailureDelegates(ErrorCode errorCode, string error)
	{
		bool hasCallback = false;
		foreach (LoadingRequest loading in _loadRequests)
		{
			if (loading.OnFailure != null)
			{
				hasCallback = true;
				try
				{
					loading.OnFailure(this, errorCode, error, loading.CustomData);
				}
				catch (System.Exception e)
				{
					Debug.LogError(e);
				}
			}
		}
		// if the user doesn't watch for error, print warning
		if (!hasCallback)
		{
			Debug.LogWarning("Error: " + errorCode + " msg: " + error);
		}
		_loadRequests.Clear();
	}

	/// <summary>
	/// Returns true only when every dependency, checked recursively, is loaded. A dependency the
	/// library cannot find is logged and counted as satisfied. The first unloaded dependency gets a
	/// load started through BundleDownloadManager unless it is already loading, and false is
	/// returned so the caller polls again next frame. In local mode, a dependency with no local
	/// copy is not started, and this keeps returning false while it stays unloaded.
	/// </summary>
	private bool LoadDependencies(bool local)
	{
		foreach (string bundle in local ? _localDependencies : _remoteDependencies)
		{
			BundleInfo bundleInfo = UnityService<BundleLibrary>.Instance.GetBundleInfo(bundle, local);
			if (bundleInfo == null)
			{
				Debug.LogError("Could not find dependency: " + bundle);
			}
			else
			{
				if (!bundleInfo.LoadDependencies(local))
				{
					return false;
				}

				if (!bundleInfo.IsLoaded)
				{
					if (bundleInfo.HasLocalBundle || !local)
					{
						if (!bundleInfo.IsLoading)
							UnityService<BundleDownloadManager>.Instance.LoadBundle(bundleInfo.Name, false, null, null, null);
					}
					return false;
				}
			}
		}
		return true;
	}

	#endregion
}
