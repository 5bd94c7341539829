/// <summary>
/// Callback types of the AMPS downloader wrapper.
/// </summary>
public static class AmpsWrapperEvent
{
	/// <summary>
	/// A file the downloader delivered: its name and its local path.
	/// </summary>
	public delegate void DataLoaded( string fileName, string filePath );
}
