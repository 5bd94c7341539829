// Part of the Unity engine stand-in: RGBA colour with float channels.
namespace UnityEngine
{
	/// <summary>
	/// Unlike Unity's Color, this has no operators, Lerp or white.
	/// </summary>
	public struct Color
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float r, float g, float b)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = 1f;
		}

		public Color(float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color black
		{
			get { return new Color(0f, 0f, 0f, 1f); }
		}

		public static Color red
		{
			get { return new Color(1f, 0f, 0f, 1f); }
		}

		public static Color green
		{
			get { return new Color(0f, 1f, 0f, 1f); }
		}

		public static Color cyan
		{
			get { return new Color(0f, 1f, 1f, 1f); }
		}
	}
}
