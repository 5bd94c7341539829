using UnityEngine;

/// <summary>
/// Scenery that hides itself while it stands between the camera and the main character, so it never
/// blocks the view of him.
/// </summary>
public class BecomeTransparentWhenBehindMC : MonoBehaviour
{
	public static Transform sCameraTransform;
	public static Transform sMainCharacterTransform;

	[SerializeField] private float _radius = 1.0f;

	private Renderer[] _renderers;

	private void Awake()
	{
		_renderers = GetComponentsInChildren<Renderer>();
	}

	private void LateUpdate()
	{
		bool isBlocking = false;
		if (sCameraTransform != null && sMainCharacterTransform != null)
		{
			Vector3 toCharacter = sMainCharacterTransform.position - sCameraTransform.position;
			float distanceToCharacter = toCharacter.magnitude;
			if (distanceToCharacter > 0.0f)
			{
				Vector3 direction = toCharacter / distanceToCharacter;
				Vector3 toThis = transform.position - sCameraTransform.position;
				float along = Vector3.Dot(toThis, direction);
				// In front of the camera, short of the character, and close to the line of sight.
				isBlocking = along > 0.0f && along < distanceToCharacter && (toThis - direction * along).magnitude < _radius;
			}
		}

		foreach (Renderer r in _renderers)
		{
			r.enabled = !isBlocking;
		}
	}
}
