using UnityEngine;

/// <summary>
/// Helpers for the game's Java plug-ins.
/// </summary>
public static class AndroidUtils
{
	/// <summary>
	/// The game's current Android activity, which the Java plug-ins register with.
	/// </summary>
	public static AndroidJavaObject GetAndroidActivity()
	{
		AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		return unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
	}
}
