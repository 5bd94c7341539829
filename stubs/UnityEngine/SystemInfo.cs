// Engine stand-in: the device's description and the quality levels, which keep the level they are set to and
// change nothing else.
using System;

namespace UnityEngine
{
	public static class SystemInfo
	{
		public static string deviceModel
		{
			get { return "Host"; }
		}

		public static string deviceUniqueIdentifier
		{
			get { return Environment.MachineName; }
		}
	}

	public static class QualitySettings
	{
		private static int s_Level;

		public static string[] names
		{
			get { return new string[] { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" }; }
		}

		public static int GetQualityLevel()
		{
			return s_Level;
		}

		public static void SetQualityLevel( int index )
		{
			s_Level = index;
		}
	}
}
