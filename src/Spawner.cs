/*
 * Spawns one prefab from the shared Spawnable pool as a child of this object and holds it in
 * mo_SpawnedObject until DisableSpawner hands it back. EnableSpawner spawns only while nothing is
 * held and MustSpawn agrees, preloads objects the pool had not preloaded, and then calls Reinit;
 * subclasses change the prefab or the condition through the virtual hooks.
 */
using UnityEngine;

public class Spawner<T> : Spawnable where T : Spawnable
{
	[SerializeField] 
	protected T mo_Prefab		= null;
	protected T mo_SpawnedObject = null;
	
	public Vector3 LocalPosition { get { return CachedTransform.localPosition; } set { CachedTransform.localPosition = value; } }
	public Quaternion LocalRotation { get { return CachedTransform.localRotation; } set { CachedTransform.localRotation = value; } }
	public Vector3 LocalScale { get { return CachedTransform.localScale; } set { CachedTransform.localScale = value; } }

	public virtual T Prefab {
		get { return mo_Prefab; }
		set { mo_Prefab = value; }
	}

	public override void Reinit()
	{
		EnableSpawner();

		if( mo_SpawnedObject )
			mo_SpawnedObject.Reinit();
	}
	
	protected virtual T GetPrefabToSpawn()
	{
		return Prefab;
	}

	protected virtual bool MustSpawn()
	{
		return true;
	}

	public virtual bool IsStateManagedByPathComponent()
	{
		return true;
	}
	
	public virtual void EnableSpawner(bool usePos = false, float x = float.MinValue, float y = float.MinValue, float z = float.MinValue)
    {
        if (mo_SpawnedObject == null && MustSpawn())
		{
			T SpawnPrefab = GetPrefabToSpawn();

            bool hasBeenPreloaded = ManagerSingleton<ComponentPool<Spawnable>>.Instance.IsAvailablePreloaded(SpawnPrefab);
            
            mo_SpawnedObject = (T)ManagerSingleton<ComponentPool<Spawnable>>.Instance.SpawnOne(SpawnPrefab);
			mo_SpawnedObject.transform.parent = transform;

			if (!hasBeenPreloaded)
			{
            	mo_SpawnedObject.Preload();
			}
			// Reinit calls EnableSpawner again, but an object is now held, so only the spawned
			// object's Reinit runs.
			Reinit();

			if (usePos)
			{
				// Applied after Reinit, so the spawned object's reset does not overwrite this
				// world position.
				mo_SpawnedObject.transform.position = new Vector3(x, y, z);
			}
 		}
    }
	
	public virtual void DisableSpawner()
    {
		// Unity's object test, false for null or destroyed objects.
		if (mo_SpawnedObject)
		{
	        ManagerSingleton<ComponentPool<Spawnable>>.Instance.Unspawn(mo_SpawnedObject);
			mo_SpawnedObject = null;
		}
    }
	
	public override void Preload()
	{
		base.Preload();
		
		if ( GetPrefabToSpawn() == null )
		{
			Debug.Log("PathComponent - invalid PathObjectInfo - prefab is null : " + name);
		}
		else
		{
			EnableSpawner();
		}
	}
}
