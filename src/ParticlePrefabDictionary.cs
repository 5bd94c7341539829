using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The particle effects of a character, by name: each prefab is copied under this object once, kept
/// off, and switched on by Play and off by Stop. SetSnapPoints moves each effect to its snap point.
/// </summary>
public class ParticlePrefabDictionary : MonoBehaviour
{
	[System.Serializable]
	public class ParticlePrefabInfo
	{
		public string Name;
		public GameObject Prefab;
		public string SnapPointName;
	}

	[SerializeField] private List<ParticlePrefabInfo> _particlePrefabs = new List<ParticlePrefabInfo>();

	private Dictionary<string, GameObject> _instances;

	private void Awake()
	{
		_instances = new Dictionary<string, GameObject>();
		foreach (ParticlePrefabInfo info in _particlePrefabs)
		{
			if (info.Prefab != null && !_instances.ContainsKey(info.Name))
			{
				GameObject instance = Tools.CreateAndAttachToObject(info.Prefab, transform);
				instance.SetActive(false);
				_instances.Add(info.Name, instance);
			}
		}
	}

	/// <summary>
	/// Attaches each effect to the snap point it names, when there is one.
	/// </summary>
	public void SetSnapPoints(Dictionary<string, Transform> snapPoints)
	{
		foreach (ParticlePrefabInfo info in _particlePrefabs)
		{
			Transform snapPoint;
			GameObject instance;
			if (!string.IsNullOrEmpty(info.SnapPointName) && snapPoints.TryGetValue(info.SnapPointName, out snapPoint) && _instances.TryGetValue(info.Name, out instance))
			{
				Tools.AttachObjectToTarget(instance.transform, snapPoint);
			}
		}
	}

	public void Play(string name)
	{
		GameObject instance;
		if (_instances.TryGetValue(name, out instance))
		{
			instance.SetActive(true);
			foreach (ParticleSystem particles in instance.GetComponentsInChildren<ParticleSystem>())
			{
				particles.Play();
			}
		}
	}

	public void Stop(string name)
	{
		GameObject instance;
		if (_instances.TryGetValue(name, out instance))
		{
			foreach (ParticleSystem particles in instance.GetComponentsInChildren<ParticleSystem>())
			{
				particles.Stop();
			}
			instance.SetActive(false);
		}
	}
}
