using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A pool of copies of prefabs, for one component type. Copies are made ahead with PreLoad or on
/// demand by SpawnOne, handed out active, and given back inactive with Unspawn to be reused for
/// the same prefab. Free copies are kept under the pool's object.
/// </summary>
public class ComponentPool<T> : ManagerSingleton<ComponentPool<T>> where T : Component
{
	// The free copies of each prefab.
	private Dictionary<T, List<T>> mk_FreeCopies = new Dictionary<T, List<T>>();

	// The prefab of every copy this pool made.
	private Dictionary<T, T> mk_PrefabOfCopy = new Dictionary<T, T>();

	/// <summary>
	/// Makes count inactive copies of the prefab, free for SpawnOne, and returns them.
	/// </summary>
	public List<T> PreLoad( T ao_Prefab, int ai_Count )
	{
		List<T> lk_Copies = new List<T>();
		if ( ao_Prefab == null )
		{
			Debug.LogError( "ComponentPool.PreLoad: the prefab is null\n" );
			return lk_Copies;
		}
		List<T> lk_Free = GetFreeList( ao_Prefab );
		for ( int i = 0; i < ai_Count; ++i )
		{
			T lo_Copy = CreateCopy( ao_Prefab );
			lo_Copy.gameObject.SetActive( false );
			lk_Free.Add( lo_Copy );
			lk_Copies.Add( lo_Copy );
		}
		return lk_Copies;
	}

	/// <summary>
	/// True when a free copy of the prefab is waiting in the pool.
	/// </summary>
	public bool IsAvailablePreloaded( T ao_Prefab )
	{
		if ( ao_Prefab == null )
		{
			return false;
		}
		List<T> lk_Free;
		if ( !mk_FreeCopies.TryGetValue( ao_Prefab, out lk_Free ) )
		{
			return false;
		}
		// Copies destroyed from outside (with their parent, for example) are dropped.
		lk_Free.RemoveAll( lo_Copy => lo_Copy == null );
		return lk_Free.Count > 0;
	}

	/// <summary>
	/// An active copy of the prefab: a free one when there is one, else a new one. A free copy keeps
	/// the parent it had.
	/// </summary>
	public T SpawnOne( T ao_Prefab )
	{
		if ( ao_Prefab == null )
		{
			Debug.LogError( "ComponentPool.SpawnOne: the prefab is null\n" );
			return null;
		}
		T lo_Copy;
		if ( IsAvailablePreloaded( ao_Prefab ) )
		{
			List<T> lk_Free = mk_FreeCopies[ao_Prefab];
			lo_Copy = lk_Free[lk_Free.Count - 1];
			lk_Free.RemoveAt( lk_Free.Count - 1 );
		}
		else
		{
			lo_Copy = CreateCopy( ao_Prefab );
		}
		lo_Copy.gameObject.SetActive( true );
		return lo_Copy;
	}

	/// <summary>
	/// Deactivates the copy and puts it back under the pool, free for its prefab. Null is ignored.
	/// </summary>
	public void Unspawn( T ao_Copy )
	{
		if ( ao_Copy == null )
		{
			return;
		}
		ao_Copy.gameObject.SetActive( false );
		Vector3 lv3_LocalScale = ao_Copy.transform.localScale;
		ao_Copy.transform.parent = transform;
		ao_Copy.transform.localScale = lv3_LocalScale;

		T lo_Prefab;
		if ( !mk_PrefabOfCopy.TryGetValue( ao_Copy, out lo_Prefab ) )
		{
			Debug.LogWarning( "ComponentPool.Unspawn: " + DebugTools.GetHierarchy( ao_Copy.gameObject ) + " was not made by this pool\n" );
			return;
		}
		List<T> lk_Free = GetFreeList( lo_Prefab );
		if ( !lk_Free.Contains( ao_Copy ) )
		{
			lk_Free.Add( ao_Copy );
		}
	}

	private List<T> GetFreeList( T ao_Prefab )
	{
		List<T> lk_Free;
		if ( !mk_FreeCopies.TryGetValue( ao_Prefab, out lk_Free ) )
		{
			lk_Free = new List<T>();
			mk_FreeCopies.Add( ao_Prefab, lk_Free );
		}
		return lk_Free;
	}

	// A new copy of the prefab under the pool, with the prefab's local scale.
	private T CreateCopy( T ao_Prefab )
	{
		T lo_Copy = (T)Object.Instantiate( ao_Prefab );
		lo_Copy.transform.parent = transform;
		lo_Copy.transform.localScale = ao_Prefab.transform.localScale;
		mk_PrefabOfCopy[lo_Copy] = ao_Prefab;
		return lo_Copy;
	}
}
