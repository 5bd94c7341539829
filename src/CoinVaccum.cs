/*
 * Acts as a magnet volume: any object entering its trigger whose collectable component is exactly
 * a Coin is sent flying to this object's transform. The exact type test leaves subclasses of Coin
 * untouched.
 */
using UnityEngine;

public class CoinVaccum : MonoBehaviour
{
	#region PUBLIC_PROPERTIES
	public Transform CachedTransform
	{
		get { return _cachedTransform; }
	}
	#endregion

	#region PRIVATE_MEMBERS
	protected Transform _cachedTransform;
	#endregion

	#region MONO_FUNCTIONS
	private void Awake()
	{
		_cachedTransform = transform;
	}

	private void OnTriggerEnter(Collider other)
	{
		Collectable c = Sellaria_Collider.GetComponentFromCollider<Collectable>(other);
		if(c != null && c.GetType() == typeof(Coin))
		{
			(c as Coin).GoToTransform(CachedTransform);
		}
	}
	#endregion	
}
