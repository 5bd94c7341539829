/*
 * Pooled object that saves its local transform at Awake and restores it on every Reinit,
 * optionally shifted by a random offset, then shows or hides itself through MustSpawn.
 */
using UnityEngine;

public class SimpleObjectSpawnable : Spawnable
{
	public delegate bool SpawnRequest(ItemType itemType);
	public static SpawnRequest CanSpawnRequest;

	public bool IsAlwaysSpawned;
	[SerializeField] private ItemType OwnItemType;
	[SerializeField] Vector3 _offsetRandomSpawnPosition = Vector3.zero;

	Vector3 _positionInit;
	Quaternion _rotationInit;
	Vector3 _scaleInit;

	public override void Reinit()
	{
		base.Reinit();
		
		// The saved values overwrite whatever base.Reinit left in the transform.
		transform.localRotation			= _rotationInit;
		transform.localPosition			= _positionInit;
		transform.localScale			= _scaleInit;
		if ( _offsetRandomSpawnPosition != Vector3.zero )
		{
			CachedTransform.localPosition += VectorTools.RandomRange(-_offsetRandomSpawnPosition, _offsetRandomSpawnPosition);
		}
		
		CachedGameObject.SetActive(MustSpawn());
	}

	protected bool MustSpawn()
	{
		// Hidden only when IsAlwaysSpawned is off and the static CanSpawnRequest hook exists and
		// rejects this item type.
		return IsAlwaysSpawned || CanSpawnRequest == null || CanSpawnRequest(OwnItemType);
	}

	public override void Awake()
	{
		base.Awake();

		_rotationInit = transform.localRotation;
		_positionInit = transform.localPosition;
		_scaleInit	  = transform.localScale	;	
	}
}
