// The top-level name used by BundleInfo and the nested one used by QualityManager are one enum.
global using iDeviceGeneration = BundleTags.iDeviceGeneration;

/// <summary>
/// Tags a bundle name can carry after the configured tag character, and how they are written.
/// </summary>
public static class BundleTags
{
	/// <summary>
	/// Separates width and height in a resolution tag, e.g. "1136x640".
	/// </summary>
	public const char kResolutionDelimiter = 'x';

	/// <summary>
	/// Apple device generations, oldest first, so a generation compares lower than the later ones.
	/// Its name is the tag that marks a bundle made for it; None on other devices.
	/// </summary>
	public enum iDeviceGeneration
	{
		None,
		iPhone3GS,
		iPodTouch4,
		iPhone4,
		iPad1,
		iPad2,
		iPhone4S,
		iPadMini,
		iPodTouch5,
		iPad3,
		iPhone5,
		iPad4
	}
}
