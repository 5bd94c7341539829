// Part of the Unity engine stand-in: keyframed curves evaluated with cubic Hermite segments.
using System;

namespace UnityEngine
{
	public struct Keyframe
	{
		private float m_Time;
		private float m_Value;
		private float m_InTangent;
		private float m_OutTangent;

		public Keyframe(float time, float value)
		{
			m_Time = time;
			m_Value = value;
			m_InTangent = 0f;
			m_OutTangent = 0f;
		}

		public Keyframe(float time, float value, float inTangent, float outTangent)
		{
			m_Time = time;
			m_Value = value;
			m_InTangent = inTangent;
			m_OutTangent = outTangent;
		}

		public float time
		{
			get { return m_Time; }
			set { m_Time = value; }
		}

		public float value
		{
			get { return m_Value; }
			set { m_Value = value; }
		}

		public float inTangent
		{
			get { return m_InTangent; }
			set { m_InTangent = value; }
		}

		public float outTangent
		{
			get { return m_OutTangent; }
			set { m_OutTangent = value; }
		}
	}

	[Serializable]
	public class AnimationCurve
	{
		private Keyframe[] m_Keys;

		public AnimationCurve(params Keyframe[] keys)
		{
			this.keys = keys;
		}

		public Keyframe[] keys
		{
			get { return (Keyframe[])m_Keys.Clone(); }
			set
			{
				Keyframe[] sorted = value == null ? new Keyframe[0] : (Keyframe[])value.Clone();
				// Stable insertion sort by time, so keys sharing a time keep their given order.
				for (int i = 1; i < sorted.Length; i++)
				{
					Keyframe k = sorted[i];
					int j = i - 1;
					while (j >= 0 && sorted[j].time > k.time)
					{
						sorted[j + 1] = sorted[j];
						j--;
					}
					sorted[j + 1] = k;
				}
				m_Keys = sorted;
			}
		}

		public float Evaluate(float time)
		{
			int count = m_Keys.Length;
			if (count == 0)
				return 0f;
			if (time <= m_Keys[0].time)
				return m_Keys[0].value;
			if (time >= m_Keys[count - 1].time)
				return m_Keys[count - 1].value;

			int i = 1;
			while (m_Keys[i].time < time)
				i++;
			Keyframe k0 = m_Keys[i - 1];
			Keyframe k1 = m_Keys[i];

			float dt = k1.time - k0.time;
			if (dt <= 0f)
				return k1.value;
			// An infinite tangent marks a stepped segment that holds the left key's value.
			if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent))
				return k0.value;

			float s = (time - k0.time) / dt;
			float s2 = s * s;
			float s3 = s2 * s;
			float h00 = 2f * s3 - 3f * s2 + 1f;
			float h10 = s3 - 2f * s2 + s;
			float h01 = -2f * s3 + 3f * s2;
			float h11 = s3 - s2;
			// Tangents are slopes in value per unit of time, hence the scaling by the segment length.
			return h00 * k0.value + h10 * dt * k0.outTangent + h01 * k1.value + h11 * dt * k1.inTangent;
		}
	}
}
