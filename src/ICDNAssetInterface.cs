/// <summary>
/// Contract for an asset loaded from a bundle: names plus success and failure callbacks.
/// </summary>
public interface ICDNAssetInterface
{
	string AssetName
	{
		get;
	}

	string GameObjectName
	{
		get;
	}

	void OnAssetLoaded(BundleInfo bundleInfo, object customData);
	void OnAssetLoadFailed(BundleInfo bundleInfo, BundleInfo.ErrorCode errorCode, string error, object customData);
}
