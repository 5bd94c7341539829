/*
 * Loads one texture bundle by name and puts the result on a given UITexture, optionally activating
 * a GameObject afterwards. LoadTextureAsync is meant to run as a coroutine: it waits one frame,
 * then asks BundleDownloadManager for the bundle and its dependencies with this object's
 * callbacks.
 */
using UnityEngine;
using System.Collections;

public class CDNUITextureSetter : ICDNAssetInterface
{
	
	public string 	Asset;
	public string 	GoName;
	public UITexture UITexture;
	public GameObject GameObjectToActivate;
	public CDNUITextureSetter(string asset, string goName, UITexture uiTexture, GameObject gameObjectToActivate)
	{
		Asset = asset;
		GoName = goName;
		
		this.UITexture = uiTexture;
		GameObjectToActivate = gameObjectToActivate;
	}
	
	public string AssetName
	{
		get { return Asset; }
	}
	
	public string GameObjectName
	{
		get { return GoName; }
	}
	
	public	IEnumerator LoadTextureAsync()
	{
		// Defers the bundle request by one frame after the coroutine starts.
		yield return null;
		
		UnityService<BundleDownloadManager>.Instance.LoadBundleAndDependencies(	AssetName, 
															        			false, 
				                                        						OnAssetLoaded, 
				                                        						OnAssetLoadFailed, 
				                                        						null);
	}
	
	public void OnAssetLoaded(BundleInfo bundleInfo, object customData)
	{
		if(UITexture != null)
		{
			// If the bundle's Asset is not a Texture2D, the cast yields null and the texture is
			// cleared.
			UITexture.mainTexture = bundleInfo.Asset as Texture2D;	
			if(GameObjectToActivate != null)
			{
				GameObjectToActivate.SetActive(true);
			}
		}
		
		// Runs whether or not a UITexture was there to receive the asset.
		bundleInfo.UnloadBundle(false);
	}
	/// <summary>
	/// Failures are ignored: the texture stays as it was and GameObjectToActivate is not activated.
	/// </summary>
	public void OnAssetLoadFailed(BundleInfo bundleInfo,BundleInfo.ErrorCode errorCode, string error, object customData)
	{
		
	}
	public void OnDestroy()
	{
		
	}
}
