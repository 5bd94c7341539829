using System.IO;
using UnityEngine;

/// <summary>
/// Helpers of the bundle system.
/// </summary>
public static class BundleTools
{
	/// <summary>
	/// The folder the shipped bundles are in: the native plug-in's answer, else the game's data folder.
	/// </summary>
	public static DirectoryInfo GetBundleDirectory()
	{
		return BundleInfoPlugin.GetBundleDirectory() ?? new DirectoryInfo(Application.dataPath);
	}
}
