/*
 * Each frame, keeps the attached UIStretch at full relative height and a relative width matching
 * the texture's aspect ratio, so a 2048 by 1024 texture gives 2.
 */
using UnityEngine;

public class FixStretchSizeByTextureSize : MonoBehaviour {

    private UITexture _texture;
    private UIStretch _stretch;

    // Use this for initialization
    void Awake()
    {
        _texture = gameObject.GetComponent<UITexture>();
        _stretch = gameObject.GetComponent<UIStretch>();
    }

    // Update is called once per frame
    void Update()
    {
        float textureScaleX = (float)_texture.mainTexture.width / (float)_texture.mainTexture.height;
        _stretch.relativeSize.y = 1.0f;
        _stretch.relativeSize.x = textureScaleX;
    }
}
