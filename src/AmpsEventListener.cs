using UnityEngine;

/// <summary>
/// Passes on the AMPS downloader's report of each file or pack that failed to download.
/// </summary>
public static class AmpsEventListener
{
	public delegate void DownloadFileFailedDelegate();

	public static event DownloadFileFailedDelegate downloadFileFailed;

	public static void OnDownloadFileFailed( string fileName )
	{
		Debug.LogWarning( "AMPS - could not download " + fileName );
		if ( downloadFileFailed != null )
		{
			downloadFileFailed();
		}
	}
}
