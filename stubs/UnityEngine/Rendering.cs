// Engine stand-in: TextMesh and the legacy ParticleEmitter, which keep what they are given and draw nothing.

namespace UnityEngine
{
	public class TextMesh : Component
	{
		private string m_Text = "";

		public string text
		{
			get { return m_Text; }
			set { m_Text = value; }
		}
	}

	public class ParticleEmitter : Component
	{
		private bool m_Emit = true;

		// Whether it would emit particles now; a new emitter does.
		public bool emit
		{
			get { return m_Emit; }
			set { m_Emit = value; }
		}
	}
}
