/*
 * Gives the game's moving objects lazily cached access to their Transform, GameObject and
 * Rigidbody, and position, rotation, scale and activation helpers built on those caches. Its empty
 * virtual hooks are for subclasses; the trigger ones receive what each child Sellaria_Collider
 * hands up, with that hitbox's collider first.
 */
using UnityEngine;

/// <summary>
/// Base of the game's moving objects: cached components, position helpers and the trigger hooks
/// that its Sellaria_Colliders forward to.
/// </summary>
public class Sellaria_GameObject : MonoBehaviour
{
	private Transform mo_CachedTransform;
	private GameObject mo_CachedGameObject;
	private Rigidbody mo_CachedRigidbody;

	public Transform CachedTransform
	{
		get
		{
			if ( mo_CachedTransform == null )
			{
				mo_CachedTransform = transform;
			}
			return mo_CachedTransform;
		}
	}

	public GameObject CachedGameObject
	{
		get
		{
			if ( mo_CachedGameObject == null )
			{
				mo_CachedGameObject = gameObject;
			}
			return mo_CachedGameObject;
		}
	}

	public Rigidbody CachedRigidbody
	{
		get
		{
			if ( mo_CachedRigidbody == null )
			{
				// An object with no Rigidbody leaves the cache null, so every access looks it up
				// again and returns null.
				mo_CachedRigidbody = GetComponent<Rigidbody>();
			}
			return mo_CachedRigidbody;
		}
	}

	protected virtual void Awake()
	{
	}

	protected virtual void Start()
	{
	}

	/// <summary>
	/// Called by a Sellaria_Collider under this object from its OnTriggerEnter; ao_ThisCollider
	/// tells which hitbox was touched when there are several.
	/// </summary>
	public virtual void HandleOnTriggerEnter( Collider ao_ThisCollider, Collider ao_OtherCollider )
	{
	}

	public virtual void HandleOnTriggerStay( Collider ao_ThisCollider, Collider ao_OtherCollider )
	{
	}

	public virtual void Sellaria_Reset()
	{
	}

	public Vector3 GetPosition()
	{
		return CachedTransform.position;
	}

	public void SetPosition( Vector3 av3_Position )
	{
		CachedTransform.position = av3_Position;
	}

	public void SetRotation( Quaternion ao_Rotation )
	{
		CachedTransform.rotation = ao_Rotation;
	}

	public void SetScale( Vector3 av3_LocalScale )
	{
		CachedTransform.localScale = av3_LocalScale;
	}

	public Vector3 GetTransform_Forward()
	{
		return CachedTransform.forward;
	}

	public void SetActive( bool ab_Active )
	{
		CachedGameObject.SetActive( ab_Active );
	}

	public Quaternion GetTransform_Rotation()
	{
		return CachedTransform.rotation;
	}
}
