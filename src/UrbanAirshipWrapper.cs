/// <summary>
/// Turns the player's push notifications on or off.
/// </summary>
public static class UrbanAirshipWrapper
{
	public static void EnablePushNotification()
	{
		UAirship.SetPushEnabled(true);
	}

	public static void DisablePushNotification()
	{
		UAirship.SetPushEnabled(false);
	}
}
