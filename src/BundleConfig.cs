using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Settings of the bundle system: where bundles are found, cached and downloaded from, and how the
/// tags of a bundle's variants are weighed against the current device.
/// </summary>
public class BundleConfig
{
	public static readonly BundleConfig Instance = new BundleConfig();

	/// <summary>
	/// Separates a bundle's ID from its tags in names, e.g. "Atlas_MainMenu_retina".
	/// </summary>
	public char TagsDetectionCharacter = '_';

	/// <summary>
	/// Shipped bundles are TextAssets under Resources/RuntimeInitialBundlesPath; otherwise files in
	/// that folder of the bundle directory.
	/// </summary>
	public bool InitialBundlesAreInResourcesFolder = true;
	public string RuntimeInitialBundlesPath = "Bundle";

	/// <summary>
	/// Folder under the persistent data path that holds downloaded bundles.
	/// </summary>
	public string BundlesCacheFolder = "Bundles";

	/// <summary>
	/// The content server: a folder on this machine (plain path or file:// URL), BuildConfig's AmpsServer,
	/// else the CDN folder beside the game's data. Empty means no download.
	/// </summary>
	public string BundleRemotePath = string.IsNullOrEmpty(BuildConfig_Data.Instance.AmpsServer) ? Path.Combine(Application.dataPath, "CDN") : BuildConfig_Data.Instance.AmpsServer;

	public bool IsVerbose = false;

	public string CurrentLanguage = "English";
	public iDeviceGeneration CurrentiDeviceGeneration = iDeviceGeneration.None;
	public string RetinaTag = "retina";

	/// <summary>
	/// When true, a device without retina display never takes a retina bundle, and a retina device
	/// never takes a bundle without the retina tag.
	/// </summary>
	public bool CurrentRetinaDisplayConstrained = false;
	public List<string> CurrentTags = new List<string>();

	public int WeightOfRetinaDisplay = 8;
	public int WeightOfLanguage = 4;
	public int WeightOfiDeviceGeneration = 2;
	public int WeightOfResolution = 1;
	public Dictionary<string, int> WeightOfTags = new Dictionary<string, int>();

	bool? _currentRetinaDisplay;

	public int CurrentResolutionWidth { get { return Screen.width; } }
	public int CurrentResolutionHeight { get { return Screen.height; } }

	/// <summary>
	/// Unless set, a screen at least 960 pixels long counts as retina.
	/// </summary>
	public bool CurrentRetinaDisplay
	{
		get { return _currentRetinaDisplay ?? Mathf.Max(Screen.width, Screen.height) >= 960; }
		set { _currentRetinaDisplay = value; }
	}
}
