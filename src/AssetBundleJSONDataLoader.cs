using System.IO;
using LitJson;
using UnityEngine;

/// <summary>
/// Game data read from JSON: T's field defaults, overlaid by the file shipped under Resources
/// (keys it lacks keep their defaults), then replaced by the downloaded copy whenever one is known.
/// OnTestData runs after each read.
/// </summary>
public abstract class AssetBundleJSONDataLoader<T> where T : AssetBundleJSONDataLoader<T>, new()
{
	public delegate void DataLoaded( string fileName, string filePath );

	private static T _instance;

	protected abstract string ResourcesFileName { get; }

	protected abstract string FileName { get; }

	protected abstract void DownloadFile( string fileName, DataLoaded dataLoadedFun );

	protected virtual void OnTestData()
	{
	}

	public static T Instance
	{
		get
		{
			if ( _instance == null )
			{
				T lo_Data = new T();
				TextAsset lo_Json = Resources.Load( Path.ChangeExtension( lo_Data.ResourcesFileName, null ) ) as TextAsset;
				if ( lo_Json != null )
				{
					lo_Data = JsonMapper.ToObject<T>( lo_Json.text );
				}
				lo_Data.OnTestData();
				_instance = lo_Data;
				_instance.DownloadFile( _instance.FileName, OnDownloadedFileLoaded );
			}
			return _instance;
		}
	}

	/// <summary>
	/// A file that was never downloaded comes with an empty path and changes nothing.
	/// </summary>
	private static void OnDownloadedFileLoaded( string fileName, string filePath )
	{
		if ( string.IsNullOrEmpty( filePath ) || !File.Exists( filePath ) )
		{
			return;
		}
		T lo_Data = JsonMapper.ToObject<T>( File.ReadAllText( filePath ) );
		lo_Data.OnTestData();
		_instance = lo_Data;
	}
}
