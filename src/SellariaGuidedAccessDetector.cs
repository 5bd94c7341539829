/// <summary>
/// Tells whether the device is locked to this app (iOS Guided Access), which blocks purchases.
/// Android has no such mode.
/// </summary>
public static class SellariaGuidedAccessDetector
{
	public static bool IsGuidedAccessEnabled()
	{
		return false;
	}
}
