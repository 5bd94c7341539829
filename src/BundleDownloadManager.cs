using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Loads bundles for their callers: from memory when already loaded, else from the device, else from
/// the content server (saving the download in the local cache). Every request ends in its success
/// or its failure callback. The loading routines are stepped in Update, as it has no coroutine host.
/// </summary>
public class BundleDownloadManager : UnityService<BundleDownloadManager>
{
	List<IEnumerator> _routines = new List<IEnumerator>();

	/// <summary>
	/// With update, a bundle the server holds in a newer version is downloaded again.
	/// </summary>
	public void LoadBundle(string name, bool update, BundleInfo.OnBundleLoadSucceededDelegate onSuccess,
		BundleInfo.OnBundleLoadFailedDelegate onFailure, object customData = null)
	{
		Run(Load(name, update, onSuccess, onFailure, customData, false));
	}

	/// <summary>
	/// Like LoadBundle, and first fetches the dependencies the device lacks, which a load from the
	/// device alone would wait for.
	/// </summary>
	public void LoadBundleAndDependencies(string name, bool update, BundleInfo.OnBundleLoadSucceededDelegate onSuccess,
		BundleInfo.OnBundleLoadFailedDelegate onFailure, object customData = null)
	{
		Run(Load(name, update, onSuccess, onFailure, customData, true));
	}

	public override void Update()
	{
		base.Update();

		foreach (IEnumerator routine in _routines.ToArray())
		{
			if (!IsWaiting(routine.Current) && !routine.MoveNext())
			{
				_routines.Remove(routine);
			}
		}
	}

	/// <summary>
	/// Runs the routine to its first yield now, as StartCoroutine does.
	/// </summary>
	void Run(IEnumerator routine)
	{
		if (routine.MoveNext())
		{
			_routines.Add(routine);
		}
	}

	static bool IsWaiting(object current)
	{
		WWW www = current as WWW;
		AssetBundleCreateRequest request = current as AssetBundleCreateRequest;
		return (www != null && !www.isDone) || (request != null && !request.isDone);
	}

	IEnumerator Load(string name, bool update, BundleInfo.OnBundleLoadSucceededDelegate onSuccess,
		BundleInfo.OnBundleLoadFailedDelegate onFailure, object customData, bool dependencies)
	{
		BundleLibrary library = UnityService<BundleLibrary>.Instance;
		while (!library.IsReady)
		{
			yield return null;
		}

		BundleInfo bundleInfo = library.GetBundleInfo(name, true);
		if (bundleInfo == null)
		{
			string error = "Bundle name does not exist: " + name;
			if (onFailure != null)
				onFailure(null, BundleInfo.ErrorCode.BundleNameDoesNotExist, error, customData);
			else
				Debug.LogWarning(error);
			yield break;
		}

		if (dependencies)
		{
			foreach (BundleInfo dependency in bundleInfo.GetDependenciesToDownload(update, true))
			{
				LoadBundle(dependency.Name, update, null, null);
			}
		}

		if (bundleInfo.IsLoaded)
		{
			if (onSuccess != null)
				onSuccess(bundleInfo, customData);
			yield break;
		}

		bundleInfo.AddLoadingRequest(onSuccess, onFailure, customData, true);
		// A bundle already loading answers this request with the others when it is done.
		if (bundleInfo.IsLoading)
		{
			yield break;
		}

		// Without a server, a bundle missing from the device fails as not found locally.
		bool download = (!bundleInfo.HasLocalBundle || (update && bundleInfo.LocalVersion < bundleInfo.RemoteVersion))
			&& !string.IsNullOrEmpty(BundleConfig.Instance.BundleRemotePath);
		IEnumerator loading = download ? bundleInfo.Download(true) : bundleInfo.LoadFromLocal();
		while (loading.MoveNext())
		{
			yield return loading.Current;
		}

		if (download && bundleInfo.HasLocalBundle)
		{
			library.SaveLocalDictionary();
		}
	}
}
