using UnityEngine;

/// <summary>
/// Screen values shared by the input classes.
/// </summary>
public static class GamelibConstants
{
	/// <summary>
	/// The centre of the screen in pixels.
	/// </summary>
	public static Vector2 kCenterScreenPosition
	{
		get { return new Vector2( Screen.width * 0.5f, Screen.height * 0.5f ); }
	}
}
