/*
 * Serializable settings for block bundles. They hold entries that pair a path component name with
 * object reference names, plus folder paths and name prefixes for mesh and texture dependencies.
 * Instance loads the asset from Resources/Services once and caches it, or creates an empty one
 * with the default strings when none exists.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[Serializable]
public class DictionaryBlockEntry
{
    public String PathComponentName;
    /// <summary>
    /// Initialised so that a new entry starts with an empty list rather than null.
    /// </summary>
    public List<String> ObjectRefNames = new List<string>();
}

public class CDNBlockReferences : ScriptableObject
{
    const string kDefaultResourceFolder = "Assets/Resources/Services/";
    const string kResourcePath = "Services/";
    const string kFileName = "BlockDependencies";
    const string kExtension = ".asset";

    public List<DictionaryBlockEntry> Dependendies = new List<DictionaryBlockEntry>();

    public string BundlePath = "/_Bundles/Initial/Toxicity/";
	public string DependenciesPath = "Dependencies/Test/";

	public string BlockFolderName = "Blocks/";
    public string ObstacleFolderName = "Obstacles/";

	public string MeshDependenciesPrefix = "DEP_TC_MESH_";
    public string TextureDependenciesPrefix = "DEP_TC_TEX_";

    private static CDNBlockReferences _config = null;

    public static CDNBlockReferences Instance
    {
        get
        {
            if (_config == null)
            {
                _config = Resources.Load(kResourcePath + kFileName) as CDNBlockReferences;
                if (_config == null)
                {
                    _config = ScriptableObject.CreateInstance<CDNBlockReferences>();
                }
            }
            return _config;
        }
    }
}
