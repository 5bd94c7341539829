/// <summary>
/// Applies the player's saved settings when the game boots on the device.
/// </summary>
public class AndroidSettingsManager : ManagerSingleton<AndroidSettingsManager>
{
	public void ApplySettings()
	{
		ManagerSingleton<SettingsManager>.Instance.ApplyGameSettings(false);
	}
}
