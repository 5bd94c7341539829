// Engine stand-in: a particle system that only keeps whether it plays and its emission rate; it draws nothing.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		private bool m_IsPlaying;
		private float m_EmissionRate = 10.0f;

		public bool isPlaying
		{
			get { return m_IsPlaying; }
		}

		public float emissionRate
		{
			get { return m_EmissionRate; }
			set { m_EmissionRate = value; }
		}

		public void Play()
		{
			m_IsPlaying = true;
		}

		public void Stop()
		{
			m_IsPlaying = false;
		}
	}
}
