using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Named snap points: the transforms under this object, by their names.
/// </summary>
public class TransformDictionary : MonoBehaviour
{
	private Dictionary<string, Transform> _generatedDictionary;

	/// <summary>
	/// Built on first use from every transform under this object; a name met twice keeps the first.
	/// </summary>
	public Dictionary<string, Transform> GeneratedDictionary
	{
		get
		{
			if (_generatedDictionary == null)
			{
				_generatedDictionary = new Dictionary<string, Transform>();
				foreach (Transform t in GetComponentsInChildren<Transform>(true))
				{
					if (t != transform && !_generatedDictionary.ContainsKey(t.name))
					{
						_generatedDictionary.Add(t.name, t);
					}
				}
			}
			return _generatedDictionary;
		}
	}
}
