/*
 * Replaces a MeshRenderer's material with the material on the same component of a downloaded
 * prefab, keyed by the name of the current main texture.
 */
using UnityEngine;
using System;

[AddComponentMenu("NGUI/UI/CDNMeshRendererTexture")]
public class CDNMeshRendererTexture : CDNAssetInfo
{
    MeshRenderer _meshRenderer;

    protected override Type OwnType
    {
        get
        {
            return typeof(MeshRenderer);
        }
    }

    protected override void Awake()
    {
        // The renderer is fetched before base.Awake, because its Register call reads AssetName
        // through it.
        _meshRenderer = gameObject.GetComponent<MeshRenderer>();
        base.Awake();
    }

    public override String AssetName { get { return _meshRenderer.material.mainTexture.name; } }

    public override void LoadCurrentAsset(UnityEngine.Object obj)
    {
        _meshRenderer.material = (obj as MeshRenderer).material;
    }

    public override void UnloadCurrentAsset()
    {
        Resources.UnloadAsset(_meshRenderer.material.mainTexture);
    }
}
