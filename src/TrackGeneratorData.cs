using UnityEngine;

/// <summary>
/// Base of a minigame's own data kept on its track generator prefab, beside the TrackGenerator.
/// </summary>
public class TrackGeneratorData : MonoBehaviour
{
}
