/*
 * Declares an empty Unity component that adds no fields or behaviour of its own.
 */
using UnityEngine;

public class HUD : MonoBehaviour
{
}
