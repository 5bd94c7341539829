using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// Knows every bundle: on Start it reads the shipped bundles' dictionary and the local cache's,
/// then fetches the content server's and merges its versions, tags and dependencies.
/// Bundles are kept by ID, each ID holding its tagged variants by name.
/// </summary>
public class BundleLibrary : UnityService<BundleLibrary>
{
	public class BundleDictionary : Dictionary<string, BundleInfo>
	{
	}

	const string kDictionaryFileName = "BundleDictionary.json";

	/// <summary>
	/// Null unless the platform has another bundle source than the cache.
	/// </summary>
	public static IBundleProvider BundleProvider = null;

	Dictionary<string, BundleDictionary> _bundleInfos = new Dictionary<string, BundleDictionary>();
	bool _localBundleDictionaryLoaded;
	WWW _remoteDictionary;

	public Dictionary<string, BundleDictionary> BundleInfos { get { return _bundleInfos; } }
	public bool LocalBundleDictionaryLoaded { get { return _localBundleDictionaryLoaded; } }

	/// <summary>
	/// True once the local dictionaries are read and the server's has come or failed.
	/// </summary>
	public bool IsReady { get { return _localBundleDictionaryLoaded && _remoteDictionary == null; } }

	string LocalDictionaryPath
	{
		get { return Application.persistentDataPath + "/" + BundleConfig.Instance.BundlesCacheFolder + "/" + kDictionaryFileName; }
	}

	public override void Start()
	{
		base.Start();

		string shipped = null;
		if (BundleConfig.Instance.InitialBundlesAreInResourcesFolder)
		{
			TextAsset asset = Resources.Load(BundleConfig.Instance.RuntimeInitialBundlesPath + "/" + Path.GetFileNameWithoutExtension(kDictionaryFileName)) as TextAsset;
			shipped = asset != null ? asset.text : null;
		}
		else
		{
			string path = BundleTools.GetBundleDirectory().FullName + "/" + BundleConfig.Instance.RuntimeInitialBundlesPath + "/" + kDictionaryFileName;
			shipped = File.Exists(path) ? File.ReadAllText(path) : null;
		}
		AddEntries(shipped, true, true);

		// Cached entries come after the shipped ones, so a downloaded variant replaces the shipped one.
		AddEntries(File.Exists(LocalDictionaryPath) ? File.ReadAllText(LocalDictionaryPath) : null, false, true);
		_localBundleDictionaryLoaded = true;

		if (!string.IsNullOrEmpty(BundleConfig.Instance.BundleRemotePath))
		{
			_remoteDictionary = new WWW(BundleConfig.Instance.BundleRemotePath + "/" + kDictionaryFileName);
		}
	}

	public override void Update()
	{
		base.Update();

		if (_remoteDictionary != null && _remoteDictionary.isDone)
		{
			if (_remoteDictionary.error != null)
			{
				Debug.LogWarning("Could not read the bundle server's dictionary: " + _remoteDictionary.error);
			}
			else
			{
				AddEntries(System.Text.Encoding.UTF8.GetString(_remoteDictionary.bytes), false, false);
			}
			_remoteDictionary.Dispose();
			_remoteDictionary = null;
		}
	}

	/// <summary>
	/// Returns the variant of an ID that fits the device best (with local, one in the cache first),
	/// or the bundle of that full name; null when unknown.
	/// </summary>
	public BundleInfo GetBundleInfo(string nameOrId, bool local = false)
	{
		BundleDictionary variants;
		if (_bundleInfos.TryGetValue(nameOrId, out variants))
		{
			BundleInfo best = null;
			int bestWeight = Int32.MinValue;
			foreach (BundleInfo info in variants.Values)
			{
				int weight = info.CalculateBundleTagWeight();
				if (weight == Int32.MinValue)
				{
					continue;
				}
				if (best == null || (local && info.HasLocalBundle != best.HasLocalBundle ? info.HasLocalBundle : weight > bestWeight))
				{
					best = info;
					bestWeight = weight;
				}
			}
			return best;
		}

		foreach (BundleDictionary dictionary in _bundleInfos.Values)
		{
			BundleInfo info;
			if (dictionary.TryGetValue(nameOrId, out info))
			{
				return info;
			}
		}
		return null;
	}

	/// <summary>
	/// Adds (or updates) a bundle that is already on the device, e.g. one the AMPS downloader
	/// delivered. Without a tag list, the tag is split at the tag character.
	/// </summary>
	public void AddLocalBundleInfo(string id, string tag, string path, BundleInfo.BundleTypes bundleType, int version,
		List<string> tags, List<string> dependencies, bool isDirectPath)
	{
		if (tags == null)
		{
			tags = string.IsNullOrEmpty(tag) ? new List<string>() : new List<string>(tag.Split(BundleConfig.Instance.TagsDetectionCharacter));
		}
		AddBundleInfo(id, tag, path, bundleType, isDirectPath, false, true, version, 0, DateTime.Now.ToUniversalTime(), tags,
			dependencies ?? new List<string>());
	}

	/// <summary>
	/// Writes every bundle held on the device to the local cache's dictionary.
	/// </summary>
	public void SaveLocalDictionary()
	{
		UnityBundleDictionary dictionary = new UnityBundleDictionary();
		foreach (BundleDictionary variants in _bundleInfos.Values)
		{
			foreach (BundleInfo info in variants.Values)
			{
				if (info.HasLocalBundle)
				{
					dictionary.Entries.Add(info.GenerateBundleDictionaryInfo());
				}
			}
		}
		Directory.CreateDirectory(Path.GetDirectoryName(LocalDictionaryPath));
		File.WriteAllText(LocalDictionaryPath, JsonMapper.ToJson(dictionary));
	}

	void AddEntries(string json, bool initial, bool local)
	{
		if (string.IsNullOrEmpty(json))
		{
			return;
		}
		foreach (UnityBundleDictionary.Entry entry in JsonMapper.ToObject<UnityBundleDictionary>(json).Entries)
		{
			AddBundleInfo(entry.ID, entry.Tag, entry.Path, entry.BundleType, entry.IsDirectPath, initial || entry.IsInitialBundle, local,
				entry.Version, entry.AssetFileSize, entry.LastUsed, entry.Tags ?? new List<string>(), entry.Dependencies ?? new List<string>());
		}
	}

	void AddBundleInfo(string id, string tag, string path, BundleInfo.BundleTypes bundleType, bool isDirectPath, bool isInitialBundle, bool local,
		int version, long size, DateTime lastUsedUTC, List<string> tags, List<string> dependencies)
	{
		BundleDictionary variants;
		if (!_bundleInfos.TryGetValue(id, out variants))
		{
			variants = new BundleDictionary();
			_bundleInfos[id] = variants;
		}

		string name = string.IsNullOrEmpty(tag) ? id : id + BundleConfig.Instance.TagsDetectionCharacter + tag;
		BundleInfo known;
		if (variants.TryGetValue(name, out known))
		{
			known.SetInfos(path, bundleType, isDirectPath, isInitialBundle, local, version, size, lastUsedUTC, tags, dependencies);
		}
		else
		{
			variants[name] = new BundleInfo(id, tag, path, bundleType, isDirectPath, isInitialBundle, local, version, size, lastUsedUTC, tags, dependencies);
		}
	}
}
