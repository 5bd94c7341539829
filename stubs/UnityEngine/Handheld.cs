// Engine stand-in: the device's own activity indicator. There is no device screen: the calls show nothing.

namespace UnityEngine
{
	public enum AndroidActivityIndicatorStyle
	{
		DontShow = -1,
		Large = 0
	}

	public static class Handheld
	{
		public static void SetActivityIndicatorStyle( AndroidActivityIndicatorStyle style )
		{
		}

		public static void StartActivityIndicator()
		{
		}

		public static void StopActivityIndicator()
		{
		}
	}
}
