// Engine stand-in: a light that keeps its settings and lights nothing.
namespace UnityEngine
{
	public class Light : Behaviour
	{
		private float m_Intensity = 1.0f;
		private float m_Range = 10.0f;
		private float m_SpotAngle = 30.0f;

		// Never below 0, as the engine clamps it.
		public float intensity
		{
			get { return m_Intensity; }
			set { m_Intensity = Mathf.Max( value, 0.0f ); }
		}

		public float range
		{
			get { return m_Range; }
			set { m_Range = value; }
		}

		public float spotAngle
		{
			get { return m_SpotAngle; }
			set { m_SpotAngle = value; }
		}
	}
}
