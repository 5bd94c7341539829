/*
 * Component pool specialized for Spawnable, with nothing added.
 */
using UnityEngine;

public class SpawnableObjectPool : ComponentPool<Spawnable>
{
}
