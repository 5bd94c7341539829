/*
 * Spawner for any Spawnable prefab, adding nothing to the base class.
 */
using UnityEngine;

public class ModelPatternSpawner : Spawner<Spawnable>
{
 
}
