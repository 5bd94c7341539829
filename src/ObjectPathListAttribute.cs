using System;
using UnityEngine;

/// <summary>
/// Editor only: draws a list of strings as pickers of objects of the given type (scene objects allowed
/// or not), grouped under the given label, and stores each picked object's path. It does nothing at run
/// time.
/// </summary>
public class ObjectPathListAttribute : PropertyAttribute
{
	public ObjectPathListAttribute(string label, Type objectType, bool allowSceneObjects)
	{
	}
}
