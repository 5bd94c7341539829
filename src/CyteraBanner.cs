/*
 * Loads the "Image_CyteraBanner" texture through its CDN base class and keeps the banner hidden
 * from Awake on and after a failed load; a loaded texture is stretched to the full screen width at
 * its own pixel height.
 */
using UnityEngine;

public class CyteraBanner : CDNUITexture 
{
    public int ForceScreenWidth;

	public override string AssetName
	{
		get
		{
            return "Image_CyteraBanner";
		}
	}
		
	override public void LoadCurrentAsset(Object obj)
	{
		base.LoadCurrentAsset(obj);
		Texture2D tex = obj as Texture2D;
		
		if (tex != null)
		{
            _texture.transform.localScale = new Vector3(Screen.width,
													    _texture.mainTexture.height,
													    _texture.transform.localScale.z);	
		}
	}
	
	override protected void LoadFailed()
	{
		Hide();	
	}
	
	override protected void Awake()
	{
		base.Awake();
		Hide();
	}
	
	public void Show()
	{
		gameObject.SetActive(true);
		
	}
	
	public void Hide()
	{
		gameObject.SetActive(false);
	}
}
