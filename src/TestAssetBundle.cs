/*
 * Test behaviour that points a reference atlas at a replacement and, on each click, sets the
 * retina flag in BundleConfig and loads the Atlas_MainMenu bundle. On success, the loaded asset is
 * instantiated and its UIAtlas becomes the reference's replacement, after any replacement a
 * previous click created has been destroyed. LoadAtlasFromResources reads a bundle stored as a
 * text asset in Resources and instantiates its main asset.
 */
using UnityEngine;
using System.Collections;
public class TestAssetBundle : MonoBehaviour
{
	[SerializeField]
	private UIAtlas _atlasRef;

	[SerializeField]
	private UIAtlas _atlas;

	void Awake()
	{
		_atlasRef.replacement = _atlas;
	}

    bool toggle;

	void OnClick()
    {
        // The flag is assigned before toggle flips, so the first click sets false, the second sets
        // true, and so on.
        BundleConfig.Instance.CurrentRetinaDisplay = toggle;
        toggle = !toggle;
        Debug.Log(UnityService<BundleLibrary>.Instance.GetBundleInfo("Atlas_MainMenu", true).Tag);
		UnityService<BundleDownloadManager>.Instance.LoadBundle("Atlas_MainMenu", false, OnSuccess, OnError, null);
    }
	
	void OnSuccess(BundleInfo bundleInfo, object customData)
    {
        Debug.Log(string.Format("bundleInfo.Asset ? {0}", bundleInfo.Asset));
		// If the asset is not a GameObject, "as" yields null and GetComponent throws
		// NullReferenceException. The copy a previous click made is destroyed first.
		if (_atlasRef.replacement != null && _atlasRef.replacement != _atlas)
		{
			Destroy(_atlasRef.replacement.gameObject);
		}
		GameObject atlasObject = Instantiate(bundleInfo.Asset) as GameObject;
		_atlasRef.replacement = atlasObject.GetComponent<UIAtlas>();
        Debug.Log(string.Format("Atlas not null ? {0} * bundleInfo.Asset ? {1}", (_atlasRef.replacement != null), bundleInfo.Asset));
    }

    void OnError(BundleInfo bundleInfo, BundleInfo.ErrorCode errorCode, string error, object customData)
    {
        Debug.Log("NO " + errorCode.ToString() + " " + error);
	}

 	private IEnumerator LoadAtlasFromResources()
	{
        TextAsset textAsset= Resources.Load("Bundle/Atlas_MainMenu_1") as TextAsset;

        Debug.Log(textAsset);
        if (textAsset != null)
        {

            yield return null;
            AssetBundleCreateRequest request = AssetBundle.CreateFromMemory(textAsset.bytes);

            // Polls once per frame until the bundle has been created from memory.
            while (!request.isDone)
            {
                yield return null;
            }

            request.assetBundle.LoadAll();

            Instantiate(request.assetBundle.mainAsset);

            Debug.Log(request.assetBundle.mainAsset);

            request.assetBundle.Unload(true);
        }

        Resources.UnloadAsset(textAsset);
    }
}
