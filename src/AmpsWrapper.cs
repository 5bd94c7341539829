using System.IO;
using UnityEngine;

/// <summary>
/// Wrapper of the AMPS native downloader: raises an event for each file it delivers and one when a
/// download run ends, and hands downloaded data files to the loaders that registered for them.
/// The content server is BundleConfig's BundleRemotePath.
/// </summary>
public class AmpsWrapper : ManagerSingletonPlugins<AmpsWrapper>
{
	public delegate void FileReceivedDelegate( string fileName, string filePath );
	public delegate void DownloadDidFinishDelegate();
	public delegate void CheckForUpdateResultDelegate( bool isNewAssetAvailable );

	public event FileReceivedDelegate BundleFileReceivedEvent;
	public event FileReceivedDelegate DownloadOtherFileReceivedEvent;
	public event DownloadDidFinishDelegate GlobalDownloadDidFinishEvent;

	/// <summary>
	/// The answer to CheckForUpdate: true when the server holds files the device lacks.
	/// </summary>
	public static event CheckForUpdateResultDelegate CheckForUpdateResult;

	/// <summary>
	/// How far the current download is, from 0 to 100.
	/// </summary>
	public float CurrentDownloadRatio { get; set; }

	/// <summary>
	/// False until a download run has ended, and again while the next one runs.
	/// </summary>
	public bool IsDownloadFinished { get; private set; }

	/// <summary>
	/// The callback gets the file's local path from LocalAssetPathManager, which keeps the paths of
	/// downloaded files across sessions: once it has loaded them, and again after each download run.
	/// </summary>
	public void RegisterDownloadFile( string fileName, AmpsWrapperEvent.DataLoaded dataLoaded )
	{
		ManagerSingleton<LocalAssetPathManager>.Instance.RequestForLoad( fileName, new LocalAssetPathData.LocalAssetPathDelegate( dataLoaded ) );
	}

	public void CheckForUpdate()
	{
		AmpsBinding.checkForUpdate( BundleConfig.Instance.BundleRemotePath, OnCheckForUpdateResult );
	}

	/// <summary>
	/// Downloads the new files of the named packs, or of every pack when null; false when a
	/// download already runs.
	/// </summary>
	public bool Download( string[] packs )
	{
		IsDownloadFinished = false;
		CurrentDownloadRatio = 0;
		return AmpsBinding.download( BundleConfig.Instance.BundleRemotePath, packs, OnFileReceived, AmpsEventListener.OnDownloadFileFailed,
			ratio => CurrentDownloadRatio = ratio, GlobalDownloadFinish );
	}

	/// <summary>
	/// Ends a download run, also one that never started, so the files' listeners are called.
	/// </summary>
	public void GlobalDownloadFinish()
	{
		IsDownloadFinished = true;
		if ( GlobalDownloadDidFinishEvent != null )
		{
			GlobalDownloadDidFinishEvent();
		}
	}

	void OnCheckForUpdateResult( bool isNewAssetAvailable )
	{
		if ( CheckForUpdateResult != null )
		{
			CheckForUpdateResult( isNewAssetAvailable );
		}
	}

	/// <summary>
	/// Bundles (by their extension) go to the bundle library's listeners, other files (data,
	/// movies) to the local asset paths.
	/// </summary>
	void OnFileReceived( string fileName, string filePath )
	{
		bool isBundle;
		string bundleExtension;
		BundleInfo.GetTypeFromExtension( Path.GetExtension( filePath ), out isBundle, out bundleExtension );
		FileReceivedDelegate fileReceived = isBundle ? BundleFileReceivedEvent : DownloadOtherFileReceivedEvent;
		if ( fileReceived != null )
		{
			fileReceived( fileName, filePath );
		}
	}
}
