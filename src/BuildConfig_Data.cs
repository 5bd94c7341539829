using UnityEngine;
using System;
using System.IO;
using LitJson;

/// <summary>
/// Build-time settings read once from buildconfigs.json, not downloaded.
/// </summary>
class BuildConfig_Data
{
	// Burstly Settings
	public string	BurstlyPublisherId				    = "";
	public string	BurstlyPreGameInterstitialId		= "";
	public string	BurstlyMidGameInterstitialId		= "";
	public string	BurstlyPostGameInterstitialId		= "";
	public string	BurstlyMainMenuBannerId			    = "";
	public string	BurstlyPauseMenuBannerId			= "";
	public string BurstlyEndLevelMenuBannerId     = "";

	// Server Settings
	public string	AmpsServer				    		= "";
	public float OverrideScareCardAppearingChance = 0.0f;
	
	// Use Release GameCenter IDs
	public bool		UseReleaseGameCenterIDs 		    = true;
	
	public bool LevelSelectDebugMenu = false;
	public bool CharacterSelectDebugMenu = false;
	public bool StoreDebugMenu = false;

    static BuildConfig_Data _instance = null;
    /// <summary>
    /// Lazily loaded on first access and then kept; file edits after that are not picked up.
    /// </summary>
    public static BuildConfig_Data Instance
    {
        get
        {
            if(_instance==null)
            {
                _instance = LoadInstance();
            }

            return _instance;
        }
    }

    static BuildConfig_Data LoadInstance()
    {
        string jsonData = null;

        // attempt to load from streaming assets first
        DirectoryInfo bundleDirectory = BundleInfoPlugin.GetBundleDirectory();
        // A file beside the app bundle takes priority over the one in Resources.
        if (bundleDirectory != null)
        {
            string localFile = bundleDirectory.FullName + "/buildconfigs.json";
            if (File.Exists(localFile))
            {
                using (TextReader tr = File.OpenText(localFile))
                {
                    jsonData = tr.ReadToEnd();
                }
            }
        }

        // if the file hasn't been loaded, attempt to get from assets
        if (jsonData == null)
        {
            var textAsset = Resources.Load("Config/buildconfigs", typeof(TextAsset)) as TextAsset;

            if (textAsset)
            {
                jsonData = textAsset.text;
            }
        }

        BuildConfig_Data instance = null;

        // convert to our data
        if (jsonData != null)
        {
            // Keys missing from the JSON keep the defaults declared above.
            instance = JsonMapper.ToObject<BuildConfig_Data>(CleanupJson(jsonData));
        }
        else
        {
            // With neither file present every setting keeps its default, including empty ids.
            instance = new BuildConfig_Data();
        }

        return instance;
    }

    /// <summary>
    /// Strips every space, including those inside string values, so configured values cannot
    /// contain spaces.
    /// </summary>
    static string CleanupJson ( string json ) {
        // sigh - LitJson throws an exception if it has to parse spaces instead of tabs - so we're going to remove all spaces
        json = json.Replace("\r", string.Empty);
        json = json.Replace("\n", string.Empty);
        // oddly enough, this space character is not compatible with C#
        json = json.Replace('\u00A0', ' ');
        json = json.Replace(" ", string.Empty);
        return json;
    }

}
