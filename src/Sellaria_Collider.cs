using UnityEngine;

/// <summary>
/// A hitbox of a Sellaria_GameObject: sits on an object with a Collider, under its owner, and hands
/// the trigger messages it gets to the owner.
/// </summary>
public class Sellaria_Collider : MonoBehaviour
{
	private Collider mo_Collider;
	private Sellaria_GameObject mo_Owner;

	void Awake()
	{
		mo_Collider = GetComponent<Collider>();
		mo_Owner = GetComponentFromCollider<Sellaria_GameObject>( mo_Collider );
	}

	public Collider GetCollider()
	{
		return mo_Collider;
	}

	/// <summary>
	/// The layers that this hitbox's layer collides with.
	/// </summary>
	public int CollisionMask
	{
		get { return global::CollisionMask.ForLayer( gameObject.layer ); }
	}

	public void IgnoreCollider( Collider ao_Collider, bool ab_Ignore = true )
	{
		Physics.IgnoreCollision( mo_Collider, ao_Collider, ab_Ignore );
	}

	public void IgnoreCollider( Sellaria_Collider ao_Collider )
	{
		IgnoreCollider( ao_Collider.GetCollider() );
	}

	void OnTriggerEnter( Collider ao_Other )
	{
		mo_Owner.HandleOnTriggerEnter( mo_Collider, ao_Other );
	}

	void OnTriggerStay( Collider ao_Other )
	{
		mo_Owner.HandleOnTriggerStay( mo_Collider, ao_Other );
	}

	/// <summary>
	/// The T on the collider's object or the nearest of its parents (the owner of a hitbox), or null.
	/// </summary>
	public static T GetComponentFromCollider<T>( Collider ao_Collider ) where T : Component
	{
		for ( Transform lo_Transform = ao_Collider.transform; lo_Transform != null; lo_Transform = lo_Transform.parent )
		{
			T lo_Component = lo_Transform.GetComponent<T>();
			if ( lo_Component != null )
			{
				return lo_Component;
			}
		}
		return null;
	}
}
