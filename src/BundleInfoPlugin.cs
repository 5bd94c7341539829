using System.IO;
using UnityEngine;

/// <summary>
/// Asks the platform where the application's shipped files (initial bundles, movies, build config)
/// are: the game's data folder.
/// </summary>
public static class BundleInfoPlugin
{
	/// <summary>
	/// Null when the platform has no such folder.
	/// </summary>
	public static DirectoryInfo GetBundleDirectory()
	{
		DirectoryInfo directory = new DirectoryInfo(Application.dataPath);
		return directory.Exists ? directory : null;
	}
}
