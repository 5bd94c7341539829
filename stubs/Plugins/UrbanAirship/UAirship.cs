// SDK stand-in: Urban Airship push notifications. It logs whether push is on; no notification ever arrives.
using UnityEngine;

public static class UAirship
{
	public static void SetPushEnabled( bool enabled )
	{
		Debug.Log( "Urban Airship: push " + ( enabled ? "on" : "off" ) );
	}
}
