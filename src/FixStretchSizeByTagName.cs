/*
 * Each frame, sets the attached UIStretch to full relative height and a relative width equal to
 * the aspect ratio encoded in the texture's name, falling back to the screen's aspect ratio when
 * the tag is missing or its numbers do not parse. Awake applies SetStyle to the stretch unless it
 * is None.
 */
using UnityEngine;
using System;

public class FixStretchSizeByTagName : MonoBehaviour 
{
	private UITexture _texture;
    private UIStretch _stretch;
	public UIStretch.Style SetStyle = UIStretch.Style.None;
	
	private void Awake()
	{
		_texture = gameObject.GetComponent<UITexture>();
        _stretch = gameObject.GetComponent<UIStretch>();
		
		if (SetStyle != UIStretch.Style.None)
		{
			_stretch.style = SetStyle;
		}
	}
	
	private void DefaultTextureSize()
	{
		// On a 1920 by 1080 screen this gives x = 1.78 at y = 1.
		float textureScaleX = (float)Screen.width/(float)Screen.height;
		_stretch.relativeSize.y = 1.0f;
		_stretch.relativeSize.x = textureScaleX;
	}

    void Update()
    {
		if (!_texture || !_texture.mainTexture)
          return;

		string textureName = _texture.mainTexture.name;
		
		// The part after the tag character must split into exactly two numbers at the resolution
		// delimiter; numbers 1024 and 768 give a relative width of 1.33.
		string[] stringSplit = textureName.Split( BundleConfig.Instance.TagsDetectionCharacter );
		if (stringSplit.Length < 2 || stringSplit[1] == null)
		{
			Debug.LogError(string.Format("FixStretchSize - BundleConfig.TagsDetectionCharacter not found in {0}", textureName));
			DefaultTextureSize();
     		return;
		}
		
		string[] deltaTagSplit = stringSplit[1].Split(BundleTags.kResolutionDelimiter);
		if (deltaTagSplit.Length != 2 || deltaTagSplit[0] == null ||  deltaTagSplit[1] == null)
		{
			Debug.LogError(string.Format("FixStretchSize - BundleTags.kResolutionDelimiter not found or invalid resolution Tag in {0}", textureName));
			DefaultTextureSize();
     		return;
		}


        //resolution are inverted.
        try
        {
            float width = System.Single.Parse(deltaTagSplit[0]);
            float height = System.Single.Parse(deltaTagSplit[1]);

            float textureScaleX = width / height;
            _stretch.relativeSize.y = 1.0f;
            _stretch.relativeSize.x = textureScaleX;
        }
        catch (System.Exception ex)
        {
            // A parse exception is logged and the screen aspect is used instead.
            Debug.LogError(string.Format("FixStretchSize - {0} parsing resolution Tag in {1}", ex, textureName));
			DefaultTextureSize();
        }
    }
}
