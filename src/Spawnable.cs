/*
 * Base for pooled scene objects: Awake caches the transform, game object and rigidbody behind the
 * Cached accessors, Reinit resets the transform through GameObjectTools and then runs the optional
 * ReinitCallbacks, and Preload is an empty hook for subclasses. Two static helpers instantiate a
 * prefab as a debug preview under a parent and destroy it again.
 */
using UnityEngine;

public abstract class Spawnable : MonoBehaviour
{
	private Transform 	_cachedTransform		= null;
	private Rigidbody	_cachedRigidbody		= null;
	private GameObject 	_cachedGameObject		= null;
	[SerializeField]
	private ReinitCallback			_reinitCallbacks		= null;

// Accessors
	public Transform		CachedTransform			{ get { return _cachedTransform; }				}
	public Rigidbody		CachedRigidbody			{ get { return _cachedRigidbody; }				}
	public GameObject		CachedGameObject		{ get { return _cachedGameObject; }				}
	public ReinitCallback	ReinitCallbacks			{ get { return _reinitCallbacks; } set { _reinitCallbacks	= value; }	}

// Public Methods
	public virtual void Awake()
	{
		// Overrides must call base.Awake, or the Cached properties stay null.
		_cachedTransform	= transform;
		_cachedGameObject	= gameObject;
		_cachedRigidbody	= rigidbody ;

		
	}
	
	public virtual void Reinit()
	{
		GameObjectTools.ChangeTransformToIndentity(_cachedTransform);

		if (ReinitCallbacks != null)
		{
			ReinitCallbacks();
		}
	}
	
	public virtual void Preload()
	{

	}
	
	public static Spawnable ShowAllDebugObject(Spawnable spawnablePrefab, Transform transf)
	{
		Spawnable spawnedObj = (Spawnable)Instantiate(spawnablePrefab);
		TempObjectToDestroy tempObject =  spawnedObj.CachedGameObject.AddComponent<TempObjectToDestroy>();
		tempObject.OnAwake();
		// Every child also gets TempObjectToDestroy, not only the root.
		GameObjectTools.AddComponentOnAllChilds<TempObjectToDestroy>(spawnedObj.CachedTransform);
		spawnedObj.CachedTransform.parent = transf;
		GameObjectTools.ChangeTransformToIndentity(spawnedObj.CachedTransform);

		return spawnedObj;
	}
	
	public static void HideAllDebugObject(Spawnable simpleObject)
	{
		DestroyImmediate(simpleObject.CachedGameObject);
	}

// Nested Classes
	public delegate void ReinitCallback();
}
