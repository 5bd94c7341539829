using UnityEngine;
#if UNITY_EDITOR
using UnityEditor;
#endif

public class SellariaPrefab : MonoBehaviour
{
    [SerializeField]
    private GameObject FBXSource;

    [SerializeField]
    private GameObject _fbxSource;
    [SerializeField]
    private string _fbxSourcePath;

    [SerializeField]
    private string _prefabSourcePath;

    public GameObject FBXSourceRef
    {
        get { return _fbxSource; }
        set { }
    }

    public SellariaPrefab PrefabSourceRef
    {
        get { return null; }
        set { }
    }

    public void FixPrefab()
    {
    }

    public void FixFBXSource()
    {
    }
}
