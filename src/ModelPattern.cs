using UnityEngine;
using System.Collections.Generic;
#if UNITY_EDITOR
using UnityEditor;
#endif

/// <summary>
/// A pattern has a pivot and its objects have local positions.
/// </summary>
public class ModelPattern : Spawnable
{
    public GameObject mo_PrefabForRefactorLater;

    [SerializeField]
    private List<SimpleObjectSpawner>				mto_SimpleObjectSpawners = new List<SimpleObjectSpawner>();
    public List<SimpleObjectSpawner> 				SimpleObjectSpawners
    {
        get { return mto_SimpleObjectSpawners; }
    }

    public override void Preload()
    {
        base.Preload();
        foreach (SimpleObjectSpawner simpleObjectSpawner in mto_SimpleObjectSpawners)
        {
            if (simpleObjectSpawner == null) {
                Debug.LogError("Null simpleObjectSpawner reference on object :" + name);
                continue;
            }
            
            simpleObjectSpawner.Preload();
        }
    }
    
    public bool IsSpawnersInChildren()
    {
        return SimpleObjectSpawners != null && SimpleObjectSpawners.Count > 0;
    }

    public void CleanupSimpleSpawners()
    {
        mto_SimpleObjectSpawners.Clear();

        SimpleObjectSpawner[] spawners = this.gameObject.GetComponentsInChildren<SimpleObjectSpawner> ();
        mto_SimpleObjectSpawners.AddRange (spawners);
    }
}
