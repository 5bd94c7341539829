// Engine stand-in: the device's own activity indicator and full-screen movie player. There is no device screen:
// the indicator shows nothing, and a movie plays nothing and is over at once.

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

		// The engine pauses while the movie plays and resumes when it ends; here it ends at once.
		public static bool PlayFullScreenMovie( string path, Color bgColor, FullScreenMovieControlMode controlMode )
		{
			Debug.Log( "Handheld - movie " + path + " played" );
			return true;
		}
	}
}
