using UnityEngine;

/// <summary>
/// Wrapper of the AMPS native downloader: raises an event for each file it delivers and one when a
/// download run ends, and hands downloaded data files to the loaders that registered for them.
/// </summary>
public class AmpsWrapper : ManagerSingletonPlugins<AmpsWrapper>
{
	public delegate void FileReceivedDelegate( string fileName, string filePath );
	public delegate void DownloadDidFinishDelegate();

	public event FileReceivedDelegate BundleFileReceivedEvent;
	public event FileReceivedDelegate DownloadOtherFileReceivedEvent;
	public event DownloadDidFinishDelegate GlobalDownloadDidFinishEvent;

	/// <summary>
	/// The callback gets the file's local path from LocalAssetPathManager, which keeps the paths of
	/// downloaded files across sessions: once it has loaded them, and again after each download run.
	/// </summary>
	public void RegisterDownloadFile( string fileName, AmpsWrapperEvent.DataLoaded dataLoaded )
	{
		ManagerSingleton<LocalAssetPathManager>.Instance.RequestForLoad( fileName, new LocalAssetPathData.LocalAssetPathDelegate( dataLoaded ) );
	}
}
