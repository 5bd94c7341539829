/*
 * Typed collectable spawner that reports path-component state management only when outside a
 * multi-spawner.
 */
using UnityEngine;

public class CollectableSpawner : SimpleObjectSpawner 
{
	public CollectableType CollectableSpawnerType;
	public bool IsInMultiSpawner = true;

	public override bool IsStateManagedByPathComponent()
	{
		return !IsInMultiSpawner;
	}
}
