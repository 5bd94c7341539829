/// <summary>
/// Another source of bundles than the cache (for example a store of its own), which BundleInfo tries
/// when a cached file is missing. A provider that serves non-normal bundles loads assets and scenes
/// itself.
/// </summary>
public interface IBundleProvider
{
	/// <summary>
	/// True when its files are normal bundles, read like cached ones.
	/// </summary>
	bool IsNormalBundles { get; }

	/// <summary>
	/// The local path of the bundle whose path (with its extension) is given.
	/// </summary>
	string GetPath(string bundlePath);

	UnityEngine.Object LoadAsset(string bundlePath, string bundleExtension);

	/// <summary>
	/// False when the data could not be deleted.
	/// </summary>
	bool WipeAsset(string bundlePath);

	void LoadScene(string scenePath);

	void LoadSceneAdditive(string scenePath);
}
