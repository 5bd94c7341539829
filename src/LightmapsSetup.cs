/*
 * Holds a single editable float, PrefabsOffset, defaulting to 50, and defines no behavior.
 */
using UnityEngine;

public class LightmapsSetup : MonoBehaviour
{
	public float PrefabsOffset = 50.0f;
}
