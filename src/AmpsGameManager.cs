using System.Collections.Generic;

/// <summary>
/// The game's side of the AMPS downloads: checks the content server for new files, and downloads
/// them all or only the named packs. It makes the receivers of downloaded bundles and files first,
/// so nothing that arrives is missed.
/// </summary>
public class AmpsGameManager : ManagerSingleton<AmpsGameManager>
{
	bool _hasCheckedForUpdate = false;

	/// <summary>
	/// True until the server has been asked for new content this session.
	/// </summary>
	public bool IsCheckForUpdateNeeded
	{
		get { return !_hasCheckedForUpdate; }
	}

	protected override void Init()
	{
		base.Init();
		ManagerSingleton<LocalAssetPathManager>.Instantiate();
		ManagerSingleton<CDNBundleManager>.Instantiate();
		DontDestroyOnLoad( gameObject );
	}

	/// <summary>
	/// The answer comes later through AmpsWrapper.CheckForUpdateResult.
	/// </summary>
	public void CheckForUpdate()
	{
		_hasCheckedForUpdate = true;
		ManagerSingletonPlugins<AmpsWrapper>.Instance.CheckForUpdate();
	}

	/// <summary>
	/// False when the download did not start.
	/// </summary>
	public bool DownloadAsset( List<string> packs )
	{
		return ManagerSingletonPlugins<AmpsWrapper>.Instance.Download( packs.ToArray() );
	}

	public void DownloadAssets()
	{
		ManagerSingletonPlugins<AmpsWrapper>.Instance.Download( null );
	}
}
