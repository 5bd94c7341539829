using System;
using System.Collections.Generic;

/// <summary>
/// The saved list of bundles: the local cache's, the shipped one and the content server's, as JSON.
/// </summary>
public class UnityBundleDictionary
{
	/// <summary>
	/// One bundle variant. Path is relative with its extension, unless IsDirectPath.
	/// </summary>
	public class Entry
	{
		public string ID;
		public string Tag;
		public string Path;
		public BundleInfo.BundleTypes BundleType;
		public int Version;
		public long AssetFileSize;
		public DateTime LastUsed;
		public DateTime LastAssetModification;
		public bool IsDirectPath;
		public bool IsInitialBundle;
		public List<string> Dependencies = new List<string>();
		public List<string> Tags = new List<string>();
	}

	public List<Entry> Entries = new List<Entry>();
}
