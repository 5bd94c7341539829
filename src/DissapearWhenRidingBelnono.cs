/*
 * Hides every renderer under this object, each frame after updates, while the shared main
 * character has its riding Belnono flag set, and shows them again otherwise.
 */
using UnityEngine;

/// <summary>
/// Scenery hidden while the main character rides Belnono.
/// </summary>
public class DissapearWhenRidingBelnono : MonoBehaviour
{
	public static ChaseBelnonoMCControl sMainCharacter;

	private Renderer[] _renderers;

	private void Awake()
	{
		// Renderers are gathered once, so ones added later are never toggled.
		_renderers = GetComponentsInChildren<Renderer>();
	}

	private void LateUpdate()
	{
		bool isRiding = sMainCharacter != null && sMainCharacter.StatusFlags.GetFlag(ChaseBelnonoMCControl.eStatusFlags.ke_RidingBelnono);
		foreach (Renderer r in _renderers)
		{
			r.enabled = !isRiding;
		}
	}
}
