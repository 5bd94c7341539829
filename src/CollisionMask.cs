using UnityEngine;

/// <summary>
/// The layers a collider's layer collides with, as a mask for physics queries; the collider can be
/// swapped (a runner switching between its normal and slide colliders).
/// </summary>
public class CollisionMask
{
	private Collider mo_Collider;

	public CollisionMask(Collider ao_Collider)
	{
		mo_Collider = ao_Collider;
	}

	public Collider Collider
	{
		set { mo_Collider = value; }
	}

	public int Mask
	{
		get { return ForLayer(mo_Collider.gameObject.layer); }
	}

	/// <summary>
	/// The layers that the given layer collides with.
	/// </summary>
	public static int ForLayer(int layer)
	{
		int li_Mask = 0;
		for (int i = 0; i < 32; ++i)
		{
			if (!Physics.GetIgnoreLayerCollision(layer, i))
			{
				li_Mask |= 1 << i;
			}
		}
		return li_Mask;
	}
}
