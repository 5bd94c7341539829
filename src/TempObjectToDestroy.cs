using UnityEngine;

/// <summary>
/// A temporary game object that destroys itself when a save happens.
/// </summary>
public class TempObjectToDestroy : MonoBehaviour
{
	public void OnAwake()
	{
	}

	/// <summary>
	/// Destroys this game object immediately.
	/// </summary>
	public void OnSave()
	{
		// The object is destroyed at once rather than at the end of the frame, so it is gone when
		// this returns.
		DestroyImmediate(gameObject);
	}
}
