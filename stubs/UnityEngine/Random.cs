// Part of the Unity engine stand-in: seeded pseudo-random numbers, repeatable from run to run.
namespace UnityEngine
{
	public static class Random
	{
		internal const int DefaultSeed = 0;
		private const int ValueSteps = 1 << 24;

		private static System.Random s_Generator = new System.Random(DefaultSeed);

		internal static void Reset(int seed)
		{
			s_Generator = new System.Random(seed);
		}

		public static float value
		{
			get
			{
				// 2^24 + 1 evenly spaced floats from 0 to 1, both ends included.
				return s_Generator.Next(0, ValueSteps + 1) / (float)ValueSteps;
			}
		}

		public static float Range(float min, float max)
		{
			float t = value;
			float r = min + (max - min) * t;
			if (t == 1f)
				r = max;
			return r;
		}

		public static int Range(int min, int max)
		{
			if (max <= min)
				return min;
			return s_Generator.Next(min, max);
		}
	}
}
