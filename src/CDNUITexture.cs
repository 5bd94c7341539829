/*
 * Binds an NGUI UITexture to the CDN asset loading handled by CDNAssetInfo. AssetName chooses the
 * key to load: TextureID when its bundle is already local, otherwise a name taken from the current
 * texture. LoadCurrentAsset and UnloadCurrentAsset swap the component's mainTexture, and the
 * texture component is re-enabled once a load succeeds or fails.
 */
using UnityEngine;


[AddComponentMenu("NGUI/UI/CDNUITexture")]
public class CDNUITexture : CDNAssetInfo
{
	// protected:
	protected	UITexture 	_texture;
	
	// public:
	public		string 		TextureID;
	
	/// <summary>
	/// _texture is assigned before base.Awake runs, so any overridden member reached from the base
	/// already has the component.
	/// </summary>
	protected override void Awake()
	{
		_texture = gameObject.GetComponent<UITexture>();
		
		base.Awake();
	}
	
	protected override System.Type OwnType
	{
		get { return typeof(Texture2D); }
	}
	
	public override string AssetName
	{
		get	
		{
			// TextureID wins only when BundleLibrary reports a local bundle for it; an unknown or
			// remote ID falls through to the texture name.
			if(string.IsNullOrEmpty(TextureID) == false)
			{
				
				BundleInfo bundleInfo = UnityService<BundleLibrary>.Instance.GetBundleInfo(TextureID, true);
				if(bundleInfo != null && bundleInfo.HasLocalBundle)
				{
					return TextureID;
				}
			}
			
			
			// With no texture assigned, the GameObject name becomes the asset name.
			if(_texture.mainTexture == null)
			{
				Debug.Log("Texture is null in : " + gameObject.name + " - " + Application.loadedLevelName);
				return gameObject.name;	
			}
			
			string textureName = _texture.mainTexture.name;
			
			// Everything from the first '+' is dropped, so a texture named "Icon+hd" yields
			// "Icon"; a name without '+' is returned unchanged.
			int index = textureName.IndexOf("+");
			if(index != -1)
			{
				textureName = textureName.Remove(index);
			}
			
			return textureName;
		}
	}
	
	
	
	public override void OnAssetLoaded (BundleInfo bundleInfo, object customData)
	{
		base.OnAssetLoaded (bundleInfo, customData);
		
		_texture.enabled=true;
	}
	
	public override void OnAssetLoadFailed(BundleInfo bundleInfo,BundleInfo.ErrorCode errorCode, string error, object customData)
	{
		base.OnAssetLoadFailed(bundleInfo, errorCode, error, customData);
		
		_texture.enabled=true;
	}
	

	public override void LoadCurrentAsset(Object obj)
	{
		_texture.mainTexture = obj as Texture2D;
		
		
	}
	public override void UnloadCurrentAsset()
	{
		// The current texture is released before the reference is cleared.
		Resources.UnloadAsset(_texture.mainTexture);
		_texture.mainTexture = null;
	}
	
	protected override bool IsNewAsset(Object obj)
	{
		// Reference comparison, so only a different Texture2D object (or a non-texture, which
		// casts to null) counts as new.
		return _texture.mainTexture != (obj as Texture2D);
	}
}
