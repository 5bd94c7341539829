/*
 * Declares two MonoBehaviour types, Region2DDebugPoint and UtilsDrawGizmos, neither with any
 * members.
 */
using UnityEngine;


public class Region2DDebugPoint : MonoBehaviour
{
}

public class UtilsDrawGizmos : MonoBehaviour
{
}
