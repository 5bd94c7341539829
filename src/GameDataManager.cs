using UnityEngine;
using System.Xml.Serialization;
using System.IO;
using System;

/// <summary>
/// A second loader for the same save file as GameData.Save/Load. The two keep separate copies, so a
/// save from one overwrites the other's.
/// </summary>
class GameDataManager
{
    private static GameDataManager sInstance = null;
    private GameData _gameData;
    private const string kSaveName = "savegamedata.xml";

    public GameData GameData
    {
        get { return _gameData; }
        set { _gameData = value; }
    }

    public static GameDataManager Instance
    {
        get
        {
            if (sInstance == null)
            {
                sInstance = new GameDataManager();
            }

            return sInstance;
        }
    }

    public GameDataManager()
    {
        // Falls back to a new initialized save when there is no file or it fails to load. A loaded
        // save is not passed through Init here.
        if (!LoadGameData())
        {
            _gameData = new GameData();
            _gameData.Init();
        }
    }

    public void ResetSaveGameData()
    {
        string path = Application.persistentDataPath + "/" + kSaveName;

        if (File.Exists(path))
        {
            File.Delete(path);
        }

        _gameData = new GameData();
        _gameData.Init();
    }

    public bool SaveGameData()
    {
        string path = Application.persistentDataPath + "/" + kSaveName;

        try
        {
            // The old file is deleted before writing. If serialization then fails, no save remains
            // on disk.
            if (File.Exists(path))
            {
                File.Delete(path);
            }

            XmlSerializer serializer = new XmlSerializer(typeof(GameData));
            TextWriter writer = new StreamWriter(path);
            serializer.Serialize(writer, _gameData);
            writer.Close();
            return true;
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }

        return false;
    }

    public bool LoadGameData()
    {
        string path = Application.persistentDataPath + "/" + kSaveName;

        try
        {
            if (File.Exists(path))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(GameData));
                TextReader reader = new StreamReader(path);
                _gameData = (GameData)serializer.Deserialize(reader);
                reader.Close();
                return true;
            }
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }

        return false;
    }
}
