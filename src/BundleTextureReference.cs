/*
 * Component whose single public field holds a Texture reference on its GameObject.
 */
using UnityEngine;

public class BundleTextureReference : MonoBehaviour 
{
    public Texture TextureRef;
}
