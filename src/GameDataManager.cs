/*
 * Keeps its own lazily created GameData, separate from GameData's static instance, and reads and
 * writes it under the same XML file name in Unity's persistent data folder. The constructor tries
 * the file first. It builds and initializes a fresh GameData only when no file exists or loading
 * fails.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.IO;
using System;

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
        // A loaded GameData is kept as read, without Init, so its lists are not padded and no
        // launch is counted here.
        if (!LoadGameData())
        {
            _gameData = new GameData();
            _gameData.Init();
        }
    }

    /// <summary>
    /// Unlike GameData.ResetSave, this deletes the file before replacing the data in memory.
    /// </summary>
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

    /// <summary>
    /// Returns false when serialization or the file replacement throws; the exception is logged.
    /// </summary>
    public bool SaveGameData()
    {
        string path = Application.persistentDataPath + "/" + kSaveName;

        try
        {
            // The save is written beside the old file, which is replaced only once the new one is
            // whole, so a failed write leaves the old save on disk.
            XmlSerializer serializer = new XmlSerializer(typeof(GameData));
            // StreamWriter creates the .tmp file or overwrites one left from an earlier attempt.
            using (TextWriter writer = new StreamWriter(path + ".tmp"))
            {
                serializer.Serialize(writer, _gameData);
            }

            if (File.Exists(path))
            {
                File.Delete(path);
            }
            File.Move(path + ".tmp", path);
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
                using (TextReader reader = new StreamReader(path))
                {
                    // If deserializing throws, _gameData keeps its previous value and the method
                    // returns false.
                    _gameData = (GameData)serializer.Deserialize(reader);
                }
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
