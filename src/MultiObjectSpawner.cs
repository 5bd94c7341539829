/*
 * Spawns a fixed list of prefabs from the shared Spawnable pool as one unit, parenting each to its
 * configured location or to this object. _hasSpawned guards against spawning twice: Preload and
 * Reinit both call EnableSpawner, and DisableSpawner hands every object back to the pool and
 * resets the guard. Objects the pool had not preloaded are preloaded right after spawning.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[Serializable]
public class PrefabInfo
{
	public Spawnable	_prefab		= null;
	public Transform	_location	= null;
}

public class MultiObjectSpawner<T> : Spawnable where T : Spawnable
{
	[SerializeField] 
	private List<PrefabInfo>    _prefabs		= null;
	protected T[]				_spawnedObjects	= null;
	private bool				_hasSpawned		= false;

	public Vector3 LocalPosition { get { return CachedTransform.localPosition; } set { CachedTransform.localPosition = value; } }
	public Quaternion LocalRotation { get { return CachedTransform.localRotation; } set { CachedTransform.localRotation = value; } }
	public Vector3 LocalScale { get { return CachedTransform.localScale; } set { CachedTransform.localScale = value; } }

	public override void Awake()
	{
		base.Awake();

		// One slot per prefab entry, matched by index in EnableSpawner and DisableSpawner.
		_spawnedObjects	= new T[_prefabs.Count];
	}
	
	public override void Reinit()
	{
		EnableSpawner();

		if( _hasSpawned)
		{
			foreach( T obj in _spawnedObjects )
				if( obj != null )
					obj.Reinit();
		}
	}

	protected virtual bool MustSpawn()
	{
		return true;
	}

	public virtual bool IsStateManagedByPathComponent()
	{
		return true;
	}
	
	public virtual void EnableSpawner()
	{	
		if (!_hasSpawned && MustSpawn())
		{
			for ( int i=0; i<_prefabs.Count; i++ )
			{
				// Read before SpawnOne so the answer reflects the pool's state before this spawn.
				bool hasBeenPreloaded = ManagerSingleton<ComponentPool<Spawnable>>.Instance.IsAvailablePreloaded(_prefabs[i]._prefab);
				
				_spawnedObjects[i] = (T)ManagerSingleton<ComponentPool<Spawnable>>.Instance.SpawnOne(_prefabs[i]._prefab);
				
				if ( _prefabs[i]._location != null )
				{
					Tools.AttachObjectToTarget(_spawnedObjects[i].transform, _prefabs[i]._location);
				}
				else
				{
					_spawnedObjects[i].transform.parent = transform;
				}
	
				if (!hasBeenPreloaded)
				{
					_spawnedObjects[i].Preload();
				}
			}
		}
		// Set even when MustSpawn refuses, so later calls do not retry until DisableSpawner resets
		// it.
		_hasSpawned = true;
	}
	
	public virtual void DisableSpawner()
	{
		for ( int i=0; i<_spawnedObjects.Length; i++ )
		{
			ManagerSingleton<ComponentPool<Spawnable>>.Instance.Unspawn(_spawnedObjects[i]);
			_spawnedObjects[i] = null;
		}
		_hasSpawned = false;
	}
	
	public override void Preload()
	{
		base.Preload();
		
		EnableSpawner();
	}
}
