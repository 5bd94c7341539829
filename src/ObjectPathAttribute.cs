using System;
using UnityEngine;

/// <summary>
/// Editor only: draws a string field as a picker of an object of the given type (scene objects allowed
/// or not) and stores the picked object's path. It does nothing at run time.
/// </summary>
public class ObjectPathAttribute : PropertyAttribute
{
	public ObjectPathAttribute(Type objectType, bool allowSceneObjects)
	{
	}
}
