/*
 * Base for pickups. It tracks whether the item is collected, switches two sets of objects when
 * that changes, and enables or disables its renderers and colliders as a static delegate allows.
 * Each unpaused LateUpdate compares the wanted state with the previous frame's and toggles
 * components only on a change. Reinit clears the collected state and the spawn latch, and a
 * Spawnable on the same object can call it through its callback.
 */
using System.Collections.Generic;
using UnityEngine;

public class Collectable : Sellaria_GameObject
{
	public delegate bool DelegateCollectablesActive();

	/// <summary>
	/// Shared by every collectable. When it is null, items are always active.
	/// </summary>
	public static DelegateCollectablesActive CollectablesActiveDelegate;

	#region PUBLIC_PROPERTIES
	/// <summary>
	/// Returns the collectable type.
	/// </summary>
	public CollectableType CollectableType { get { return _collectableType; } }
    #endregion

    #region EDITOR_PROPERTIES
    public string           SoundToPlay;
    [SerializeField] private CollectableType _collectableType;
    [SerializeField] private GameObject[] _objectsToDeactivateOnCollect;
    [SerializeField] private GameObject[] _objectsToActivateOnCollect;

	[SerializeField] private List<Renderer> _renderers;
	[SerializeField] private List<Collider> _colliders;
	#endregion

	#region PRIVATE_MEMBERS
	private bool _isCollected = false;
	private bool _canSpawn = true;
	private bool _wasActive = true;
	#endregion

	#region MONO_FUNCTIONS
	protected override void Awake()
	{
		base.Awake();

		// The lists are filled automatically only when left empty in the inspector.
		if(_renderers.Count == 0)
		{
			_renderers.AddRange(gameObject.GetComponentsInChildren<Renderer>());
			_renderers.AddRange(gameObject.GetComponents<Renderer>());
		}

		if(_colliders.Count == 0)
		{
			_colliders.AddRange(gameObject.GetComponentsInChildren<Collider>());
			_colliders.AddRange(gameObject.GetComponents<Collider>());
		}

		Spawnable spawnable = GetComponent<Spawnable>();
		if(spawnable != null)
		{
			spawnable.ReinitCallbacks += Reinit;
		}
		
		Reinit();
		
		// Renderers under the activate-on-collect objects are dropped from the list, so
		// RefreshActiveState never switches them; SetCollected alone decides whether they show.
		List<Renderer> rendererToIgnoreInActivityTest = new List<Renderer>();
		foreach(GameObject go in _objectsToActivateOnCollect)
		{
			rendererToIgnoreInActivityTest.AddRange(go.GetComponentsInChildren<Renderer>());
			rendererToIgnoreInActivityTest.AddRange(go.GetComponents<Renderer>());
		}
		
		foreach(Renderer r in rendererToIgnoreInActivityTest)
		{
			if(_renderers.Exists(p => p == r))
			{
				_renderers.Remove(r);
			}
		}


	}
	
	protected override void Start()
	{
		base.Start();
		// Applies the starting state once. Afterwards, LateUpdate reacts only to changes, with
		// WasActive starting at true.
		RefreshActiveState(ShouldBeActive());
	}
	#endregion
	
	#region PUBLIC_FUNCTIONS
	public virtual void Reinit()
	{
		SetCollected(false);
		_canSpawn = true;
	}

    public GameObject[] ObjectsToDeactivateOnCollect
    {
    	get { return _objectsToDeactivateOnCollect; }
    }

    public GameObject[] ObjectsToActivateOnCollect
    {
    	get { return _objectsToActivateOnCollect; }
    }
    
    public List<Renderer> CachedRenderers 
    { 
		get { return _renderers; }
		protected set { _renderers = value; }
	}

    public bool WasActive
	{
        get { return _wasActive; }
        protected set { _wasActive = value; }
	}

    public List<Collider> CachedColliders 
    { 
    	get { return _colliders; } 
		protected set { _colliders = value; }
    }

    public bool IsCollected
	{
		get { return _isCollected; }
	}

	protected virtual void LateUpdate()
	{
		if(GameFlowManager.IsPaused())
			return;
		
		if(_canSpawn && CollectablesActiveDelegate != null)
		{
			// This latches. Once the delegate returns false, _canSpawn stays false until Reinit,
			// so the item stays hidden even when the delegate later returns true.
			_canSpawn &= CollectablesActiveDelegate();
		}
		
		
		var shouldBeActive = ShouldBeActive();
		
		if(shouldBeActive != WasActive)
		{
			RefreshActiveState(shouldBeActive);
		}
		
		WasActive = shouldBeActive;
	}

	public virtual bool ShouldBeActive()
	{
		if(CollectablesActiveDelegate != null)
		{
			// Both must hold. For example, if the delegate now returns true but the latch was
			// cleared earlier, the result is false.
			return CollectablesActiveDelegate() && _canSpawn;
		}
		
		return true;
	}

	public virtual void Collect()
	{
		if(!string.IsNullOrEmpty(SoundToPlay))
		{
			ManagerSingleton<AudioManager>.Instance.GetAudioGroup(SoundToPlay).Play();
		}
		
		SetCollected(true);
	}
	#endregion

	#region PRIVATE_FUNCTIONS	
	/// <summary>
	/// Objects in the deactivate list show only before collection, and objects in the activate list
	/// show only after it.
	/// </summary>
	private void SetCollected(bool collected)
	{
		_isCollected = collected;
		
		foreach(GameObject go in ObjectsToDeactivateOnCollect)
		{
			go.SetActive(!collected);
		}
		
		foreach(GameObject go in ObjectsToActivateOnCollect)
		{
			go.SetActive(collected);
		}
	}

	/// <summary>
	/// Switches every cached renderer and collider together, so a hidden item also cannot be
	/// touched.
	/// </summary>
	protected virtual void RefreshActiveState(bool isActive)
	{
		foreach(Renderer r in CachedRenderers)
		{
			r.enabled = isActive;
		}

		foreach(Collider c in CachedColliders)
		{
			c.enabled = isActive;
		}
	}
	#endregion
}
