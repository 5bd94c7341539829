/*
 * Closes the generic ComponentPool over PathComponent and adds no members.
 */
using UnityEngine;


public class PathComponentPool : ComponentPool<PathComponent> {}
