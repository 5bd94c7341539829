// SDK stand-in: Urban Airship push notifications. It keeps whether push is on; no notification ever arrives.
using UnityEngine;

public static class UAirship
{
	public static bool PushEnabled { get; private set; }

	public static void SetPushEnabled( bool enabled )
	{
		PushEnabled = enabled;
		Debug.Log( "Urban Airship: push " + ( enabled ? "on" : "off" ) );
	}
}
