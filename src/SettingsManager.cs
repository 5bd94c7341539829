//-----------------------------------------------------------------------------
//  CLASS : SettingsManager
//-----------------------------------------------------------------------------
using UnityEngine;
using System.Xml;
using System.Xml.Serialization;
using System.IO;

/// <summary>
/// Owns the player's GameSettings: loads them at startup from an XML file in persistentDataPath,
/// pushes the volumes to AudioManager, and writes them back on request.
/// </summary>
class SettingsManager : ManagerSingleton<SettingsManager> 
{
    #region Members.
    private const string kSaveName = "SavedGameSettings";
    private GameSettings _gameSettings;	
    public GameSettings GameSettings 
	{
	    get { return _gameSettings; }
	    set { _gameSettings = value; }
	}
    #endregion

    #region Init
    protected override void Init()
    {
        base.Init();
        // Kept across scene loads; startup loads and applies saved settings without writing them
        // back.
        DontDestroyOnLoad(this.gameObject);
        ResetGameSettings(true, false);
    }
    #endregion

    /// <summary>
    /// Defaults are created first, so a missing or unreadable file leaves the factory values in
    /// place.
    /// </summary>
    public void ResetGameSettings(bool loadSettings = true, bool saveSettings = true)
    {
        _gameSettings = new GameSettings();
        if (loadSettings)
        {
            Load();        
        }
        ApplyGameSettings(saveSettings);
    }
    
    public void ApplyGameSettings(bool saveSettings = true)
    {
        ManagerSingleton<AudioManager>.Instance.MusicVolumeFactorForSettings = _gameSettings.MusicVolume;
        ManagerSingleton<AudioManager>.Instance.SFXVolumeFactorForSettings = _gameSettings.SFXVolume;

        if (saveSettings)
            Save();
    }

    /// <summary>
    /// FileMode.Create replaces any existing file; errors are only logged and the in-memory
    /// settings are unchanged.
    /// </summary>
    public void Save()
    {
        if (!SettingsManager.IsValid())
            return;

        string path = Application.persistentDataPath + "/" + kSaveName;

        try
        {
            XmlSerializer serializer = new XmlSerializer(typeof(GameSettings));

            FileStream stream = new FileStream(path, FileMode.Create);
            serializer.Serialize(stream, _gameSettings);
            stream.Close();
        }
        catch (System.Exception exception)
        {
            Debug.LogException(exception);
        }
    }

    public void Load()
    {
        string path = Application.persistentDataPath + "/" + kSaveName;

        try
        {
            if (File.Exists(path))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(GameSettings));

                using (FileStream stream = new FileStream(path, FileMode.Open))
                {
                    XmlReaderSettings readerSettings = new XmlReaderSettings();
                    // With no resolver, the reader fetches no external DTDs or entities the file
                    // refers to.
                    readerSettings.XmlResolver = null;
                    XmlReader reader = XmlReader.Create(stream, readerSettings);
                    _gameSettings = serializer.Deserialize(reader) as GameSettings;
                    reader.Close();
                }
            }
        }
        catch (System.Exception exception)
        {
            Debug.LogException(exception);
        }
    }
	
    /// <summary>
    /// Deletes the saved file and resets the current settings object in place, without pushing the
    /// new volumes to AudioManager.
    /// </summary>
    public void ResetData()
    {
        string path = Application.persistentDataPath + "/" + kSaveName;

        if (File.Exists(path))
        {
            File.Delete(path);           
        }
        _gameSettings.FactoryReset();
    }
}
