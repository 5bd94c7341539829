// temporary, deleted at merge: the members of other areas' classes that the audio files use, replaced at
// merge by the real BundleInfo (src/BundleInfo.cs) and CDNBundleManager (src/CDNBundleManager.cs).
using System;

public class BundleInfo
{
	public delegate void OnBundleLoadSucceededDelegate(BundleInfo bundleInfo, object customData);
	public delegate void OnBundleLoadFailedDelegate(BundleInfo bundleInfo, ErrorCode errorCode, string error, object customData);

	public enum ErrorCode
	{
		BundleNameDoesNotExist,
		CannotFindBundleLocally,
		WWWError,
		BundleLoadError
	}

	public UnityEngine.Object Asset { get { return null; } set { } }

	public void UnloadBundle(bool unloadAllLoadedObjects)
	{
	}
}

public class CDNBundleManager : ManagerSingleton<CDNBundleManager>
{
	public void StartLoadBundleAndDependenciesRoutine(String assetName, BundleInfo.OnBundleLoadSucceededDelegate onSucceed, BundleInfo.OnBundleLoadFailedDelegate onFailed)
	{
	}
}
