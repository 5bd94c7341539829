// Engine stand-in: simulated time. Each frame of the host's player loop lasts Host.TimeStep seconds.
namespace UnityEngine
{
	public static class Time
	{
		internal static double s_Time;
		internal static int s_FrameCount;
		internal static bool s_InFixedStep;
		private static float s_DeltaTime;
		private static double s_Realtime;
		private static float s_FixedDeltaTime = 0.02f;
		private static float s_TimeScale = 1.0f;

		public static float time
		{
			get { return (float)s_Time; }
		}

		public static float deltaTime
		{
			get { return s_InFixedStep ? s_FixedDeltaTime : s_DeltaTime; }
		}

		public static float smoothDeltaTime
		{
			get { return s_DeltaTime; }
		}

		public static float fixedDeltaTime
		{
			get { return s_FixedDeltaTime; }
			set { s_FixedDeltaTime = value; }
		}

		/// <summary>
		/// This sums the unscaled host steps, so it is simulated time, unlike Unity, which reads
		/// the real clock.
		/// </summary>
		public static float realtimeSinceStartup
		{
			get { return (float)s_Realtime; }
		}

		public static float timeScale
		{
			get { return s_TimeScale; }
			set { s_TimeScale = value; }
		}

		internal static void BeginFrame( float step )
		{
			s_FrameCount++;
			s_DeltaTime = step * s_TimeScale;
			s_Time += s_DeltaTime;
			s_Realtime += step;
		}

		internal static void Reset()
		{
			s_Time = 0;
			s_FrameCount = 0;
			s_InFixedStep = false;
			s_DeltaTime = 0;
			s_Realtime = 0;
			s_FixedDeltaTime = 0.02f;
			s_TimeScale = 1.0f;
		}
	}
}
