using UnityEngine;

/// <summary>
/// A one-shot effect made of the particle systems under it: created where it should play, it plays
/// them all and removes itself after LifeTime seconds.
/// </summary>
public class ParticleGroup : MonoBehaviour
{
	public float LifeTime = 2.0f;

	private Timer _lifeTimer;

	void Start()
	{
		foreach (ParticleSystem particleSystem in GetComponentsInChildren<ParticleSystem>())
		{
			particleSystem.Play();
		}

		_lifeTimer = new Timer(LifeTime);
	}

	void Update()
	{
		_lifeTimer.Update(Time.deltaTime);

		if (_lifeTimer.IsDone())
		{
			Destroy(gameObject);
		}
	}
}
