/*
 * Picks one collectable type for this spot and enables the matching CollectableSpawner found under
 * the scene object MultiCollectablePrefabs, placing its spawn at this transform's position. The
 * static CanSpawnRequest hook can cancel or change the pick unless IsAlwaysSpawned is set. The
 * chosen index is kept so that Unspawn disables the same spawner.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class MultiCollectableSpawner : MonoBehaviour 
{
	/// <summary>
	/// Gets the available types and the current pick by ref; it may rewrite the pick, and returning
	/// false cancels the spawn.
	/// </summary>
	public delegate bool SpawnRequest(List<CollectableType> collectableTypes, ref CollectableType itemType);
	public static SpawnRequest CanSpawnRequest;

	private List<CollectableSpawner> _collectableSpawners = new List<CollectableSpawner>();
	private List<CollectableType> _collectableSpawnerTypes = new List<CollectableType>();
	private int _itemIndex = -1;
	public bool IsAlwaysSpawned;

	
	public void Awake()
	{
		_collectableSpawners = GameObject.Find("MultiCollectablePrefabs").GetComponentsInChildren<CollectableSpawner>().ToList();
		_collectableSpawnerTypes = new List<CollectableType>(_collectableSpawners.Count);
		foreach(CollectableSpawner spawner in _collectableSpawners)
		{
			_collectableSpawnerTypes.Add(spawner.CollectableSpawnerType);
		}
	}
	
	public void Spawn()
	{
		// Count acts as a "none chosen" value. If no request runs, one of the spawners' types is
		// picked at random; if none is chosen, no spawner matches, and the method logs and returns.
		CollectableType itemType = CollectableType.Count;
		if ((IsAlwaysSpawned || CanSpawnRequest == null) && _collectableSpawnerTypes.Count > 0)
		{
			itemType = Tools.GetRandomElementFromList(_collectableSpawnerTypes);
		}
		if (IsAlwaysSpawned || CanSpawnRequest == null || CanSpawnRequest(_collectableSpawnerTypes,ref itemType))
		{
			_itemIndex = _collectableSpawners.FindIndex(p => {return p.CollectableSpawnerType == itemType;});
			// A failed match leaves _itemIndex at -1, so a later Unspawn logs instead of disabling
			// anything.
			if(_itemIndex == -1 || _itemIndex >= _collectableSpawners.Count)
			{
				Debug.Log(string.Format("Could not find type children to spawn {0}\n", itemType));
				return;
			}
			_collectableSpawners[_itemIndex].EnableSpawner(true, transform.position.x, transform.position.y, transform.position.z);
		}
	}
	
	public void Unspawn()
	{
		if(_itemIndex == -1 || _itemIndex >= _collectableSpawners.Count)
		{
			Debug.Log("Could not find type children to unspawn");
			return;
		}
		_collectableSpawners[_itemIndex].DisableSpawner();
	}
}
