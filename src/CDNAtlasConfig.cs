/*
 * Holds the names of atlas prefabs to load in a ScriptableObject asset: a default list plus
 * optional lists for individual scenes. Instance loads the asset from Resources once and caches
 * it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CDNAtlasConfig : ScriptableObject
{
    // objects elements
    const string kResourcesPath = "Assets/Resources/";
    const string kPath          = "Atlas/";
    const string kFileName      = "_AtlasConfig";
    const string kExtension     = ".asset";

    [SerializeField]
    List<string> _atlasNames          = new List<string>();

    [Serializable]
    public class PerSceneConfig
    {
        public string       Scene;
        public List<string> AtlasNames;
    }

    public List<PerSceneConfig> SceneConfigs;

    // fabrication
    static CDNAtlasConfig _config        = null;
    public        List<string> AtlasNames{ get{ return _atlasNames;}}
    public static CDNAtlasConfig Instance
    {
        get
        {
            if(_config == null)
            {
                _config = Resources.Load(kPath + kFileName) as CDNAtlasConfig;
            }

            if(_config == null)
            {
                // When no asset is found, an empty in-memory config is used instead, so Instance
                // never returns null.
                _config = ScriptableObject.CreateInstance<CDNAtlasConfig>();
            }

            return _config;
        } 
    }
}
