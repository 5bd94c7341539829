/*
 * Keeps a static list mapping downloaded file names to local file paths and saves it as XML under
 * persistentDataPath. Init loads the saved list and subscribes to AmpsWrapper download events;
 * DownloadedFileReceived records each reported path. Whenever IsLoaded is set to true, from Start
 * or from the global download-finished event, the list is saved and every entry fires its
 * FileLoaded event. RequestForLoad subscribes a callback to an entry and also calls it at once if
 * loading has already happened.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;


/// <summary>
/// One name-to-path entry; XmlSerializer writes FileName and FilePath, while the event's
/// subscribers live only in memory.
/// </summary>
[System.Serializable]
public class LocalAssetPathData
{
	public string 	FileName;
	public string 	FilePath;
	
	// Events
	public delegate void LocalAssetPathDelegate(string fileName, string filePath);
	
	public event LocalAssetPathDelegate FileLoaded;
	
	/// <summary>
	/// Fires with the current FilePath, which is null for an entry created by a request but never
	/// downloaded.
	/// </summary>
	public void CallLoad()
	{
		if(FileLoaded != null)
		{
			FileLoaded(FileName, FilePath);
		}
	}
}

[System.Serializable]
public class LocalAssetPathDatas
{
	public List<LocalAssetPathData> Datas = new List<LocalAssetPathData>();
}

public class LocalAssetPathManager : ManagerSingleton<LocalAssetPathManager>
{
	private	const	string		kSaveName	=	"LocalAssetPathInfoList";
	
	/// <summary>
	/// Static, so every instance shares it; Load and ResetData replace it as a whole, dropping
	/// subscribers attached to the old entries.
	/// </summary>
	private	static	LocalAssetPathDatas _localAssetPathData = new LocalAssetPathDatas();
	
	private 		bool 	_isLoaded=false;
	
	public bool 	IsLoaded
	{
		get { return _isLoaded; }
		// Setting true saves and fires all entries every time, even when already true; Start and
		// the download-finished event can each trigger it.
		private set
		{
			if(value == true)
			{
				Save();
				
				StartAssetsReplacement();
			}
			
			_isLoaded = value;
		}
	}
	
	void Start()
	{
		IsLoaded = true;
	}
    #region initialization
    public void Initialize()
    {
    }
    /// <summary>
    /// Load runs before the event subscriptions so that received paths update the loaded list
    /// rather than one replaced afterwards.
    /// </summary>
    protected override void Init()
	{
		base.Init();
		
		Load();
		
		ManagerSingletonPlugins<AmpsWrapper>.Instance.DownloadOtherFileReceivedEvent	+=	DownloadedFileReceived;
		ManagerSingletonPlugins<AmpsWrapper>.Instance.GlobalDownloadDidFinishEvent		+=	GlobalDownloadDidFinishEvent;
		
		DontDestroyOnLoad(gameObject);
	}
	
	void GlobalDownloadDidFinishEvent ()
	{
		IsLoaded = true;
	}
    #endregion
	
	
	public	LocalAssetPathData	GetLocalAssetPathInfo(string fileName)
	{
		// Linear search by exact name; an unknown name gets a new empty entry, so requests and
		// downloads for one name share the same entry.
		int index = _localAssetPathData.Datas.FindIndex(p => fileName == p.FileName);
		
		LocalAssetPathData currentAssetPathInfo;
		
		if(index == -1)
		{
			currentAssetPathInfo = new LocalAssetPathData();
			currentAssetPathInfo.FileName = fileName;
			
			_localAssetPathData.Datas.Add(currentAssetPathInfo);
		}
		else
		{
			currentAssetPathInfo = _localAssetPathData.Datas[index];
		}
		
		return currentAssetPathInfo;
	}
	
	void DownloadedFileReceived(string fileName, string filePath)
	{
		LocalAssetPathData assetPathInfo = GetLocalAssetPathInfo(fileName);
		
		filePath = filePath.Replace("file://localhost", string.Empty);
		
		// Updating the path does not fire FileLoaded; subscribers hear of it on the next IsLoaded
		// = true.
		assetPathInfo.FilePath = filePath;
	}
	
	private void StartAssetsReplacement()
	{
		foreach(LocalAssetPathData localAsset in _localAssetPathData.Datas)
		{
			localAsset.CallLoad();
		}
	}
	
	public void RequestForLoad(string fileName, LocalAssetPathData.LocalAssetPathDelegate callback)
	{
		LocalAssetPathData localAsset = GetLocalAssetPathInfo(fileName);
		localAsset.FileLoaded += callback;
		
		// When already loaded, the callback runs now and stays subscribed, so it runs again on
		// each later replacement pass.
		if(IsLoaded == true)
		{
			callback(localAsset.FileName, localAsset.FilePath);
		}
	}
	
	public void CancelRequest(string fileName, LocalAssetPathData.LocalAssetPathDelegate callback)
	{
		LocalAssetPathData localAsset = GetLocalAssetPathInfo(fileName);
		// Looking up an unknown name here still adds an empty entry to the list.
		localAsset.FileLoaded -= callback;
	}
	
	public void Save()
	{
		// Saving is skipped when the singleton is not valid.
		if( !ManagerSingleton<LocalAssetPathManager>.IsValid() )
		{
			return;
		}
		
		string 	saveFilePath =  Application.persistentDataPath + "/" + kSaveName;
		
		try
		{
			XmlSerializer 	serializer	=	new XmlSerializer(typeof(LocalAssetPathDatas));
			// FileMode.Create overwrites any earlier save.
			FileStream 		fileStream	=	new FileStream(saveFilePath, FileMode.Create);
			
			serializer.Serialize(fileStream, _localAssetPathData);
			fileStream.Close();
		}
		catch(System.Exception inE)
		{
			Debug.LogException(inE);
		}
	}
	
	public void Load()
	{
		string 	saveFilePath =  Application.persistentDataPath + "/" + kSaveName;
		
		Debug.Log("LocalAssetPathManager.Load - Trying to load from '" + saveFilePath + "'");
		
		try
		{
			if(File.Exists(saveFilePath))
			{
				Debug.Log("LocalAssetPathManager.Load - There is "+_localAssetPathData.Datas.Count+" files in _localAssetPathData.Datas before the Deserialize");
				
				XmlSerializer	serializer 	= new XmlSerializer(typeof(LocalAssetPathDatas));
				using (FileStream fileStream = new FileStream(saveFilePath, FileMode.Open))
				{
					// The as cast yields null if the file holds a different root type.
					_localAssetPathData = serializer.Deserialize(fileStream) as LocalAssetPathDatas;
				}
				
				Debug.Log("LocalAssetPathManager.Load - There is "+_localAssetPathData.Datas.Count+" files in _localAssetPathData.Datas after the Deserialize");
				
				for(int i=0; i<_localAssetPathData.Datas.Count; i++)
				{
					Debug.Log("LocalAssetPathManager.Load - "+i+") "+_localAssetPathData.Datas[i].FilePath);
				}
			}
			else
			{
				Debug.Log("LocalAssetPathManager.Load - Path not found: '" + saveFilePath + "', skipping Load.");
			}
		}
		catch(System.Exception inE)
		{
			Debug.LogException(inE);
		}
	}
	
	public void ResetData()
	{
		string saveFilePath =  Application.persistentDataPath + "/" + kSaveName;
		
		// Deletes the saved file and starts over with an empty list; IsLoaded is left as it was.
		if(File.Exists(saveFilePath))
		{
			File.Delete(saveFilePath);
		}
		
		_localAssetPathData = new LocalAssetPathDatas();
	}
	
	/// <summary>
	/// Calls to this method are compiled away unless DEBUG_AMPS is defined.
	/// </summary>
	[System.Diagnostics.Conditional("DEBUG_AMPS")]
	public static void DebugLog(string message)
	{
		Debug.Log(string.Format("LocalAssetPathManager {0}", message));
	}
}
