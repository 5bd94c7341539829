using UnityEngine;

/// <summary>
/// Marks a place in a path block where a prefab is placed; the block lists them (PathComponent.PrefabSpawners).
/// </summary>
public class PrefabSpawner : MonoBehaviour
{
}
